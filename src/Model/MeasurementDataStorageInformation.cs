/*
 * Holds the number of measurements the detector has stored as one int property, which raises
 * PropertyChanged through SetProperty when its value changes.
 */
using RATCommunication.Device;

namespace DetectorManager.Model
{
    public class MeasurementDataStorageInformation : ObservableObject, IMeasurementStorageInformation
    {
        #region Properties

        private int _measurementCount;
        public int MeasurementCount
        {
            get { return _measurementCount; }
            set { SetProperty(ref _measurementCount, value); }
        }

        #endregion
    }
}
