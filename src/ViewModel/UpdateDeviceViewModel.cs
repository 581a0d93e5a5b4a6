/*
 * Runs a firmware update of the connected device from two binary images embedded in the assembly,
 * one for the application and one for the bootloader. The constructor copies both images into
 * memory streams, which are exposed through the explicitly implemented DataStream members of the
 * interfaces. This object itself is passed to Update and UpdateBootloader. The update command
 * checks the link and the firmware version, then runs one step for newer devices or two steps for
 * firmware 105 and older. The current step is shown in UpdateState, and Progress is exposed for
 * display.
 */
using DetectorManager.Model;
using RATCommunication.Device;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;

namespace DetectorManager.ViewModel
{
    public class UpdateDeviceViewModel : ObservableObject, IUpdateInformation, IBootloaderUpdateInformation
    {
        private MemoryStream _updateDataStream;
        private MemoryStream _bootloaderUpdateDataStream;
        private DeviceStatus _deviceStatus;
        private int _progress;

        public BusyIndicator BusyIndicator { get; set; }

        public short CurrentFirmware
        {
            get
            {
                return App.CurrentFirmware;
            }
        }

        #region IUpdateInformation Members
        /// <summary>
        /// Both interfaces declare DataStream, so explicit implementation lets each return its own
        /// image: the application image through IUpdateInformation, and the bootloader image
        /// through IBootloaderUpdateInformation.
        /// </summary>
        MemoryStream IUpdateInformation.DataStream { get { return _updateDataStream; } }
        MemoryStream IBootloaderUpdateInformation.DataStream { get { return _bootloaderUpdateDataStream; } }

        /// <summary>
        /// SetProperty raises the change notification under the name "Progress", so the name must
        /// match the property for bindings to refresh.
        /// </summary>
        public int Progress
        {
            get
            { return _progress; }
            set
            {
                SetProperty(ref _progress, value, "Progress");
            }
        }
        #endregion

        public DeviceStatus DeviceStatus
        {
            get
            { return _deviceStatus; }
        }

        /// <summary>
        /// Starts at "0/0" and is set to "1/1", "1/2" or "2/2" as the update goes on; it is not
        /// reset once the update ends.
        /// </summary>
        private string _updateState = "0/0";

        public string UpdateState
        {
            get { return _updateState; }
            set { SetProperty(ref _updateState, value, "UpdateState"); }
        }


        /// <summary>
        /// Set to true only on the two-step path and to false on the single-step path.
        /// </summary>
        public bool IsCommunicationModeRequired { get; set; }

        public UpdateDeviceViewModel()
        {
            var myAssembly = Assembly.GetExecutingAssembly();
            // The resource names must match the embedded files exactly; for an unknown name
            // GetManifestResourceStream returns null, CopyTo then throws, and the view model
            // cannot be constructed.
            using (Stream stream = myAssembly.GetManifestResourceStream("DetectorManager.RATFirmware.bin"))
            {
                _updateDataStream = new MemoryStream();
                stream.CopyTo(_updateDataStream);
            }
            using (Stream stream = myAssembly.GetManifestResourceStream("DetectorManager.RATBootloaderFirmware.bin"))
            {
                _bootloaderUpdateDataStream = new MemoryStream();
                stream.CopyTo(_bootloaderUpdateDataStream);
            }

            _deviceStatus = App.DeviceStatus;

            UpdateTesterCommand = new RelayCommand(UpdateTester);
        }

        public RelayCommand UpdateTesterCommand { get; private set; }

        /// <summary>
        /// There is no try or catch here, so each exit clears IsBusy itself, and any new return
        /// path must do the same.
        /// </summary>
        private async void UpdateTester(object parameter)
        {
            BusyIndicator.IsBusy = true;
            BusyIndicator.StatusMessage = "Trwa aktualizacja...";
            Logger.Instance.LogInformation("Update requested.");

            bool result = await App.CommunicationProvider.CheckStatus(_deviceStatus);
            if (!result)
            {
                BusyIndicator.StatusMessage = "Aktualizacja nie powiodła się, sprawdź ustawienia połączenia.";
                BusyIndicator.IsBusy = false;
                return;
            }
            Logger.Instance.LogInformation("AvailableFirmware: " + App.CurrentFirmware.ToString() + " DetectorFirmware: " + _deviceStatus.FirmwareVersion.ToString());
            // An equal or newer firmware version counts as current; only an older device is
            // updated.
            if (_deviceStatus.FirmwareVersion >= App.CurrentFirmware)
            {
                BusyIndicator.StatusMessage = "Oprogramowanie jest aktualne.";
                BusyIndicator.IsBusy = false;
                return;
            }
            // Firmware 105 or older gets the application first, then the bootloader. A failed step
            // stops the update and is shown.
            if (_deviceStatus.FirmwareVersion <= 105)
            {
                Logger.Instance.LogInformation("Bootloader update required.");
                Logger.Instance.LogInformation("Starting application update.");
                UpdateState = "1/2";
                this.IsCommunicationModeRequired = true;
                result = await App.CommunicationProvider.Update(this);
                if (!result)
                {
                    Logger.Instance.LogInformation("Application update failed.");
                    BusyIndicator.StatusMessage = "Aktualizacja nie powiodła się, sprawdź ustawienia połączenia.";
                    BusyIndicator.IsBusy = false;
                    return;
                }
                await Task.Delay(5000);
                UpdateState = "2/2";
                Logger.Instance.LogInformation("Starting update of bootloader.");
                result = await App.CommunicationProvider.UpdateBootloader(this);
                // A failed bootloader step is only logged here; the shared check below shows the
                // error message.
                if (!result)
                {
                    Logger.Instance.LogInformation("Bootloader update failed.");
                }
            }
            else
            {
                // Firmware newer than 105 gets only the application image.
                UpdateState = "1/1";
                this.IsCommunicationModeRequired = false;
                result = await App.CommunicationProvider.Update(this);
            }
            if (!result)
            {
                BusyIndicator.StatusMessage = "Aktualizacja nie powiodła się, sprawdź ustawienia połączenia.";
                BusyIndicator.IsBusy = false;
                return;
            }
            Logger.Instance.LogInformation("Update finished.");
            // Success leaves an empty status message rather than a success text.
            BusyIndicator.StatusMessage = "";
            BusyIndicator.IsBusy = false;

        }
    }
}
