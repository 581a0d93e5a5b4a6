/*
 * Holds the detector's configuration for binding: channel count, communication interface and mode,
 * LED and result-handling strategies, measurement schedule, serial number, server address and
 * phone number, SIM PIN and APN. Each setter goes through ObservableObject.SetProperty, so a bound
 * view refreshes only when a value actually changes. It implements the device library's
 * information interface, so the same object can be filled or read through it.
 */
using RATCommunication.Device;

namespace DetectorManager.Model
{
    public class DeviceInformation : ObservableObject, IDeviceInformation
    {
        /// <summary>
        /// Leaves every property at its default: zero numbers and enums, null strings and a null
        /// schedule array.
        /// </summary>
        public DeviceInformation()
        {

        }


        #region Properties

        #region IDeviceInformation

        private byte _channelCount;
        public byte ChannelCount
        {
            get { return _channelCount; }
            set { SetProperty(ref _channelCount, value); }
        }

        private byte _communicationInterface;
        public byte CommunicationInterface
        {
            get { return _communicationInterface; }
            set { SetProperty(ref _communicationInterface, value); }
        }

        private CommunicationMode _communicationMode;
        public CommunicationMode CommunicationMode
        {
            get { return _communicationMode; }
            set { SetProperty(ref _communicationMode, value); }
        }

        private LEDSignalisationStrategy _LEDSignalisationStrategy;
        public LEDSignalisationStrategy LEDSignalisationStrategy
        {
            get { return _LEDSignalisationStrategy; }
            set { SetProperty(ref _LEDSignalisationStrategy, value); }
        }

        /// <summary>
        /// SetProperty compares arrays by reference, so assigning a new array raises
        /// PropertyChanged, but editing elements of the current array in place notifies nothing.
        /// </summary>
        private byte[] _measurementSchedule;
        public byte[] MeasurementSchedule
        {
            get { return _measurementSchedule; }
            set { SetProperty(ref _measurementSchedule, value); }
        }

        private ResultsManagmentStrategy _resultsManagmentStrategy;
        public ResultsManagmentStrategy ResultsManagmentStrategy
        {
            get { return _resultsManagmentStrategy; }
            set { SetProperty(ref _resultsManagmentStrategy, value); }
        }

        private string _serialNumber;
        public string SerialNumber
        {
            get { return _serialNumber; }
            set { SetProperty(ref _serialNumber, value); }
        }

        private string _serverAddress;
        public string ServerAddress
        {
            get { return _serverAddress; }
            set { SetProperty(ref _serverAddress, value); }
        }

        private string _serverPhoneNumber;
        public string ServerPhoneNumber
        {
            get { return _serverPhoneNumber; }
            set { SetProperty(ref _serverPhoneNumber, value); }
        }

        /// <summary>
        /// Held as a signed 16-bit number rather than text, so its range is -32768 to 32767.
        /// </summary>
        private short _simPinCode;
        public short SimPinCode
        {
            get { return _simPinCode; }
            set { SetProperty(ref _simPinCode, value); }
        }

        private string _apnAddress;
        public string ApnAddress
        {
            get { return _apnAddress; }
            set { SetProperty(ref _apnAddress, value); }
        }

        #endregion

        #endregion
    }
}
