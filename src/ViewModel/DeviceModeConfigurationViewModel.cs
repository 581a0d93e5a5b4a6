/*
 * Backs the device-mode screen, which edits one DeviceInformation object holding server, SIM,
 * communication, result-handling and LED settings. Download and upload first check the link to the
 * device and its firmware through App.CommunicationProvider and the shared App.DeviceStatus, then
 * transfer the configuration. While they run, they report progress in the BusyIndicator that the
 * owner assigns. The seven editable fields are loaded from application settings at construction
 * and by the load-defaults command. They are saved back on request and after each successful
 * upload.
 */
using DetectorManager.Model;
using RATCommunication.Device;
using System;
using System.Collections.Generic;

namespace DetectorManager.ViewModel
{
    public class DeviceModeConfigurationViewModel : ObservableObject
    {
        /// <summary>
        /// Holds the configuration being edited. Download fills this same instance, and upload
        /// sends it.
        /// </summary>
        private DeviceInformation _deviceInformation;

        public DeviceModeConfigurationViewModel()
        {
            _deviceInformation = new DeviceInformation();
            // The field must exist before this call, because ReadSettings writes through the
            // DeviceInformation property and would hit null otherwise.
            ReadSettings();

            DownloadConfigurationCommand = new RelayCommand(DownloadConfiguration);
            UploadConfigurationCommand = new RelayCommand(UploadConfiguration);
            LoadDefualtSettingsCommand = new RelayCommand(LoadDefualtSettings);
            SaveAsDefualtSettingsCommand = new RelayCommand(SaveAsDefualtSettings);

            // Each dictionary maps an enum value to its user-facing label for the matching
            // DeviceInformation property.
            CommunicationModeOptions = new Dictionary<CommunicationMode, string>();
            CommunicationModeOptions.Add(CommunicationMode.Continuous, "Tryb ciągły");
            CommunicationModeOptions.Add(CommunicationMode.Periodic, "Tryb okresowy");

            ResultsManagmentStrategyOptions = new Dictionary<ResultsManagmentStrategy, string>();
            ResultsManagmentStrategyOptions.Add(ResultsManagmentStrategy.SendAfterTests, "Wysyłaj wyniki od razu po pomiarze");
            ResultsManagmentStrategyOptions.Add(ResultsManagmentStrategy.SendOnError, "Wysyłaj tylko w przypadku wystąpienia alarmu");
            ResultsManagmentStrategyOptions.Add(ResultsManagmentStrategy.StoreInMemory, "Przechowuj wyniki w pamięci urządzenia");

            LEDSignalisationStrategyOptions = new Dictionary<LEDSignalisationStrategy, string>();
            LEDSignalisationStrategyOptions.Add(LEDSignalisationStrategy.NoLED, "Brak sygnalizacji diodowej alarmów");
            LEDSignalisationStrategyOptions.Add(LEDSignalisationStrategy.AutoReset, "Sygnalizacja alarmów - automatyczne resetowanie stanu");
            LEDSignalisationStrategyOptions.Add(LEDSignalisationStrategy.ManualReset, "Sygnalizacja alarmów - ręczne resetowanie stanu");
        }

        public DeviceInformation DeviceInformation
        {
            get
            {
                return _deviceInformation;
            }
            set
            {
                SetProperty(ref _deviceInformation, value);
            }
        }

        /// <summary>
        /// Reads App.DeviceStatus on each access, so the status checks below work on the
        /// application-wide object.
        /// </summary>
        public DeviceStatus DeviceStatus => App.DeviceStatus;

        /// <summary>
        /// Assigned by the owner after construction; the commands dereference it, also in their
        /// catch and finally blocks, so none may run before it is set.
        /// </summary>
        public BusyIndicator BusyIndicator { get; set; }

        public Dictionary<CommunicationMode, string> CommunicationModeOptions { get; set; }

        public Dictionary<LEDSignalisationStrategy, string> LEDSignalisationStrategyOptions { get; set; }

        public Dictionary<ResultsManagmentStrategy, string> ResultsManagmentStrategyOptions { get; set; }

        public RelayCommand DownloadConfigurationCommand { get; private set; }

        /// <summary>
        /// Runs as async void, so this catch is where failures of the awaited calls end up. The
        /// finally clears IsBusy on every exit, including the early returns, and the last status
        /// message is left in place.
        /// </summary>
        private async void DownloadConfiguration(object parameter)
        {
            try
            {
                BusyIndicator.IsBusy = true;
                BusyIndicator.StatusMessage = "Trwa pobieranie konfiguracji...";

                // A false result stops before the firmware comparison. That comparison reads
                // FirmwareVersion from this same DeviceStatus object.
                if (!await App.CommunicationProvider.CheckStatus(DeviceStatus))
                {
                    BusyIndicator.StatusMessage = "Błąd komunikacji, sprawdź ustawienia połączenia.";
                    return;
                }

                // A device with firmware older than App.CurrentFirmware is not touched. Equal or
                // newer firmware passes.
                if (DeviceStatus.FirmwareVersion < App.CurrentFirmware)
                {
                    BusyIndicator.StatusMessage = "Wymagana aktualizacja!";
                    return;
                }

                // Downloads straight into the bound DeviceInformation, so its fields are changed
                // in place.
                if (await App.CommunicationProvider.DownloadConfiguration(DeviceInformation))
                {
                    BusyIndicator.StatusMessage = "Konfiguracja została pobrana pomyślnie.";
                    return;
                }

                BusyIndicator.StatusMessage = "Pobieranie konfiguracji nie powiodło się, sprawdź ustawienia połączenia.";
            }
            catch (Exception)
            {
                BusyIndicator.StatusMessage = "Wystąpił problem podczas pobierania konfiguracji, spróbuj jeszcze raz.";
            }
            finally
            {
                BusyIndicator.IsBusy = false;
            }
        }

