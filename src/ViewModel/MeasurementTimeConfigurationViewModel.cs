/*
 * Edits and transfers the device's measurement schedule, a 12-byte bit mask. Choosing a preset in
 * SelectedMeasurementTimeOption rebuilds MeasurementSchedule through AdjustMeasurementSchedule,
 * while Other leaves the bytes alone, so a schedule taken from the device or from saved settings
 * can stand. Download and upload both pass a status check and a firmware check first. Upload also
 * downloads the current configuration and sends it back with only the schedule replaced. The
 * default-settings commands store and restore the option and the schedule together.
 */
using DetectorManager.Model;
using RATCommunication.Schemes.AR5_1;
using System;
using System.Collections.Generic;

namespace DetectorManager.ViewModel
{
    public class MeasurementTimeConfigurationViewModel : ObservableObject
    {
        /// <summary>
        /// Must be assigned before the download or upload commands run, since both write to it from
        /// their first step; the settings commands also write its StatusMessage.
        /// </summary>
        public BusyIndicator BusyIndicator { get; set; }

        private DeviceStatus _deviceStatus;

        /// <summary>
        /// Twelve bytes, 96 bits; in this class it is only ever replaced as a whole, by a preset, a
        /// download or loaded settings.
        /// </summary>
        private byte[] _measurementSchedule;

        public byte[] MeasurementSchedule
        {
            get { return _measurementSchedule; }
            set { SetProperty(ref _measurementSchedule, value); }
        }

        /// <summary>
        /// Builds a 12-byte schedule; each set bit marks a measurement slot.
        /// Every15Minutes sets all 96 bits (12 x 8), and each coarser option keeps fewer of them.
        /// Other leaves the current schedule unchanged.
        /// </summary>
        public void AdjustMeasurementSchedule(MeasurementTimeOption measurementTimeOption)
        {
            byte[] result = new byte[12];

            switch (measurementTimeOption)
            {
                case MeasurementTimeOption.OnceADay:
                    // One bit set: bit 0 of byte 0.
                    result[0] = 1;
                    break;

                case MeasurementTimeOption.TwiceADay:
                    // Two bits, bit 0 of bytes 0 and 6, which puts them 48 bits apart when
                    // counting bytes in order and bits from the lowest.
                    result[0] = 1;
                    result[6] = 1;
                    break;

                case MeasurementTimeOption.ThreeTimesADay:
                    // Three bits at bytes 0, 4 and 8, each 32 bits apart, so 3 of 96 are set.
                    result[0] = 1;
                    result[4] = 1;
                    result[8] = 1;
                    break;

                case MeasurementTimeOption.Every15Minutes:
                    for (int i = 0; i < 12; i++)
                    {
                        result[i] = 0xFF;
                    }
                    break;

                case MeasurementTimeOption.Every30Minutes:
                    // 0x55 is 01010101, so every second bit is set: 4 per byte, 48 of 96.
                    for (int i = 0; i < 12; i++)
                    {
                        result[i] = 0x55;
                    }
                    break;

                case MeasurementTimeOption.Every1Hour:
                    // 0x11 is 00010001, so bits 0 and 4 of each byte are set: every fourth bit, 24
                    // of 96.
                    for (int i = 0; i < 12; i++)
                    {
                        result[i] = 0x11;
                    }
                    break;

                case MeasurementTimeOption.Every2Hours:
                    // 0x01 sets bit 0 of each byte: every eighth bit, 12 of 96.
                    for (int i = 0; i < 12; i++)
                    {
                        result[i] = 0x01;
                    }
                    break;

                case MeasurementTimeOption.Every3Hours:
                    // Four 3-byte groups of 0x01, 0x10, 0x00 set bit 0 of the first byte and bit 4
                    // of the second. That puts the set bits 12 apart, 8 of 96.
                    for (int i = 0; i < 4; i++)
                    {
                        result[3 * i] = 0x01;
                        result[(3 * i) + 1] = 0x10;
                        result[(3 * i) + 2] = 0x00;
                    }
                    break;

                case MeasurementTimeOption.Every4Hours:
                    // Six 2-byte groups of 0x01, 0x00 set every sixteenth bit, 6 of 96; the zero
                    // bytes match what new byte[12] already holds.
                    for (int i = 0; i < 6; i++)
                    {
                        result[2 * i] = 0x01;
                        result[(2 * i) + 1] = 0x00;
                    }
                    break;

                case MeasurementTimeOption.Other:
                    // Returning before the assignment below keeps whatever MeasurementSchedule
                    // already holds, so choosing Other never wipes a downloaded or loaded
                    // schedule.
                    return;
            }

            // Assigned through the property, which replaces the previous array rather than editing
            // it.
            MeasurementSchedule = result;
        }

