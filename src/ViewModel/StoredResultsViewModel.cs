/*
 * Downloads the measurement records stored on the device, groups them by channel, exports them to
 * CSV and clears the device storage. DownloadMeasurementDataStorage passes the status and firmware
 * gate, reads the record count, then fetches records one index at a time into four per-channel
 * collections keyed 0 to 3, updating Progress and OperationState as it goes. Once every record has
 * arrived, the dates are shifted so that the newest maps to the current local time.
 * ExportMeasurementDataStorage writes whatever the collections hold, and
 * ClearMeasurementDataStorage empties them only after the device confirms the erase.
 */
using DetectorManager.Model;
using Microsoft.Win32;
using RATCommunication.Device;
using RATCommunication.Schemes.AR5_1;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;

namespace DetectorManager.ViewModel
{
    public class StoredResultsViewModel : ObservableObject
    {
        public BusyIndicator BusyIndicator { get; set; }

        /// <summary>
        /// Taken from App.DeviceStatus and passed to every CheckStatus call; the DeviceStatus
        /// property reads this same field.
        /// </summary>
        public DeviceStatus _deviceStatus;

        /// <summary>
        /// Starts true; DownloadMeasurementDataStorage sets it from the first character of the
        /// serial number.
        /// </summary>
        bool _isVisable = true;

        public bool IsVisable
        {
            get => _isVisable;
            set => SetProperty(ref _isVisable, value);
        }

        /// <summary>
        /// Keys 0 to 3 match the channel numbers that records carry; a record with any other
        /// channel number is dropped during download.
        /// </summary>
        private Dictionary<int, ObservableCollection<ChannelMeasurementStorageData>> _channelStorageData;

        public Dictionary<int, ObservableCollection<ChannelMeasurementStorageData>> ChannelStorageData
        {
            get { return _channelStorageData; }
            set { SetProperty(ref _channelStorageData, value); }
        }

        public DeviceStatus DeviceStatus => _deviceStatus;

        private MeasurementDataStorageInformation _measurementDataStorageInformation;

        public MeasurementDataStorageInformation MeasurementDataStorageInformation
        {
            get { return _measurementDataStorageInformation; }
            set { SetProperty(ref _measurementDataStorageInformation, value); }
        }

        /// <summary>
        /// Percent of records fetched, from 0 to 100.
        /// </summary>
        private int _progress;

        public int Progress
        {
            get { return _progress; }
            set { SetProperty(ref _progress, value); }
        }


        /// <summary>
        /// The fetched-out-of-total text built from operationStateFormat, updated before each
        /// record is fetched.
        /// </summary>
        private string _operationState;

        public string OperationState
        {
            get { return _operationState; }
            set { SetProperty(ref _operationState, value); }
        }

        private int _retrievedResults;

        public int RetrievedResults
        {
            get { return _retrievedResults; }
            set { SetProperty(ref _retrievedResults, value); }
        }



        public StoredResultsViewModel()
        {
            _deviceStatus = App.DeviceStatus;

            // The four collections are created once; later downloads clear and refill these same
            // objects rather than replacing them.
            ChannelStorageData = new Dictionary<int, ObservableCollection<ChannelMeasurementStorageData>>();
            ChannelStorageData.Add(0, new ObservableCollection<ChannelMeasurementStorageData>());
            ChannelStorageData.Add(1, new ObservableCollection<ChannelMeasurementStorageData>());
            ChannelStorageData.Add(2, new ObservableCollection<ChannelMeasurementStorageData>());
            ChannelStorageData.Add(3, new ObservableCollection<ChannelMeasurementStorageData>());

            // Passed to RetrieveMeasurementStorageInformation, and its MeasurementCount is read
            // after that call.
            _measurementDataStorageInformation = new MeasurementDataStorageInformation();

            DownloadMeasurementDataStorageCommand = new RelayCommand(DownloadMeasurementDataStorage);
            ExportMeasurementStorageDataCommand = new RelayCommand(ExportMeasurementDataStorage);
            ClearMeasurementDataStorageCommand = new RelayCommand(ClearMeasurementDataStorage);
        }

        public RelayCommand DownloadMeasurementDataStorageCommand { get; private set; }

