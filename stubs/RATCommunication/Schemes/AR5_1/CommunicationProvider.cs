/*
 * Stand-in for the device library's CommunicationProvider. No detector can be attached here, so
 * instead of speaking over SerialPortName it keeps one simulated detector, read from Detector.xml
 * beside the program, and does every call on that state. Every call answers false while no port is
 * chosen.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Xml.Serialization;
using RATCommunication.Device;

namespace RATCommunication.Schemes.AR5_1
{
    public class CommunicationProvider
    {
        private readonly Detector _detector;

        public CommunicationProvider()
        {
            using (var stream = File.OpenRead(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Detector.xml")))
            {
                _detector = (Detector)new XmlSerializer(typeof(Detector)).Deserialize(stream);
            }
        }

        public string SerialPortName { get; set; }

        private bool IsConnected => !string.IsNullOrEmpty(SerialPortName);

        /// <summary>
        /// Channel numbers of the configuration count from 1, those of measurements from 0.
        /// </summary>
        private DetectorChannel FindChannel(int index)
        {
            return IsConnected && index >= 0 && index < _detector.Channels.Count ? _detector.Channels[index] : null;
        }

        public Task<bool> CheckStatus(IDeviceStatus deviceStatus)
        {
            if (!IsConnected)
            {
                return Task.FromResult(false);
            }

            deviceStatus.BatteryVoltage = _detector.BatteryVoltage;
            deviceStatus.FirmwareVersion = _detector.FirmwareVersion;
            deviceStatus.GSMSignalStrength = _detector.GSMSignalStrength;
            deviceStatus.SerialNumber = _detector.SerialNumber;
            return Task.FromResult(true);
        }

        public Task<bool> DownloadConfiguration(IDeviceInformation deviceInformation)
        {
            if (!IsConnected)
            {
                return Task.FromResult(false);
            }

            deviceInformation.SerialNumber = _detector.SerialNumber;
            deviceInformation.ChannelCount = (byte)_detector.Channels.Count;
            deviceInformation.CommunicationInterface = _detector.CommunicationInterface;
            deviceInformation.CommunicationMode = _detector.CommunicationMode;
            deviceInformation.ResultsManagmentStrategy = _detector.ResultsManagmentStrategy;
            deviceInformation.LEDSignalisationStrategy = _detector.LEDSignalisationStrategy;
            deviceInformation.ServerAddress = _detector.ServerAddress;
            deviceInformation.ServerPhoneNumber = _detector.ServerPhoneNumber;
            deviceInformation.SimPinCode = _detector.SimPinCode;
            deviceInformation.ApnAddress = _detector.ApnAddress;
            deviceInformation.MeasurementSchedule = (byte[])_detector.MeasurementSchedule.Clone();
            return Task.FromResult(true);
        }

        /// <summary>
        /// The serial number and the channel count are the detector's own and are not overwritten.
        /// </summary>
        public Task<bool> UploadConfiguration(IDeviceInformation deviceInformation)
        {
            if (!IsConnected)
            {
                return Task.FromResult(false);
            }

            _detector.CommunicationInterface = deviceInformation.CommunicationInterface;
            _detector.CommunicationMode = deviceInformation.CommunicationMode;
            _detector.ResultsManagmentStrategy = deviceInformation.ResultsManagmentStrategy;
            _detector.LEDSignalisationStrategy = deviceInformation.LEDSignalisationStrategy;
            _detector.ServerAddress = deviceInformation.ServerAddress;
            _detector.ServerPhoneNumber = deviceInformation.ServerPhoneNumber;
            _detector.SimPinCode = deviceInformation.SimPinCode;
            _detector.ApnAddress = deviceInformation.ApnAddress;
            _detector.MeasurementSchedule = (byte[])deviceInformation.MeasurementSchedule.Clone();
            return Task.FromResult(true);
        }

        public Task<bool> DownloadConfiguration(IChannelConfiguration channelConfiguration)
        {
            var channel = FindChannel(channelConfiguration.ChannelNumber - 1);
            if (channel == null)
            {
                return Task.FromResult(false);
            }

            channelConfiguration.IsEnabled = channel.IsEnabled;
            channelConfiguration.ResistanceConfig = channel.ResistanceConfig;
            channelConfiguration.VoltageConfig = channel.VoltageConfig;
            channelConfiguration.TopR1Limit = channel.TopR1Limit;
            channelConfiguration.TopR2Limit = channel.TopR2Limit;
            channelConfiguration.TopRcLimit = channel.TopRcLimit;
            return Task.FromResult(true);
        }

        public Task<bool> UploadConfiguration(IChannelConfiguration channelConfiguration)
        {
            var channel = FindChannel(channelConfiguration.ChannelNumber - 1);
            if (channel == null)
            {
                return Task.FromResult(false);
            }

            channel.IsEnabled = channelConfiguration.IsEnabled;
            channel.ResistanceConfig = channelConfiguration.ResistanceConfig;
            channel.VoltageConfig = channelConfiguration.VoltageConfig;
            channel.TopR1Limit = channelConfiguration.TopR1Limit;
            channel.TopR2Limit = channelConfiguration.TopR2Limit;
            channel.TopRcLimit = channelConfiguration.TopRcLimit;
            return Task.FromResult(true);
        }

        public Task<bool> MeasureVoltage(IVoltageMeasurementConfiguration configuration, IVoltageMeasurementResult result)
        {
            var channel = FindChannel(configuration.Channel);
            if (channel == null)
            {
                return Task.FromResult(false);
            }

            result.Voltage = channel.Readings[configuration.Connections].Voltage;
            return Task.FromResult(true);
        }

        public Task<bool> MeasureResistance(IResistanceMeasurementConfiguration configuration, IResistanceMeasurementResult result)
        {
            var channel = FindChannel(configuration.Channel);
            if (channel == null)
            {
                return Task.FromResult(false);
            }

            result.ResistancePositive = channel.Readings[configuration.Connections].ResistancePositive;
            result.ResistanceNegative = channel.Readings[configuration.Connections].ResistanceNegative;
            return Task.FromResult(true);
        }

        public Task<bool> RetrieveMeasurementStorageInformation(IMeasurementStorageInformation information)
        {
            if (!IsConnected)
            {
                return Task.FromResult(false);
            }

            information.MeasurementCount = _detector.Measurements.Count;
            return Task.FromResult(true);
        }

        /// <summary>
        /// Adds one record per channel, numbered from 0, for the stored measurement at index.
        /// </summary>
        public Task<bool> RetrieveMeasurementStorageData<T>(short index, List<T> data) where T : IChannelMeasurementStorageData, new()
        {
            if (!IsConnected || index < 0 || index >= _detector.Measurements.Count)
            {
                return Task.FromResult(false);
            }

            for (int i = 0; i < _detector.Channels.Count; i++)
            {
                var readings = _detector.Channels[i].Readings;
                data.Add(new T
                {
                    ChannelNumber = (byte)i,
                    MeasurementDate = _detector.Measurements[index],
                    ContinuityVoltage = readings[0].Voltage,
                    ContinuityResistancePositive = readings[0].ResistancePositive,
                    ContinuityResistanceNegative = readings[0].ResistanceNegative,
                    InsulationVoltage1 = readings[1].Voltage,
                    InsulationResistance1Positive = readings[1].ResistancePositive,
                    InsulationResistance1Negative = readings[1].ResistanceNegative,
                    InsulationVoltage2 = readings[2].Voltage,
                    InsulationResistance2Positive = readings[2].ResistancePositive,
                    InsulationResistance2Negative = readings[2].ResistanceNegative
                });
            }
            return Task.FromResult(true);
        }

        public Task<bool> ClearMeasurementStorageData()
        {
            if (!IsConnected)
            {
                return Task.FromResult(false);
            }

            _detector.Measurements.Clear();
            return Task.FromResult(true);
        }

        /// <summary>
        /// The detector is left at the firmware version that the update carries.
        /// </summary>
        public async Task<bool> Update(IUpdateInformation updateInformation)
        {
            if (!await Flash(updateInformation.DataStream, progress => updateInformation.Progress = progress))
            {
                return false;
            }

            _detector.FirmwareVersion = updateInformation.CurrentFirmware;
            return true;
        }

        public Task<bool> UpdateBootloader(IBootloaderUpdateInformation updateInformation)
        {
            return Flash(updateInformation.DataStream, progress => updateInformation.Progress = progress);
        }

        /// <summary>
        /// Reads the image to its end in blocks and reports how much of it has been read.
        /// </summary>
        private async Task<bool> Flash(MemoryStream image, Action<int> reportProgress)
        {
            if (!IsConnected)
            {
                return false;
            }

            var block = new byte[256];
            image.Position = 0;
            while (await image.ReadAsync(block, 0, block.Length) > 0)
            {
                reportProgress((int)(image.Position * 100 / image.Length));
            }
            reportProgress(100);
            return true;
        }
    }
}