        public MeasurementTimeConfigurationViewModel()
        {
            // Passed to the status checks of the download and upload commands.
            _deviceStatus = App.DeviceStatus;

            // The fields are set directly, so the option setter's rebuild does not run here; the
            // schedule is built explicitly two steps later, and the empty array is replaced with
            // all 0xFF bytes.
            _selectedMeasurementTimeOption = MeasurementTimeOption.Every15Minutes;
            _measurementSchedule = new byte[12];

            AdjustMeasurementSchedule(_selectedMeasurementTimeOption);

            // One label for each option that AdjustMeasurementSchedule handles, Other included,
            // ten in all.
            _measurementTimeOptions = new Dictionary<MeasurementTimeOption, string>();
            _measurementTimeOptions.Add(MeasurementTimeOption.Every1Hour, "Co godzinę");
            _measurementTimeOptions.Add(MeasurementTimeOption.Every2Hours, "Co 2 godziny");
            _measurementTimeOptions.Add(MeasurementTimeOption.Every3Hours, "Co 3 godziny");
            _measurementTimeOptions.Add(MeasurementTimeOption.Every4Hours, "Co 4 godziny");
            _measurementTimeOptions.Add(MeasurementTimeOption.Every30Minutes, "Co 30 minut");
            _measurementTimeOptions.Add(MeasurementTimeOption.Every15Minutes, "Co 15 minut");
            _measurementTimeOptions.Add(MeasurementTimeOption.OnceADay, "Raz dziennie");
            _measurementTimeOptions.Add(MeasurementTimeOption.TwiceADay, "Dwa razy dziennie");
            _measurementTimeOptions.Add(MeasurementTimeOption.ThreeTimesADay, "Trzy razy dziennie");
            _measurementTimeOptions.Add(MeasurementTimeOption.Other, "Inny");

            DownloadConfigurationCommand = new RelayCommand(DownloadConfiguration);
            UploadConfigurationCommand = new RelayCommand(UploadConfiguration);
            LoadDefualtSettingsCommand = new RelayCommand(LoadDefualtSettings);
            SaveAsDefualtSettingsCommand = new RelayCommand(SaveAsDefualtSettings);
        }

        public DeviceStatus DeviceStatus => _deviceStatus;

        private Dictionary<MeasurementTimeOption, string> _measurementTimeOptions;

        public Dictionary<MeasurementTimeOption, string> MeasurementTimeOptions
        {
            get { return _measurementTimeOptions; }
            set { SetProperty(ref _measurementTimeOptions, value); }
        }

        private MeasurementTimeOption _selectedMeasurementTimeOption;

        public MeasurementTimeOption SelectedMeasurementTimeOption
        {
            get { return _selectedMeasurementTimeOption; }
            set {
                SetProperty(ref _selectedMeasurementTimeOption, value);
                // Runs after the field update, so the rebuild uses the new option. Every
                // assignment rebuilds, even one that repeats the current option, so picking a
                // preset again discards a downloaded or loaded schedule.
                AdjustMeasurementSchedule(_selectedMeasurementTimeOption);
            }
        }


        public RelayCommand DownloadConfigurationCommand { get; private set; }

