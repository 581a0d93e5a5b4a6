/*
 * Holds a busy flag and a status message that view models share. IsBusy and IsIdle read and write
 * the same field, so setting either one flips the other.
 */
namespace DetectorManager.Model
{
    public class BusyIndicator : ObservableObject
    {
        public BusyIndicator()
        {

        }

        private bool _isBusy;

        public bool IsBusy
        {
            get
            {
                return _isBusy;
            }
            set
            {
                SetProperty(ref _isBusy, value);
                // IsIdle has no field of its own and reads _isBusy, so its change is announced
                // here as well.
                OnPropertyChanged("IsIdle");
            }
        }

        public bool IsIdle
        {
            get
            {
                return !_isBusy;
            }
            set
            {
                SetProperty(ref _isBusy, !value);
                OnPropertyChanged("IsBusy");
            }
        }

        private string _statusMessage;

        public string StatusMessage
        {
            get
            {
                return _statusMessage;
            }
            set
            {
                SetProperty(ref _statusMessage, value);
            }
        }
    }
}