        public RelayCommand UploadConfigurationCommand { get; private set; }

        private async void UploadConfiguration(object parameter)
        {
            try
            {
                BusyIndicator.IsBusy = true;
                BusyIndicator.StatusMessage = "Trwa przesyłanie konfiguracji do urządzenia...";
                // Scratch object that receives the device's current configuration, so that a few
                // device-owned fields can be carried into the edited one.
                DeviceInformation deviceInformation = new DeviceInformation();

                if (!await App.CommunicationProvider.CheckStatus(DeviceStatus))
                {
                    BusyIndicator.StatusMessage = "Błąd komunikacji, sprawdź ustawienia połączenia.";
                    return;
                }

                if (DeviceStatus.FirmwareVersion < App.CurrentFirmware)
                {
                    BusyIndicator.StatusMessage = "Wymagana aktualizacja!";
                    return;
                }


                if (!await App.CommunicationProvider.DownloadConfiguration(deviceInformation))
                {
                    BusyIndicator.StatusMessage = "Przesyłanie konfiguracji nie powiodło się, sprawdź ustawienia połączenia.";
                    return;
                }

                // Only these three fields are taken from the device. Everything else, including
                // the server, SIM and mode settings, is sent as edited on screen.
                DeviceInformation.SerialNumber = deviceInformation.SerialNumber;
                DeviceInformation.ChannelCount = deviceInformation.ChannelCount;
                DeviceInformation.MeasurementSchedule = deviceInformation.MeasurementSchedule;

                if (await App.CommunicationProvider.UploadConfiguration(DeviceInformation))
                {
                    BusyIndicator.StatusMessage = "Konfiguracja została przesłana pomyślnie.";
                    // Settings are saved only after a successful upload. If saving throws, the
                    // catch replaces the success message with the failure text.
                    WriteSettings();
                    return;
                }

                BusyIndicator.StatusMessage = "Przesyłanie konfiguracji nie powiodło się, sprawdź ustawienia połączenia.";
            }
            catch (Exception)
            {
                BusyIndicator.StatusMessage = "Wystąpił problem podczas przesyłania konfiguracji, spróbuj jeszcze raz.";
            }
            finally
            {
                BusyIndicator.IsBusy = false;
            }
        }

        public RelayCommand LoadDefualtSettingsCommand { get; private set; }

        /// <summary>
        /// Overwrites the seven stored fields of the current DeviceInformation with the saved
        /// defaults. Fields read from the device keep their values.
        /// </summary>
        private async void LoadDefualtSettings(object parameter)
        {
            ReadSettings();
            BusyIndicator.StatusMessage = "Wczytano ustawienia domyślne.";
        }

        public RelayCommand SaveAsDefualtSettingsCommand { get; private set; }

        private async void SaveAsDefualtSettings(object parameter)
        {
            try
            {
                WriteSettings();
                BusyIndicator.StatusMessage = "Ustawienia zostały zapisane jako domyślne.";
            }
            catch (Exception)
            {
                BusyIndicator.StatusMessage = "Wystąpił problem podczas zapisywania ustawień, spróbuj jeszcze raz.";
            }
        }

        /// <summary>
        /// Copies the seven settings into DeviceInformation and saves nothing.
        /// </summary>
        private void ReadSettings()
        {
            DeviceInformation.ServerAddress = Properties.Settings.Default.ServerAddress;
            DeviceInformation.SimPinCode = Properties.Settings.Default.SimPinCode;
            DeviceInformation.ServerPhoneNumber = Properties.Settings.Default.ServerPhoneNumber;
            DeviceInformation.CommunicationMode = Properties.Settings.Default.CommunicationMode;
            DeviceInformation.ResultsManagmentStrategy = Properties.Settings.Default.ResultsManagmentStrategy;
            DeviceInformation.LEDSignalisationStrategy = Properties.Settings.Default.LEDSignalisationStrategy;
            DeviceInformation.ApnAddress = Properties.Settings.Default.ApnAddress;
        }

        /// <summary>
        /// Mirrors ReadSettings field for field, and Save then persists the values. Both the
        /// save-defaults command and a successful upload call this method.
        /// </summary>
        private void WriteSettings()
        {
            Properties.Settings.Default.ServerAddress = DeviceInformation.ServerAddress;
            Properties.Settings.Default.ServerPhoneNumber = DeviceInformation.ServerPhoneNumber;
            Properties.Settings.Default.SimPinCode = DeviceInformation.SimPinCode;
            Properties.Settings.Default.CommunicationMode = DeviceInformation.CommunicationMode;
            Properties.Settings.Default.ResultsManagmentStrategy = DeviceInformation.ResultsManagmentStrategy;
            Properties.Settings.Default.LEDSignalisationStrategy = DeviceInformation.LEDSignalisationStrategy;
            Properties.Settings.Default.ApnAddress = DeviceInformation.ApnAddress;
            Properties.Settings.Default.Save();
        }
    }
}
