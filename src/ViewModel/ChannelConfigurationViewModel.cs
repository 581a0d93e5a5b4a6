/*
 * Holds the settings of four detector channels and moves them between the screen, the device and
 * the stored defaults. A download checks the link and the firmware, then reads the device
 * information. It reads the channels in order up to the reported channel count, and finally turns
 * the raw float limits into text plus a unit index. Uploading and saving first run the reverse
 * conversion: the text is scaled by its unit into a temporary string, and that string is parsed
 * into the float limits. BusyIndicator must be assigned before any command runs, since every
 * command writes to it.
 */
using DetectorManager.Model;
using RATCommunication.Device;
using System;
using System.Globalization;
using System.Linq;
using System.Windows;

namespace DetectorManager.ViewModel
{
    public class ChannelConfigurationViewModel : ObservableObject
    {

        /// <summary>
        /// Taken once from App.DeviceStatus in the constructor and never replaced, since the
        /// property has no setter; the same object is passed to CheckStatus and then read for the
        /// firmware version.
        /// </summary>
        private DeviceStatus _deviceStatus;


        public BusyIndicator BusyIndicator { get; set; }

        /// <summary>
        /// The constructor creates the four channels with numbers 1 to 4. The number builds the
        /// settings keys, and every command walks the channels in the order 1 to 4.
        /// </summary>
        public ChannelConfiguration Channel1Configuration { get; set; }

        public ChannelConfiguration Channel2Configuration { get; set; }

        public ChannelConfiguration Channel3Configuration { get; set; }

        public ChannelConfiguration Channel4Configuration { get; set; }
        public DeviceStatus DeviceStatus
        {
            get { return _deviceStatus; }
        }


        public ChannelConfigurationViewModel()
        {
            _deviceStatus = App.DeviceStatus;

            Channel1Configuration = new ChannelConfiguration();
            Channel1Configuration.ChannelNumber = 1;
            Channel2Configuration = new ChannelConfiguration();
            Channel2Configuration.ChannelNumber = 2;
            Channel3Configuration = new ChannelConfiguration();
            Channel3Configuration.ChannelNumber = 3;
            Channel4Configuration = new ChannelConfiguration();
            Channel4Configuration.ChannelNumber = 4;

            DownloadConfigurationCommand = new RelayCommand(DownloadConfiguration);
            UploadConfigurationCommand = new RelayCommand(UploadConfiguration);
            LoadDefualtSettingsCommand = new RelayCommand(LoadDefualtSettings);
            SaveAsDefualtSettingsCommand = new RelayCommand(SaveAsDefualtSettings);
        }

