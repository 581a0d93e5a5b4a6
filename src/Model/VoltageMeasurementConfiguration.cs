/*
 * Holds a voltage measurement setup as a raw channel byte and a raw connections byte. Each setter
 * stores the value and raises PropertyChanged through SetProperty only when the value changes.
 */
using RATCommunication.Device;

namespace DetectorManager.Model
{
    public class VoltageMeasurementConfiguration : ObservableObject, IVoltageMeasurementConfiguration
    {
        #region Properties

        private byte _channel;
        public byte Channel
        {
            get { return _channel; }
            set { SetProperty(ref _channel, value); }
        }

        private byte _connections;
        public byte Connections
        {
            get { return _connections; }
            set { SetProperty(ref _connections, value); }
        }

        #endregion
    }
}
