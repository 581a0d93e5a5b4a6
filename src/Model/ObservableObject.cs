/*
 * Gives the model classes change notification for binding: a property setter calls SetProperty,
 * which stores the value and reports it under the caller's name.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace DetectorManager.Model
{
    /// <summary>
    /// Base class for bindable objects.
    /// Implements INotifyPropertyChanged, so that changes can be reported to the View.
    /// </summary>
    public class ObservableObject : INotifyPropertyChanged
    {
        /// <summary>
        /// Sets the backing field and raises PropertyChanged when the value differs.
        /// </summary>
        /// <returns>True if the value was changed.</returns>
        protected bool SetProperty<T>(ref T storage, T value, [CallerMemberName]string propertyName = null)
        {
            // Object.Equals uses the type's own equality for value types and strings but reference
            // identity for arrays, so assigning an equal value raises nothing and returns false.
            if (Object.Equals(storage, value))
            {
                return false;
            }

            storage = value;
            // The name is filled in by CallerMemberName, so SetProperty must be called directly
            // from the property's setter for the right name to be reported.
            OnPropertyChanged(propertyName);
            return true;
        }

        /// <summary>
        /// Property changed event.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the PropertyChanged event for the given property.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName]string propertyName = null)
        {
            // When nothing has subscribed, the null-conditional call does nothing.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        }        

    }
}