        public RelayCommand DownloadConfigurationCommand { get; private set; }
        /// <summary>
        /// async void, so no exception reaches the caller: the catch turns any exception into a
        /// general error message, and finally clears IsBusy on every exit, the early returns
        /// included.
        /// </summary>
        private async void DownloadConfiguration(object parameter)
        {
            try
            {
                BusyIndicator.IsBusy = true;
                BusyIndicator.StatusMessage = "Trwa pobieranie konfiguracji ...";
                // CheckStatus is given the shared DeviceStatus object, and the firmware test right
                // after reads that same object, so the test must stay after this call.
                bool result = await App.CommunicationProvider.CheckStatus(this.DeviceStatus);

                if (!result)
                {
                    BusyIndicator.StatusMessage = "Błąd komunikacji, sprawdź ustawienia połączenia.";
                    return;
                }

                // A device older than App.CurrentFirmware is not read at all; an equal or newer
                // version goes on.
                if (DeviceStatus.FirmwareVersion < App.CurrentFirmware)
                {
                    BusyIndicator.StatusMessage = "Wymagana aktualizacja!";
                    return;
                }

                // Device information is read first because its serial number decides the
                // IsEnabled2 flags and its channel count decides how many channels are read.
                DeviceInformation deviceInformationResult = new DeviceInformation();
                result = await App.CommunicationProvider.DownloadConfiguration(deviceInformationResult);

                if (!result)
                {
                    BusyIndicator.StatusMessage = "Pobieranie konfiguracji nie powiodło się, sprawdź ustawienia połączenia.";
                    return;
                }
                // The first letter of the serial number selects the device family; an empty serial
                // has no first letter, so the outer catch shows the general error.
                var serialNumberArray = deviceInformationResult.SerialNumber.ToArray();
                // Only the first character is compared, and case matters, so a serial starting
                // with 'j' takes the else branch and sets the flag to true.
                if ((serialNumberArray[0] == 'J') || ( serialNumberArray[0] == 'B') )
                {
                    Channel3Configuration.IsEnabled2 = false;
                    Channel4Configuration.IsEnabled2 = false;
                }
                else
                {
                    Channel3Configuration.IsEnabled2 = true;
                    Channel4Configuration.IsEnabled2 = true;
                }
                // A count of zero or less is shown as a failed download and no channel is read,
                // but the IsEnabled2 flags set above keep their new values.
                if (deviceInformationResult.ChannelCount < 1)
                {
                    BusyIndicator.StatusMessage = "Pobieranie konfiguracji nie powiodło się, sprawdź ustawienia połączenia.";
                    return;
                }

                // The alarm text is rebuilt only on the success paths, so if a later channel
                // fails, the text on screen still shows the thresholds from before this download.
                result = await App.CommunicationProvider.DownloadConfiguration(Channel1Configuration);

                if (!result)
                {
                    BusyIndicator.StatusMessage = "Pobieranie konfiguracji nie powiodło się, sprawdź ustawienia połączenia.";
                    return;
                }

                // Each early return with a success message leaves channels above the count unread
                // and unchanged, and shows the thresholds of all four.
                if (deviceInformationResult.ChannelCount < 2)
                {
                    ChangeAlarmsTypesToString();
                    BusyIndicator.StatusMessage = "Konfiguracja została pobrana pomyślnie.";
                    return;
                }

                result = await App.CommunicationProvider.DownloadConfiguration(Channel2Configuration);

                if (!result)
                {
                    BusyIndicator.StatusMessage = "Pobieranie konfiguracji nie powiodło się, sprawdź ustawienia połączenia.";
                    return;
                }

                if (deviceInformationResult.ChannelCount < 3)
                {
                    ChangeAlarmsTypesToString();
                    BusyIndicator.StatusMessage = "Konfiguracja została pobrana pomyślnie.";
                    return;
                }

                // Channels 3 and 4 are given the device serial number before they are read;
                // channels 1 and 2 are not.
                Channel3Configuration.DeviceSerialNumber = deviceInformationResult.SerialNumber;
                result = await App.CommunicationProvider.DownloadConfiguration(Channel3Configuration);

                if (!result)
                {
                    BusyIndicator.StatusMessage = "Pobieranie konfiguracji nie powiodło się, sprawdź ustawienia połączenia.";
                    return;
                }

                if (deviceInformationResult.ChannelCount < 4)
                {
                    ChangeAlarmsTypesToString();
                    BusyIndicator.StatusMessage = "Konfiguracja została pobrana pomyślnie.";
                    return;
                }

                Channel4Configuration.DeviceSerialNumber = deviceInformationResult.SerialNumber;
                result = await App.CommunicationProvider.DownloadConfiguration(Channel4Configuration);

                if (!result)
                {
                    BusyIndicator.StatusMessage = "Pobieranie konfiguracji nie powiodło się, sprawdź ustawienia połączenia.";
                    return;
                }
                // Values are turned into display strings only after every channel the device has
                // been read.
                ChangeAlarmsTypesToString();
                BusyIndicator.StatusMessage = "Konfiguracja została pobrana pomyślnie.";
                return;
            }
            catch
            {
                // Catches exceptions from the provider calls and from the steps in between, such
                // as indexing an empty serial number.
                BusyIndicator.StatusMessage = "Wystąpił problem podczas pobierania konfiguracji, spróbuj jeszcze raz.";
                return;
            }
            finally
            {
                BusyIndicator.IsBusy = false;
            }
        }

