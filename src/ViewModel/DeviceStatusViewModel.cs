/*
 * Drives the device status screen, where two commands talk to the device through
 * App.CommunicationProvider and fill properties the view binds to. CheckStatus reads the device
 * status, resizes the channel list to match the serial number and reports an update requirement
 * when the firmware is older than App.CurrentFirmware. PerformMeasurements repeats the status and
 * firmware gate, then takes six readings on SelectedChannel in a fixed order and stops at the
 * first failure. Both commands set BusyIndicator busy for their whole run and clear it in finally,
 * so BusyIndicator must be assigned before either one runs.
 */
using DetectorManager.Model;
using RATCommunication.Device;
using RATCommunication.Schemes.AR5_1;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace DetectorManager.ViewModel
{
    /// <summary>
    /// Commands report their outcome only through BusyIndicator.StatusMessage; as async void
    /// handlers they hand nothing back to whoever invoked them.
    /// </summary>
    public class DeviceStatusViewModel : ObservableObject
    {
        /// <summary>
        /// Which resistance reading the pipe overview shows; it starts as AverageResistance and is
        /// picked from the keys of PipeOverviewModes.
        /// </summary>
        private PipeOverviewMode _selectedPipeOverviewMode;

        /// <summary>
        /// Holds one single-entry dictionary per channel, keyed by channel number from 1. The
        /// constructor and CheckStatus keep it at four or two entries, and CheckStatus only adds or
        /// removes at the end, where keys 3 and 4 sit.
        /// </summary>
        public ObservableCollection<Dictionary<int, ChannelResults>> _channelResults;
        /// <summary>
        /// Channel sent to the device by PerformMeasurements, which casts it to byte, so only 0 to
        /// 255 pass unchanged; for example, 256 would be sent as 0.
        /// </summary>
        private int _selectedChannel;

        /// <summary>
        /// Target for the readings of PerformMeasurements, whose members are handed to each
        /// MeasureVoltage and MeasureResistance call; it is a separate object from the entries the
        /// constructor puts in ChannelResults.
        /// </summary>
        private ChannelResults _currentChannelResults;

        /// <summary>
        /// Assigned from outside; every command writes IsBusy and StatusMessage on it from its
        /// first step.
        /// </summary>
        public BusyIndicator BusyIndicator { get; set; }
        private DeviceInformation _deviceInformation;

        private DeviceStatus _deviceStatus;

        /// <summary>
        /// Maps each overview mode to the short label the view shows for it.
        /// </summary>
        public Dictionary<PipeOverviewMode, string> PipeOverviewModes { get; set; }

        public PipeOverviewMode SelectedPipeOverviewMode
        {
            get { return _selectedPipeOverviewMode; }
            set { SetProperty(ref _selectedPipeOverviewMode, value); }
        }

        public ObservableCollection<Dictionary<int, ChannelResults>> ChannelResults
        {
            get { return _channelResults; }
            set { SetProperty(ref _channelResults, value); }
        }

        public int SelectedChannel
        {
            get { return _selectedChannel; }
            set { SetProperty(ref _selectedChannel, value); }
        }


        public ChannelResults CurrentChannelResults
        {
            get { return _currentChannelResults; }
            set { SetProperty(ref _currentChannelResults, value); }
        }


        public DeviceStatusViewModel()
        {
            _deviceInformation = new DeviceInformation();
            // Taken from App.DeviceStatus and passed to every CheckStatus call here; the
            // DeviceStatus property exposes it read-only.
            _deviceStatus = App.DeviceStatus;
            CheckStatusCommand = new RelayCommand(CheckStatus);
            PerformMeasurementsCommand = new RelayCommand(PerformMeasurements);

            SelectedPipeOverviewMode = PipeOverviewMode.AverageResistance;
            PipeOverviewModes = new Dictionary<PipeOverviewMode, string>();
            PipeOverviewModes.Add(PipeOverviewMode.PositiveResistance, "R+");
            PipeOverviewModes.Add(PipeOverviewMode.NegativeResistance, "R-");
            PipeOverviewModes.Add(PipeOverviewMode.AverageResistance, "AVG");
            
            CurrentChannelResults = new ChannelResults();
            
            // Starts with all four channels, keys 1 to 4, each in its own dictionary.
            ChannelResults = new ObservableCollection<Dictionary<int, ChannelResults>>();
            ChannelResults.Add(new Dictionary<int, ChannelResults> { { 1, new ChannelResults() } });
            ChannelResults.Add(new Dictionary<int, ChannelResults> { { 2, new ChannelResults() } });
            ChannelResults.Add(new Dictionary<int, ChannelResults> { { 3, new ChannelResults() } });
            ChannelResults.Add(new Dictionary<int, ChannelResults> { { 4, new ChannelResults() } });
        }

        public DeviceStatus DeviceStatus => _deviceStatus;

        public DeviceInformation DeviceInformation
        {
            get { return _deviceInformation; }
            set { SetProperty(ref _deviceInformation, value); }
        }


        public RelayCommand CheckStatusCommand { get; private set; }

        /// <summary>
        /// Every path ends with a status message: a connection failure, an update requirement, a
        /// communication problem from the catch block, or an empty string on success. The channel
        /// list is adjusted before the firmware check.
        /// </summary>
        private async void CheckStatus(object parameter)
        {
            try
            {
                BusyIndicator.IsBusy = true;
                BusyIndicator.StatusMessage = "Trwa sprawdzanie stanu...";

                // The serial number and firmware version checked below are read from DeviceStatus
                // only after this call returns true; false stops here.
                var statusRetrieved = await App.CommunicationProvider.CheckStatus(DeviceStatus);

                if (!statusRetrieved)
                {
                    BusyIndicator.StatusMessage = "Nie udało się pobrać konfiguracji, sprawdź ustawienia połączenia.";
                    return;
                }

                // Serial numbers starting with 'J' or 'B' trim the channel list from four entries
                // to two; the Count check keeps a repeated status check from removing more. Any
                // other serial puts channels 3 and 4 back.
                if (DeviceStatus.SerialNumber != null)
                {
                    // An empty serial number makes the [0] index throw, which lands in the catch
                    // block and shows the communication-problem message.
                    var serialNumberCharacters = DeviceStatus.SerialNumber.ToArray();

                    if ((serialNumberCharacters[0] == 'J' || serialNumberCharacters[0] == 'B') && ChannelResults.Count > 2)
                    {
                        ChannelResults.Remove(ChannelResults.Last());
                        ChannelResults.Remove(ChannelResults.Last());
                    }
                    else if (serialNumberCharacters[0] != 'J' && serialNumberCharacters[0] != 'B' && ChannelResults.Count == 2)
                    {
                        ChannelResults.Add(new Dictionary<int, ChannelResults> { { 3, new ChannelResults() } });
                        ChannelResults.Add(new Dictionary<int, ChannelResults> { { 4, new ChannelResults() } });
                    }
                }

                // This runs after the channel list update, so an outdated device still gets its
                // channel count set; only the status message differs.
                if (DeviceStatus.FirmwareVersion < App.CurrentFirmware)
                {
                    BusyIndicator.StatusMessage = "Wymagana aktualizacja!";
                    return;
                }

                // An empty message marks success.
                BusyIndicator.StatusMessage = string.Empty;
            }
            catch (Exception)
            {
                BusyIndicator.StatusMessage = "Wystąpił problem podczas komunikacji, spróbuj jeszcze raz.";
            }
            finally
            {
                BusyIndicator.IsBusy = false;
            }
        }

        public RelayCommand PerformMeasurementsCommand { get; private set; }

        /// <summary>
        /// Takes six readings on SelectedChannel: voltage, then resistance, each for Continuity,
        /// Insulation1 and Insulation2 in that order. A false result from any step sets the shared
        /// error message and returns, so later steps are not attempted.
        /// </summary>
        private async void PerformMeasurements(object parameter)
        {
            try
            {
                BusyIndicator.IsBusy = true;
                BusyIndicator.StatusMessage = "Wywoływanie pomiaru...";

                // Uses the same status and firmware gate as CheckStatus, but leaves the channel
                // list as it is.
                var statusRetrieved = await App.CommunicationProvider.CheckStatus(DeviceStatus);

                if (!statusRetrieved)
                {
                    BusyIndicator.StatusMessage = "Nie udało się wywołać testu, sprawdź ustawienia połączenia.";
                    return;
                }

                if (DeviceStatus.FirmwareVersion < App.CurrentFirmware)
                {
                    BusyIndicator.StatusMessage = "Wymagana aktualizacja!";
                    return;
                }

                // The three voltage readings reuse one configuration object; Channel stays as set
                // here and only Connections changes between calls.
                var voltageMeasurementConfiguration = new VoltageMeasurementConfiguration();
                voltageMeasurementConfiguration.Channel = (byte)SelectedChannel;

                var errorMessage = "Nie udało się wykonać pomiaru, sprawdź ustawienia połączenia.";

                voltageMeasurementConfiguration.Connections = (byte)MeasurementConnections.Continuity;
                var continuityVoltageMeasured = await App.CommunicationProvider.MeasureVoltage(voltageMeasurementConfiguration, CurrentChannelResults.ContinuityVoltage);

                if (!continuityVoltageMeasured)
                {
                    BusyIndicator.StatusMessage = errorMessage;
                    return;
                }

                voltageMeasurementConfiguration.Connections = (byte)MeasurementConnections.Insulation1;
                var insulationVoltageMeasured = await App.CommunicationProvider.MeasureVoltage(voltageMeasurementConfiguration, CurrentChannelResults.InsulationVoltage1);

                if (!insulationVoltageMeasured)
                {
                    BusyIndicator.StatusMessage = errorMessage;
                    return;
                }

                voltageMeasurementConfiguration.Connections = (byte)MeasurementConnections.Insulation2;
                var insulationVoltageMeasured2 = await App.CommunicationProvider.MeasureVoltage(voltageMeasurementConfiguration, CurrentChannelResults.InsulationVoltage2);

                if (!insulationVoltageMeasured2)
                {
                    BusyIndicator.StatusMessage = errorMessage;
                    return;
                }

                // The resistance readings reuse a second object the same way, with the same
                // channel and the same connection order as the voltage readings.
                var resistanceMeasurementConfiguration = new ResistanceMeasurementConfiguration();
                resistanceMeasurementConfiguration.Channel = (byte)SelectedChannel;

                resistanceMeasurementConfiguration.Connections = (byte)MeasurementConnections.Continuity;
                var continuityResistanceMeasured = await App.CommunicationProvider.MeasureResistance(resistanceMeasurementConfiguration, CurrentChannelResults.ContinuityResistance);

                if (!continuityResistanceMeasured)
                {
                    BusyIndicator.StatusMessage = errorMessage;
                    return;
                }

                resistanceMeasurementConfiguration.Connections = (byte)MeasurementConnections.Insulation1;
                var insulationResistanceMeasured = await App.CommunicationProvider.MeasureResistance(resistanceMeasurementConfiguration, CurrentChannelResults.InsulationResistance1);

                if (!insulationResistanceMeasured)
                {
                    BusyIndicator.StatusMessage = errorMessage;
                    return;
                }

                resistanceMeasurementConfiguration.Connections = (byte)MeasurementConnections.Insulation2;
                var insulationResistanceMeasured2 = await App.CommunicationProvider.MeasureResistance(resistanceMeasurementConfiguration, CurrentChannelResults.InsulationResistance2);

                if (!insulationResistanceMeasured2)
                {
                    BusyIndicator.StatusMessage = errorMessage;
                    return;
                }

                // Reached only when all six measurements returned true.
                BusyIndicator.StatusMessage = "";
            }
            catch (Exception)
            {
                BusyIndicator.StatusMessage = "Wystąpił problem podczas komunikacji, spróbuj jeszcze raz.";
            }
            finally
            {
                BusyIndicator.IsBusy = false;
            }
        }
    }
}
