using DetectorManager.Model;

namespace DetectorManager.ViewModel
{
    /// <summary>
    /// Created by MainWindowViewModel; no page uses it yet.
    /// </summary>
    public class ApplicationConfigurationViewModel : ObservableObject
    {
        public BusyIndicator BusyIndicator { get; set; }
    }
}