        public RelayCommand UploadConfigurationCommand { get; private set; }
        /// <summary>
        /// Follows the download's steps: the same status and firmware checks, then the device
        /// information, read only for its channel count, and channels written in order up to that
        /// count. There is no serial-prefix check, and the text is not rebuilt afterwards.
        /// </summary>
        private async void UploadConfiguration(object parameter)
        {
            try
            {
                BusyIndicator.IsBusy = true;
                // The conversion runs before the status check, so text that is not a number ends
                // in the catch before the device is contacted. The float limits change in memory
                // even if the connection then fails, while the text and unit index on screen stay
                // as they were.
                ChangeAlarmsTypesToFloat();
                BusyIndicator.StatusMessage = "Trwa wysyłanie konfiguracji ...";

                bool result = await App.CommunicationProvider.CheckStatus(this.DeviceStatus);

                if (!result)
                {
                    BusyIndicator.StatusMessage = "Błąd komunikacji, sprawdź ustawienia połączenia.";
                    return;
                }

                if (DeviceStatus.FirmwareVersion < App.CurrentFirmware)
                {
                    BusyIndicator.StatusMessage = "Wymagana aktualizacja!";
                    return;
                }

                DeviceInformation deviceInformationResult = new DeviceInformation();
                result = await App.CommunicationProvider.DownloadConfiguration(deviceInformationResult);

                if (!result)
                {
                    BusyIndicator.StatusMessage = "Wysyłanie konfiguracji nie powiodło się, sprawdź ustawienia połączenia.";
                    return;
                }

                // A count below 1 is shown as a failure and nothing is written.
                if (deviceInformationResult.ChannelCount < 1)
                {
                    BusyIndicator.StatusMessage = "Wysyłanie konfiguracji nie powiodło się, sprawdź ustawienia połączenia.";
                    return;
                }

                result = await App.CommunicationProvider.UploadConfiguration(Channel1Configuration);

                if (!result)
                {
                    BusyIndicator.StatusMessage = "Wysyłanie konfiguracji nie powiodło się, sprawdź ustawienia połączenia.";
                    return;
                }

                // With a count of 2, for example, channels 1 and 2 are written and channels 3 and
                // 4 are skipped.
                if (deviceInformationResult.ChannelCount < 2)
                {
                    BusyIndicator.StatusMessage = "Konfiguracja została wysłana pomyślnie.";
                    return;
                }

                result = await App.CommunicationProvider.UploadConfiguration(Channel2Configuration);

                if (!result)
                {
                    BusyIndicator.StatusMessage = "Wysyłanie konfiguracji nie powiodło się, sprawdź ustawienia połączenia.";
                    return;
                }

                if (deviceInformationResult.ChannelCount < 3)
                {
                    BusyIndicator.StatusMessage = "Konfiguracja została wysłana pomyślnie.";
                    return;
                }

                result = await App.CommunicationProvider.UploadConfiguration(Channel3Configuration);

                if (!result)
                {
                    BusyIndicator.StatusMessage = "Wysyłanie konfiguracji nie powiodło się, sprawdź ustawienia połączenia.";
                    return;
                }

                if (deviceInformationResult.ChannelCount < 4)
                {
                    BusyIndicator.StatusMessage = "Konfiguracja została wysłana pomyślnie.";
                    return;
                }

                result = await App.CommunicationProvider.UploadConfiguration(Channel4Configuration);

                if (!result)
                {
                    BusyIndicator.StatusMessage = "Wysyłanie konfiguracji nie powiodło się, sprawdź ustawienia połączenia.";
                    return;
                }
                BusyIndicator.StatusMessage = "Konfiguracja została wysłana pomyślnie.";
                return;
            }
            catch
            {
                BusyIndicator.StatusMessage = "Wystąpił problem podczas wysyłania konfiguracji, spróbuj jeszcze raz.";
                return;
            }
            finally
            {
                BusyIndicator.IsBusy = false;
            }
        }


        public RelayCommand LoadDefualtSettingsCommand { get; private set; }
        /// <summary>
        /// Each channel's values are stored under settings named after its number, for example
        /// Channel1TopR1Limit; thresholds and units are then shown as after a download.
        /// </summary>
        private async void LoadDefualtSettings(object parameter)
        {
            // Each value is unboxed with a direct cast, so the stored setting must have exactly
            // that type; a stored double where a float is expected throws InvalidCastException.
            var settings = Properties.Settings.Default;
            foreach (var channel in new[] { Channel1Configuration, Channel2Configuration, Channel3Configuration, Channel4Configuration })
            {
                var name = "Channel" + channel.ChannelNumber;
                channel.IsEnabled = (bool)settings[name + "IsEnabled"];
                channel.ResistanceConfig = (byte)settings[name + "ResistanceConfig"];
                channel.VoltageConfig = (byte)settings[name + "VoltageConfig"];
                channel.TopR1Limit = (float)settings[name + "TopR1Limit"];
                channel.TopR2Limit = (float)settings[name + "TopR2Limit"];
                channel.TopRcLimit = (float)settings[name + "TopRcLimit"];
            }
            // Stored floats become text and a unit index the same way as after a download: a
            // stored 5000 shows as "5" with index 1.
            ChangeAlarmsTypesToString();
            BusyIndicator.StatusMessage = "Wczytano ustawienia domyślne.";
        }

