/*
 * Checks how ResultValidation formats readings and how BusyIndicator and DeviceStatus raise change
 * notices. It also checks how RelayCommand treats its action and predicate.
 */
using DetectorManager.Model;
using System;
using System.Collections.Generic;
using System.Globalization;
using Xunit;

namespace DetectorManager.Tests
{
    public class ModelTests
    {
        public ModelTests()
        {
            // xUnit creates a new instance for each test, so every test runs under the invariant
            // culture and the expected strings use '.' as the decimal separator.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        }

        /// <summary>
        /// Per these cases, small voltages show as millivolts with two decimals, and 1.5 V already
        /// shows as "&gt;2 V". float.MinValue is the marker for no reading.
        /// </summary>
        [Theory]
        [InlineData(0.1234f, "123.40 mV")]
        [InlineData(-0.5f, "-500.00 mV")]
        [InlineData(1.5f, ">2 V")]
        [InlineData(-3f, "<-2 V")]
        [InlineData(float.MinValue, "---")]
        public void CoerceVoltageShowsEachRange(float voltage, string expected)
        {
            Assert.Equal(expected, ResultValidation.CoerceVoltage(voltage));
        }

        /// <summary>
        /// Per these cases, negatives show as "0 Ω" and each range scales to Ω, kΩ or MΩ with two
        /// decimals. Exactly 200 MΩ is still printed as a number, and only values above it become
        /// "&gt;200 MΩ".
        /// </summary>
        [Theory]
        [InlineData(float.MinValue, "---")]
        [InlineData(-1f, "0 Ω")]
        [InlineData(470f, "470.00 Ω")]
        [InlineData(4700f, "4.70 kΩ")]
        [InlineData(2.5e6f, "2.50 MΩ")]
        [InlineData(200e6f, "200.00 MΩ")]
        [InlineData(250e6f, ">200 MΩ")]
        public void CoerceResistanceShowsEachRange(float resistance, string expected)
        {
            Assert.Equal(expected, ResultValidation.CoerceResistance(resistance));
        }

        [Fact]
        public void BusyAndIdleStayOppositeAndBothNotify()
        {
            var indicator = new BusyIndicator();
            var notices = new List<string>();
            indicator.PropertyChanged += (sender, e) => notices.Add(e.PropertyName);

            // Setting either flag sets the other to its opposite, and the property that was set is
            // notified before its partner.
            indicator.IsBusy = true;
            Assert.False(indicator.IsIdle);
            Assert.Equal(new[] { "IsBusy", "IsIdle" }, notices);

            notices.Clear();
            indicator.IsIdle = true;
            Assert.False(indicator.IsBusy);
            Assert.Equal(new[] { "IsIdle", "IsBusy" }, notices);
        }

        [Fact]
        public void EqualValueRaisesNoNotice()
        {
            var status = new DeviceStatus();
            var notices = new List<string>();
            status.PropertyChanged += (sender, e) => notices.Add(e.PropertyName);

            status.SerialNumber = "J1";
            // Assigning a value equal to the current one raises no notice.
            status.SerialNumber = "J1";
            Assert.Equal(new[] { "SerialNumber" }, notices);
        }

        [Fact]
        public void RelayCommandRefusesNullActionAndAsksItsPredicate()
        {
            // The action is required, and null is rejected when the command is built.
            Assert.Throws<ArgumentNullException>(() => new RelayCommand(null));

            object executed = null;
            // Without a predicate, CanExecute is true for any parameter, and Execute hands its
            // parameter to the action.
            var always = new RelayCommand(parameter => executed = parameter);
            Assert.True(always.CanExecute(null));
            always.Execute(7);
            Assert.Equal(7, executed);

            // The predicate receives the parameter passed to CanExecute, so 1 passes and 0 fails.
            var positive = new RelayCommand(parameter => { }, parameter => (int)parameter > 0);
            Assert.True(positive.CanExecute(1));
            Assert.False(positive.CanExecute(0));
        }
    }
}
