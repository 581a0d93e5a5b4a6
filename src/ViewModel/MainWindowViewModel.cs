/*
 * Builds the main window's state. It lists the serial ports present, selects the first one and
 * passes the chosen name to App.CommunicationProvider. It creates one BusyIndicator and the screen
 * view models, and gives each child that same indicator right after creating it, so every screen
 * reports busy state and messages through one object. Refreshing the ports rebuilds the list and
 * selects the first port again.
 */
using DetectorManager.Model;
using System.Collections.ObjectModel;
using System.IO.Ports;

namespace DetectorManager.ViewModel
{
    public class MainWindowViewModel : ObservableObject
    {
        /// <summary>
        /// The single indicator created in the constructor and shared with all the child view
        /// models.
        /// </summary>
        private BusyIndicator _busyIndicator;
        private DeviceModeConfigurationViewModel _deviceModeConfigurationViewModel;
        private ApplicationConfigurationViewModel _applicationConfigurationViewModel;
        private ChannelConfigurationViewModel _channelConfigurationViewModel;
        private DeviceStatusViewModel _deviceStatusViewModel;
        private MeasurementTimeConfigurationViewModel _measurementTimeConfigurationViewModel;
        private StoredResultsViewModel _storedResultsViewModel;
        private UpdateDeviceViewModel _updateDeviceViewModel;
        private HelpViewModel _helpViewModel;

        public BusyIndicator BusyIndicator
        {
            get
            {
                return _busyIndicator;
            }
            set
            {
                SetProperty(ref _busyIndicator, value);
            }
        }

        public DeviceModeConfigurationViewModel DeviceModeConfigurationViewModel
        {
            get
            {
                return _deviceModeConfigurationViewModel;
            }
            set
            {
                SetProperty(ref _deviceModeConfigurationViewModel, value);
            }
        }

        public ApplicationConfigurationViewModel ApplicationConfigurationViewModel
        {
            get
            {
                return _applicationConfigurationViewModel;
            }
            set
            {
                SetProperty(ref _applicationConfigurationViewModel, value);
            }
        }

        public ChannelConfigurationViewModel ChannelConfigurationViewModel
        {
            get
            {
                return _channelConfigurationViewModel;
            }
            set
            {
                SetProperty(ref _channelConfigurationViewModel, value);
            }
        }

        public DeviceStatusViewModel DeviceStatusViewModel
        {
            get
            {
                return _deviceStatusViewModel;
            }
            set
            {
                SetProperty(ref _deviceStatusViewModel, value);
            }
        }

        public MeasurementTimeConfigurationViewModel MeasurementTimeConfigurationViewModel
        {
            get
            {
                return _measurementTimeConfigurationViewModel;
            }
            set
            {
                SetProperty(ref _measurementTimeConfigurationViewModel, value);
            }
        }

        public StoredResultsViewModel StoredResultsViewModel
        {
            get
            {
                return _storedResultsViewModel;
            }
            set
            {
                SetProperty(ref _storedResultsViewModel, value);
            }
        }

        public UpdateDeviceViewModel UpdateDeviceViewModel
        {
            get
            {
                return _updateDeviceViewModel;
            }
            set
            {
                SetProperty(ref _updateDeviceViewModel, value);
            }
        }

        public HelpViewModel HelpViewModel
        {
            get
            {
                return _helpViewModel;
            }
            set
            {
                SetProperty(ref _helpViewModel, value);
            }
        }

        public MainWindowViewModel()
        {
            SerialPorts = new ObservableCollection<string>();
            RefreshPortsCommand = new RelayCommand(RefreshPorts);

            // Ports are listed first. Setting SelectedPort writes to App.CommunicationProvider, so
            // that provider must exist before this constructor runs on a machine with any serial
            // port.
            foreach (var port in SerialPort.GetPortNames())
            {
                SerialPorts.Add(port);
            }

            if (SerialPorts.Count > 0)
            {
                SelectedPort = SerialPorts[0];
            }

            BusyIndicator = new BusyIndicator();
            this.DeviceModeConfigurationViewModel = new DeviceModeConfigurationViewModel();
            // Each child gets the indicator right after it is built. The child commands
            // dereference it, so the assignment must happen before any of them can run.
            this.DeviceModeConfigurationViewModel.BusyIndicator = this.BusyIndicator;
            this.ApplicationConfigurationViewModel = new ApplicationConfigurationViewModel();
            this.ApplicationConfigurationViewModel.BusyIndicator = this.BusyIndicator;
            this.ChannelConfigurationViewModel = new ChannelConfigurationViewModel();
            this.ChannelConfigurationViewModel.BusyIndicator = this.BusyIndicator;
            this.DeviceStatusViewModel = new DeviceStatusViewModel();
            this.DeviceStatusViewModel.BusyIndicator = this.BusyIndicator;
            this.MeasurementTimeConfigurationViewModel = new MeasurementTimeConfigurationViewModel();
            this.MeasurementTimeConfigurationViewModel.BusyIndicator = this.BusyIndicator;
            this.StoredResultsViewModel = new StoredResultsViewModel();
            this.StoredResultsViewModel.BusyIndicator = this.BusyIndicator;
            this.UpdateDeviceViewModel = new UpdateDeviceViewModel();
            this.UpdateDeviceViewModel.BusyIndicator = this.BusyIndicator;
            this.HelpViewModel = new HelpViewModel();
            this.HelpViewModel.BusyIndicator = this.BusyIndicator;
        }

        private string _selectedPort;

        public string SelectedPort
        {
            get
            {
                return _selectedPort;
            }
            set
            {
                SetProperty(ref _selectedPort, value);
                // Pushing the name on every set is what makes a choice here change the port
                // App.CommunicationProvider uses, and the device-mode commands go through that
                // provider.
                App.CommunicationProvider.SerialPortName = value;
            }
        }

        public ObservableCollection<string> SerialPorts { get; set; }

        public RelayCommand RefreshPortsCommand { get; private set; }

        /// <summary>
        /// Rebuilds the list from the ports present now and selects the first one, even if the
        /// previous choice is still listed. With COM3 selected and COM1 and COM3 found, COM1
        /// becomes selected. If no ports are found, SelectedPort and the provider keep the old
        /// name.
        /// </summary>
        private void RefreshPorts(object parameters)
        {
            SerialPorts.Clear();
            foreach (var port in SerialPort.GetPortNames())
            {
                SerialPorts.Add(port);
            }

            if (SerialPorts.Count > 0)
            {
                SelectedPort = SerialPorts[0];
            }
        }
    }
}
