using DetectorManager.Model;
using RATCommunication.Schemes.AR5_1;
using System.Windows;

namespace DetectorManager
{
    /// <summary>
    /// Opens MainWindow and holds what every page shares: the one connection to the detector, its
    /// latest status and the version of the bundled firmware image.
    /// </summary>
    public partial class App : Application
    {
        public const short CurrentFirmware = 107;

        public static CommunicationProvider CommunicationProvider { get; } = new CommunicationProvider();

        public static DeviceStatus DeviceStatus { get; } = new DeviceStatus();
    }
}