        /// <summary>
        /// Reads the device configuration into a fresh DeviceInformation and shows its schedule.
        /// The option switches to Other because the bytes may match no preset.
        /// </summary>
        private async void DownloadConfiguration(object parameter)
        {
            try
            {
                BusyIndicator.IsBusy = true;
                BusyIndicator.StatusMessage = "Trwa pobieranie konfiguracji ...";

                var statusRetrieved = await App.CommunicationProvider.CheckStatus(DeviceStatus);

                if (!statusRetrieved)
                {
                    BusyIndicator.StatusMessage = "Błąd komunikacji, sprawdź ustawienia połączenia.";
                    return;
                }

                if (DeviceStatus.FirmwareVersion < App.CurrentFirmware)
                {
                    BusyIndicator.StatusMessage = "Wymagana aktualizacja!";
                    return;
                }

                var deviceInformation = new DeviceInformation();

                var configurationRetrieved = await App.CommunicationProvider.DownloadConfiguration(deviceInformation);

                if (!configurationRetrieved)
                {
                    BusyIndicator.StatusMessage = "Pobieranie konfiguracji nie powiodło się, sprawdź ustawienia połączenia.";
                    return;
                }

                // Switching to Other first makes the setter's rebuild do nothing, so the device
                // schedule assigned next is what remains, and the option no longer names a preset.
                SelectedMeasurementTimeOption = MeasurementTimeOption.Other;
                MeasurementSchedule = deviceInformation.MeasurementSchedule;

                BusyIndicator.StatusMessage = "Konfiguracja została pobrana pomyślnie.";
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

        /// <summary>
        /// Uploads MeasurementSchedule without changing the device's other settings: it downloads
        /// the configuration, replaces only the schedule and sends the whole object back. If the
        /// download fails, nothing is uploaded.
        /// </summary>
        private async void UploadConfiguration(object parameter)
        {
            try
            {
                BusyIndicator.IsBusy = true;
                BusyIndicator.StatusMessage = "Trwa przesyłanie konfiguracji ...";

                var statusRetrieved = await App.CommunicationProvider.CheckStatus(DeviceStatus);

                if (!statusRetrieved)
                {
                    BusyIndicator.StatusMessage = "Błąd komunikacji, sprawdź ustawienia połączenia.";
                    return;
                }

                if (DeviceStatus.FirmwareVersion < App.CurrentFirmware)
                {
                    BusyIndicator.StatusMessage = "Wymagana aktualizacja!";
                    return;
                }

                var deviceInformation = new DeviceInformation();

                var configurationDownloaded = await App.CommunicationProvider.DownloadConfiguration(deviceInformation);

                if (!configurationDownloaded)
                {
                    BusyIndicator.StatusMessage = "Przesyłanie konfiguracji nie powiodło się, sprawdź ustawienia połączenia.";
                    return;
                }

                // The current array itself is assigned, not a copy, and every other value goes
                // back as it was downloaded.
                deviceInformation.MeasurementSchedule = MeasurementSchedule;

                var configurationUploaded = await App.CommunicationProvider.UploadConfiguration(deviceInformation);

                if (configurationUploaded)
                {
                    BusyIndicator.StatusMessage = "Konfiguracja została przesłana pomyślnie";
                }
                else
                {
                    BusyIndicator.StatusMessage = "Przesyłanie konfiguracji nie powiodło się, sprawdź ustawienia połączenia.";
                }
            }
            catch (Exception)
            {
                BusyIndicator.StatusMessage = "Wystąpił problem podczas wysyłania konfiguracji, spróbuj jeszcze raz.";
            }
            finally
            {
                BusyIndicator.IsBusy = false;
            }
        }

        public RelayCommand LoadDefualtSettingsCommand { get; private set; }

        /// <summary>
        /// The option is set first, since setting it rebuilds the schedule; the saved schedule
        /// then replaces it, which keeps the one saved with Other.
        /// </summary>
        private async void LoadDefualtSettings(object parameter)
        {
            SelectedMeasurementTimeOption = Properties.Settings.Default.MeasurementTimeOption;
            MeasurementSchedule = Properties.Settings.Default.MeasurementSchedule;
            BusyIndicator.StatusMessage = "Wczytano ustawienia domyślne.";
        }

        public RelayCommand SaveAsDefualtSettingsCommand { get; private set; }

        /// <summary>
        /// Stores the option and the schedule together so that LoadDefualtSettings can restore
        /// both. Save persists them, and a failure anywhere in the block shows a message instead of
        /// throwing.
        /// </summary>
        private async void SaveAsDefualtSettings(object parameter)
        {
            try
            {
                Properties.Settings.Default.MeasurementTimeOption = SelectedMeasurementTimeOption;
                Properties.Settings.Default.MeasurementSchedule = MeasurementSchedule;
                Properties.Settings.Default.Save();
                BusyIndicator.StatusMessage = "Ustawienia zostały zapisane jako domyślne.";
            }
            catch (Exception)
            {
                BusyIndicator.StatusMessage = "Wystąpił problem podczas zapisywania ustawień, spróbuj jeszcze raz.";
            }
        }
    }
}