        public RelayCommand SaveAsDefualtSettingsCommand { get; private set; }
        /// <summary>
        /// The thresholds are turned into the limits sent to the device first, so text that is
        /// not a number ends in the catch and nothing is saved.
        /// </summary>
        private async void SaveAsDefualtSettings(object parameter)
        {
            try
            {
                // This updates the TopR1Limit, TopR2Limit and TopRcLimit values that the loop
                // below stores, so the stored limits always come from the text on screen and not
                // from the last download.
                ChangeAlarmsTypesToFloat();
                var settings = Properties.Settings.Default;
                foreach (var channel in new[] { Channel1Configuration, Channel2Configuration, Channel3Configuration, Channel4Configuration })
                {
                    var name = "Channel" + channel.ChannelNumber;
                    // A key missing from the settings makes the indexer throw, which the catch
                    // reports like a bad value.
                    settings[name + "IsEnabled"] = channel.IsEnabled;
                    settings[name + "ResistanceConfig"] = channel.ResistanceConfig;
                    settings[name + "VoltageConfig"] = channel.VoltageConfig;
                    settings[name + "TopR1Limit"] = channel.TopR1Limit;
                    settings[name + "TopR2Limit"] = channel.TopR2Limit;
                    settings[name + "TopRcLimit"] = channel.TopRcLimit;
                }
                // The indexer only changes the settings in memory; Save writes them all at once,
                // and it is not reached if any step above throws.
                settings.Save();
                BusyIndicator.StatusMessage = "Ustawienia zostały zapisane jako domyślne.";
            }
            catch (Exception)
            {
                BusyIndicator.StatusMessage = "Wystąpił problem podczas zapisywania ustawień, sprawdź wprowadzone wartości.";
            }
        }

        /// <summary>
        /// Scaling must come before parsing: the number is scaled into the temporary text, then the
        /// scaled text becomes the float sent to the device.
        /// </summary>
        private void ChangeAlarmsTypesToFloat()
        {
            ChangeIntensityAlarmUpload(this.Channel1Configuration);
            ChangeIntensityAlarmUpload(this.Channel2Configuration);
            ChangeIntensityAlarmUpload(this.Channel3Configuration);
            ChangeIntensityAlarmUpload(this.Channel4Configuration);
            // All four channels are scaled before any is parsed. A bad value with unit index 1 or
            // 2 therefore throws before any limit changes, while one with index 0 fails only in
            // this parse step, after earlier channels' limits are already set.
            AssignStringToFloat(this.Channel1Configuration);
            AssignStringToFloat(this.Channel2Configuration);
            AssignStringToFloat(this.Channel3Configuration);
            AssignStringToFloat(this.Channel4Configuration);
        }

        /// <summary>
        /// For each channel, the limit first becomes plain text with index 0, and only then is the
        /// text shortened and its index chosen, so the second call always sees the full number. For
        /// example, a TopR1Limit of 2000000 ends as "2" with index 2.
        /// </summary>
        private void ChangeAlarmsTypesToString()
        {
            AssignFloatToString(this.Channel1Configuration);
            ChangeIntensityAlarmDownload(this.Channel1Configuration);
            AssignFloatToString(this.Channel2Configuration);
            ChangeIntensityAlarmDownload(this.Channel2Configuration);
            AssignFloatToString(this.Channel3Configuration);
            ChangeIntensityAlarmDownload(this.Channel3Configuration);
            AssignFloatToString(this.Channel4Configuration);
            ChangeIntensityAlarmDownload(this.Channel4Configuration);
        }

        /// <summary>
        /// Turns a raw limit into a number plus a unit index: 0 means x1, 1 means x1000, 2 means
        /// x1000000. Only whole groups of trailing zeros are removed, so "2500000" becomes "2500"
        /// with index 1, while "3000000" becomes "3" with index 2.
        /// </summary>
        private void ChangeIntensityAlarmDownload(ChannelConfiguration channel)
        {
            // Six zeros are tested before three because any text ending in six zeros also ends in
            // three; the other way round, "3000000" would become "3000" with index 1. At most one
            // group is stripped, so "1000000000" becomes "1000" with index 2.
            if (channel.AlarmR1.EndsWith("000000"))
            {
                channel.AlarmR1 = channel.AlarmR1.Remove(channel.AlarmR1.Length - 6);
                channel.IntesityAlarmR1SelectedIndex = 2;
            }
            else if (channel.AlarmR1.EndsWith("000"))
            {
                channel.AlarmR1 = channel.AlarmR1.Remove(channel.AlarmR1.Length - 3);
                channel.IntesityAlarmR1SelectedIndex = 1;
            }
            else
            {
                channel.IntesityAlarmR1SelectedIndex = 0;
            }


            if (channel.AlarmR2.EndsWith("000000"))
            {
                channel.AlarmR2 = channel.AlarmR2.Remove(channel.AlarmR2.Length - 6);
                channel.IntesityAlarmR2SelectedIndex = 2;
            }
            else if (channel.AlarmR2.EndsWith("000"))
            {
                channel.AlarmR2 = channel.AlarmR2.Remove(channel.AlarmR2.Length - 3);
                channel.IntesityAlarmR2SelectedIndex = 1;
            }
            else
            {
                channel.IntesityAlarmR2SelectedIndex = 0;
            }


            if (channel.AlarmRc.EndsWith("000000"))
            {
                channel.AlarmRc = channel.AlarmRc.Remove(channel.AlarmRc.Length - 6);
                channel.IntesityAlarmRcSelectedIndex = 2;
            }
            else if (channel.AlarmRc.EndsWith("000"))
            {
                channel.AlarmRc = channel.AlarmRc.Remove(channel.AlarmRc.Length - 3);
                channel.IntesityAlarmRcSelectedIndex = 1;
            }
            else
            {
                channel.IntesityAlarmRcSelectedIndex = 0;
            }
        }

