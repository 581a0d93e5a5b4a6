/*
 * Holds a resistance measurement setup as a channel byte and a connections byte for binding. Each
 * setter notifies through SetProperty only on change, and both bytes are kept raw.
 */
using RATCommunication.Device;

namespace DetectorManager.Model
{
    public class ResistanceMeasurementConfiguration : ObservableObject, IResistanceMeasurementConfiguration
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