        /// <summary>
        /// The collections are cleared before the status check, so any early failure leaves them
        /// empty. A failure inside the record loop keeps the records fetched so far with their
        /// device dates, since the date shift runs only after the loop.
        /// </summary>
        public async void DownloadMeasurementDataStorage(object parameter)
        {
            try
            {
                BusyIndicator.IsBusy = true;
                BusyIndicator.StatusMessage = "Trwa pobieranie danych...";

                foreach (var channelData in ChannelStorageData.Keys)
                {
                    ChannelStorageData[channelData].Clear();
                }

                var statusRetrieved = await App.CommunicationProvider.CheckStatus(DeviceStatus);

                if (!statusRetrieved)
                {
                    BusyIndicator.StatusMessage = "Błąd komunikacji, sprawdź ustawienia połączenia.";
                    return;
                }

                if (DeviceStatus.SerialNumber != null)
                {
                    var serialNumberCharacters = DeviceStatus.SerialNumber.ToArray();

                    // Serial numbers starting with 'J' or 'B' hide the part bound to IsVisable;
                    // any other serial shows it again.
                    if (serialNumberCharacters[0] == 'J' || serialNumberCharacters[0] == 'B')
                    {
                        IsVisable = false;
                    }
                    else
                    {
                        IsVisable = true;
                    }
                }


                if (DeviceStatus.FirmwareVersion < App.CurrentFirmware)
                {
                    BusyIndicator.StatusMessage = "Wymagana aktualizacja!";
                    return;
                }

                var measurementInformationRetreived = await App.CommunicationProvider.RetrieveMeasurementStorageInformation(_measurementDataStorageInformation);

                if (!measurementInformationRetreived)
                {
                    BusyIndicator.StatusMessage = "Nie udało się pobrać danych, sprawdź ustawienia połączenia.";
                    return;
                }

                // Zero records ends with a message and leaves Progress and OperationState as they
                // were.
                if (_measurementDataStorageInformation.MeasurementCount == 0)
                {
                    BusyIndicator.StatusMessage = "Brak wyników do pobrania.";
                    return;
                }

                var operationStateFormat = "Pobrano: {0}/{1}";

                Progress = 0;

                // Starting point for the newest date is the Unix epoch in UTC; if no kept record
                // is later, it stays there and the shift below is measured from it.
                var lastTestDate = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

                for (int i = 0; i < _measurementDataStorageInformation.MeasurementCount; i++)
                {
                    OperationState = String.Format(operationStateFormat, i, _measurementDataStorageInformation.MeasurementCount);
                    // The percentage is taken before record i is fetched and is truncated: with 8
                    // records, i = 3 gives 37.5, shown as 37. The value 100 is set only after the
                    // loop.
                    Progress = (int)((i * 100.0f) / _measurementDataStorageInformation.MeasurementCount);

                    List<ChannelMeasurementStorageData> retrievedData = new List<ChannelMeasurementStorageData>();

                    // The cast to Int16 keeps the low 16 bits in an unchecked context, so indices
                    // up to 32767 are sent unchanged. Each index fills a list, and each entry in
                    // it is routed by its own channel number.
                    var measurementRetrieved = await App.CommunicationProvider.RetrieveMeasurementStorageData((Int16) i, retrievedData);

                    if (!measurementRetrieved)
                    {
                        BusyIndicator.StatusMessage = "Nie udało się pobrać danych, sprawdź ustawienia połączenia lub spróbuj jeszcze raz.";
                        return;
                    }

                    foreach (var channelMeasurementData in retrievedData)
                    {
                        byte channelNumber = channelMeasurementData.ChannelNumber;
                        
                        // Records for channels outside 0 to 3 are skipped, and their dates do not
                        // count toward the newest date.
                        if (ChannelStorageData.ContainsKey(channelNumber))
                        {
                            if (channelMeasurementData.MeasurementDate > lastTestDate)
                            {
                                lastTestDate = channelMeasurementData.MeasurementDate;
                            }
                            ChannelStorageData[channelNumber].Add(channelMeasurementData);
                        }
                    }
                }


                // Each date becomes now plus its distance from the newest. With the newest at
                // 10:00 and a record at 08:30, the record shows now minus 1 h 30 min and the
                // newest shows now. The spacing between records is kept; only the reference point
                // moves.
                for (int i = 0; i < 4; i++)
                {
                    foreach (var channelMeasurementData in ChannelStorageData[i])
                    {
                        channelMeasurementData.MeasurementDate = DateTime.Now.Add(channelMeasurementData.MeasurementDate.Subtract(lastTestDate));
                    }
                }

                // The final state shows count/count and 100 percent.
                OperationState = String.Format(operationStateFormat, _measurementDataStorageInformation.MeasurementCount, _measurementDataStorageInformation.MeasurementCount);
                Progress = 100;

                BusyIndicator.StatusMessage = "Dane zostały pobrane pomyślnie";
            }
            catch (Exception)
            {
                BusyIndicator.StatusMessage = "Wystąpił problem podczas pobierania danych, spróbuj jeszcze raz.";
            }
            finally
            {
                BusyIndicator.IsBusy = false;
            }
        }