        /// <summary>
        /// Multiplies the number rather than adding zeros to the text, so "1.5" with index 1 gives
        /// 1500.
        /// </summary>
        private void ChangeIntensityAlarmUpload(ChannelConfiguration channel)
        {
            // Decimal keeps the product exact, so "0.25" with index 2 gives 250000.00, whose
            // trailing decimals float.Parse accepts later. The parse and the string built from the
            // product both follow the current culture. Any index other than 1 or 2 copies the text
            // unchanged, so it is not checked as a number here.
            if (channel.IntesityAlarmR1SelectedIndex == 1)
            {
                channel.AlarmR1Temporary = (decimal.Parse(channel.AlarmR1) * 1000).ToString();
            }
            else if (channel.IntesityAlarmR1SelectedIndex == 2)
            {
                channel.AlarmR1Temporary = (decimal.Parse(channel.AlarmR1) * 1000000).ToString();
            }
            else
            {
                channel.AlarmR1Temporary = channel.AlarmR1;
            }

            if (channel.IntesityAlarmR2SelectedIndex == 1)
            {
                channel.AlarmR2Temporary = (decimal.Parse(channel.AlarmR2) * 1000).ToString();
            }
            else if (channel.IntesityAlarmR2SelectedIndex == 2)
            {
                channel.AlarmR2Temporary = (decimal.Parse(channel.AlarmR2) * 1000000).ToString();
            }
            else
            {
                channel.AlarmR2Temporary = channel.AlarmR2;
            }

            if (channel.IntesityAlarmRcSelectedIndex == 1)
            {
                channel.AlarmRcTemporary = (decimal.Parse(channel.AlarmRc) * 1000).ToString();
            }
            else if (channel.IntesityAlarmRcSelectedIndex == 2)
            {
                channel.AlarmRcTemporary = (decimal.Parse(channel.AlarmRc) * 1000000).ToString();
            }
            else
            {
                channel.AlarmRcTemporary = channel.AlarmRc;
            }
        }

        private void AssignStringToFloat(ChannelConfiguration channel)
        {
            // float.Parse throws on empty or non-numeric text. Values beyond about seven
            // significant digits are rounded: 123456789 is stored as 123456792.
            channel.TopR1Limit = float.Parse(channel.AlarmR1Temporary);
            channel.TopR2Limit = float.Parse(channel.AlarmR2Temporary);
            channel.TopRcLimit = float.Parse(channel.AlarmRcTemporary);
        }

        /// <summary>
        /// Passes the float through a string and a double so the display text follows the double
        /// format of the current culture. The units go back to Ω first, as the text is in Ω and
        /// MΩ would cap it at 200.
        /// </summary>
        private void AssignFloatToString(ChannelConfiguration channel)
        {
            channel.IntesityAlarmR1SelectedIndex = 0;
            channel.IntesityAlarmR2SelectedIndex = 0;
            channel.IntesityAlarmRcSelectedIndex = 0;
            // NumberStyles.Float also accepts exponent text such as "1E+07", which a float can
            // produce for large values. The double is then printed as plain digits, here
            // "10000000", so the trailing-zero check that follows can match.
            channel.AlarmR1 = double.Parse(channel.TopR1Limit.ToString(), System.Globalization.NumberStyles.Float).ToString();
            channel.AlarmR2 = double.Parse(channel.TopR2Limit.ToString(), System.Globalization.NumberStyles.Float).ToString();
            channel.AlarmRc = double.Parse(channel.TopRcLimit.ToString(), System.Globalization.NumberStyles.Float).ToString();
        }
    }
}
