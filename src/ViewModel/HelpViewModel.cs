/*
 * Exposes two commands for the help screen: one passes a fixed web address to Process.Start, and
 * the other passes the help PDF from the application's base directory.
 */
using DetectorManager.Model;
using System;
using System.Diagnostics;

namespace DetectorManager.ViewModel
{
    public class HelpViewModel : ObservableObject
    {
        public BusyIndicator BusyIndicator { get; set; }

        public HelpViewModel()
        {
            OpenManufacturerWebsiteCommand = new RelayCommand(OpenManufacturerWebsite);
            OpenHelpFileCommand = new RelayCommand(OpenHelpFile);
        }

        public RelayCommand OpenManufacturerWebsiteCommand { get; private set; }
        private void OpenManufacturerWebsite(object parameter)
        {
            Process.Start("http://www.manufacturer.example/pobierz");
        }

        public RelayCommand OpenHelpFileCommand { get; private set; }
        private void OpenHelpFile(object parameter)
        {
            // BaseDirectory ends with a directory separator, so the file name is appended
            // directly.
            Process.Start(AppDomain.CurrentDomain.BaseDirectory + "Pomoc.pdf");
        }
    }
}