        public RelayCommand ClearMeasurementDataStorageCommand { get; private set; }

        /// <summary>
        /// Asks the device to erase its stored records after the usual status and firmware gate.
        /// The local collections are cleared only when the device reports success, so a failed
        /// erase leaves the downloaded records in view.
        /// </summary>
        public async void ClearMeasurementDataStorage(object parameter)
        {
            try
            {
                BusyIndicator.IsBusy = true;
                BusyIndicator.StatusMessage = "Trwa usuwanie wyników z pamięci urządzenia...";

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

                var cleared = await App.CommunicationProvider.ClearMeasurementStorageData();

                if (!cleared)
                {
                    BusyIndicator.StatusMessage = "Błąd komunikacji, sprawdź ustawienia połączenia.";
                    return;
                }

                foreach (var channelData in ChannelStorageData.Keys)
                {
                    ChannelStorageData[channelData].Clear();
                }

                BusyIndicator.StatusMessage = "Wyniki zostały pomyślnie usunięte.";
            }
            catch (Exception)
            {
                BusyIndicator.StatusMessage = "Wystąpił problem podczas wykonywania operacji, spróbuj jeszcze raz.";
            }
            finally
            {
                BusyIndicator.IsBusy = false;
            }
        }

        public RelayCommand ExportMeasurementStorageDataCommand { get; private set; }

        /// <summary>
        /// Writes one line a downloaded record to the CSV file the user picks: the channel
        /// numbered from 1, the date and the readings as they are shown. A cancelled dialog
        /// changes nothing.
        /// </summary>
        public async void ExportMeasurementDataStorage(object parameter)
        {
            // The dialog offers CSV files and a default file name. It runs before the try block,
            // so only building and writing the file fall into the catch.
            var dialog = new SaveFileDialog { Filter = "Pliki CSV (*.csv)|*.csv", FileName = "Wyniki.csv" };

            // ShowDialog returns bool?, and both false and null count as cancelled.
            if (dialog.ShowDialog() != true)
            {
                return;
            }

            try
            {
                var lines = new List<string>();
                foreach (var channelData in ChannelStorageData.Values)
                {
                    foreach (var data in channelData)
                    {
                        // Fields are joined with ';' in this fixed order. The date is the shifted
                        // one from the download, turned into text by its ToString in the current
                        // culture.
                        lines.Add(string.Join(";", data.ChannelNumber + 1, data.MeasurementDate,
                            ResultValidation.CoerceVoltage(data.ContinuityVoltage),
                            ResultValidation.CoerceResistance(data.ContinuityResistancePositive),
                            ResultValidation.CoerceResistance(data.ContinuityResistanceNegative),
                            ResultValidation.CoerceVoltage(data.InsulationVoltage1),
                            ResultValidation.CoerceResistance(data.InsulationResistance1Positive),
                            ResultValidation.CoerceResistance(data.InsulationResistance1Negative),
                            ResultValidation.CoerceVoltage(data.InsulationVoltage2),
                            ResultValidation.CoerceResistance(data.InsulationResistance2Positive),
                            ResultValidation.CoerceResistance(data.InsulationResistance2Negative)));
                    }
                }

                // Encoding.UTF8 writes a byte order mark ahead of the lines, and an existing file
                // at the chosen path is overwritten.
                File.WriteAllLines(dialog.FileName, lines, Encoding.UTF8);
                BusyIndicator.StatusMessage = "Wyniki zostały wyeksportowane pomyślnie.";
            }
            catch (Exception)
            {
                BusyIndicator.StatusMessage = "Wystąpił problem podczas eksportu wyników, spróbuj jeszcze raz.";
            }
        }
    }
}
