/*
 * Wraps an execute action and an optional can-execute predicate as an ICommand that a view can
 * bind to a button or other command source. CanExecuteChanged fires only when the owner calls
 * RaiseCanExecuteChanged, so a view model must call it whenever the predicate's inputs change.
 * Otherwise the bound control keeps its old enabled state.
 */
using System;
using System.Windows.Input;

namespace DetectorManager.Model
{
    /// <summary>
    /// Class that implements ICommand interface and Command pattern.
    /// Command pattern enables UI-triggered actions and execution of methods.
    /// Command themself, encapsulate method as a Predicate/Action Delegate Object.
    /// </summary>
    public class RelayCommand : ICommand
    {

        /// <summary>
        /// Method for execution of other methods by introducing a single object to represent them.
        /// </summary>
        private readonly Action<object> _execute;

        /// <summary>
        /// Method for checking if we can execute another method by introducing a single object to represent them.
        /// </summary>
        private readonly Predicate<object> _canExecute;


        /// <summary>
        /// Initializes a new instance of the <see cref="RelayCommand"/> class.
        /// </summary>
        /// <param name="execute">Delegate that represent the method.</param>
        public RelayCommand(Action<object> execute)
          : this(execute, null)
        {
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="RelayCommand"/> class.
        /// </summary>
        /// <param name="execute">Delegate that represent the method.</param>
        /// <param name="canExecute">Delegate that represent the validation method.</param>
        public RelayCommand(Action<object> execute, Predicate<object> canExecute)
        {
            // A null action is rejected when the command is built, so Execute can call it without
            // a check; a null predicate is allowed.
            if (execute == null)
            {
                throw new ArgumentNullException("execute");
            }

            _execute = execute;
            _canExecute = canExecute;
        }


        /// <summary>
        /// Raises the can execute changed.
        /// </summary>
        public void RaiseCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }


        /// <summary>
        /// Determines whether the command can execute.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            // With no predicate the command is always executable; otherwise the predicate's answer
            // for the same parameter is returned.
            return _canExecute?.Invoke(parameter) ?? true;
        }


        /// <summary>
        /// Can execute changed event.
        /// </summary>
        public event EventHandler CanExecuteChanged;


        /// <summary>
        /// Executes the command.
        /// </summary>
        public void Execute(object parameter)
        {
            // Runs the action without consulting CanExecute; WPF command sources such as buttons
            // check CanExecute before invoking.
            _execute(parameter);
        }


    }
}
