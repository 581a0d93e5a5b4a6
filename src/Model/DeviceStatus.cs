/*
 * Holds the detector's latest status for binding: battery voltage, firmware version, GSM signal
 * strength and serial number, each raising PropertyChanged through SetProperty only when its value
 * changes.
 */
using RATCommunication.Device;

namespace DetectorManager.Model
{
    public class DeviceStatus : ObservableObject, IDeviceStatus
    {
        #region Properties

        private float _batteryVoltage;
        public float BatteryVoltage
        {
            get { return _batteryVoltage; }
            set { SetProperty(ref _batteryVoltage, value); }
        }

        /// <summary>
        /// Firmware version and signal strength stay raw shorts; nothing scales or formats them
        /// here.
        /// </summary>
        private short _firmwareVersion;
        public short FirmwareVersion
        {
            get { return _firmwareVersion; }
            set { SetProperty(ref _firmwareVersion, value); }
        }

        private short _GSMSignalStrength;
        public short GSMSignalStrength
        {
            get { return _GSMSignalStrength; }
            set { SetProperty(ref _GSMSignalStrength, value); }
        }

        private string _serialNumber;
        public string SerialNumber
        {
            get { return _serialNumber; }
            set { SetProperty(ref _serialNumber, value); }
        }

        #endregion
    }
}
