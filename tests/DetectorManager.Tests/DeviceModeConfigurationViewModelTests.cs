/*
 * Checks that the save-defaults command stores DeviceInformation fields and the load-defaults
 * command restores them over later edits. The saved values also outlive the instance: a new view
 * model starts with them.
 */
using DetectorManager.Model;
using DetectorManager.ViewModel;
using RATCommunication.Device;
using Xunit;

namespace DetectorManager.Tests
{
    public class DeviceModeConfigurationViewModelTests
    {
        [Fact]
        public void SavedDefaultsComeBackOnLoadAndAtTheNextStart()
        {
            // The save command writes its result to BusyIndicator.StatusMessage, so the test must
            // supply an indicator.
            var viewModel = new DeviceModeConfigurationViewModel { BusyIndicator = new BusyIndicator() };
            viewModel.DeviceInformation.ServerAddress = "serwer.test";
            viewModel.DeviceInformation.SimPinCode = 4321;
            viewModel.DeviceInformation.LEDSignalisationStrategy = LEDSignalisationStrategy.ManualReset;

            viewModel.SaveAsDefualtSettingsCommand.Execute(null);
            // The exact message text is compared, so changing the wording breaks this test.
            Assert.Equal("Ustawienia zostały zapisane jako domyślne.", viewModel.BusyIndicator.StatusMessage);

            viewModel.DeviceInformation.ServerAddress = "inny";
            viewModel.DeviceInformation.SimPinCode = 1;
            viewModel.DeviceInformation.LEDSignalisationStrategy = LEDSignalisationStrategy.NoLED;
            viewModel.LoadDefualtSettingsCommand.Execute(null);

            Assert.Equal("serwer.test", viewModel.DeviceInformation.ServerAddress);
            Assert.Equal(4321, viewModel.DeviceInformation.SimPinCode);
            Assert.Equal(LEDSignalisationStrategy.ManualReset, viewModel.DeviceInformation.LEDSignalisationStrategy);
            // This instance has no BusyIndicator and was never loaded explicitly, so the saved
            // server address must come from its construction.
            Assert.Equal("serwer.test", new DeviceModeConfigurationViewModel().DeviceInformation.ServerAddress);
        }
    }
}
