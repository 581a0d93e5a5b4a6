/*
 * Checks two rules of ChannelConfiguration. Its flag properties pack into the ResistanceConfig and
 * VoltageConfig bytes and unpack from them. Each alarm value is capped at 200 once its unit index
 * is 2, the MΩ unit.
 */
using DetectorManager.Model;
using System.Reflection;
using Xunit;

namespace DetectorManager.Tests
{
    public class ChannelConfigurationTests
    {
        [Fact]
        public void ConfigurationBytesPackAndUnpackTheFlags()
        {
            var channel = new ChannelConfiguration { IsRcPositiveEnabled = true, IsR2NegativeEnabled = true, IsVcEnabled = true, IsV2Enabled = true };
            // Rc positive and R2 negative make 0x21, so they hold bits 0 and 5 between them.
            Assert.Equal(0x21, channel.ResistanceConfig);
            // Vc and V2 make 0x05, bits 0 and 2.
            Assert.Equal(0x05, channel.VoltageConfig);

            channel.ResistanceConfig = 0xFF;
            channel.VoltageConfig = 0xFA;
            Assert.True(channel.IsRcNegativeEnabled && channel.IsR1PositiveEnabled && channel.IsR1NegativeEnabled && channel.IsR2PositiveEnabled);
            // Only the six low bits are kept, so 0xFF reads back as 0x3F.
            Assert.Equal(0x3F, channel.ResistanceConfig);
            // Only the three low bits are kept: 0xFA & 0x07 = 0x02, which leaves V1 alone set.
            Assert.Equal(0x02, channel.VoltageConfig);
            Assert.True(channel.IsV1Enabled && !channel.IsVcEnabled && !channel.IsV2Enabled);
        }

        [Theory]
        [InlineData("R1")]
        [InlineData("R2")]
        [InlineData("Rc")]
        public void AlarmIsCappedAt200OnlyInMegaohms(string alarm)
        {
            var channel = new ChannelConfiguration();
            // The property names are built from the alarm name, so one test body covers all three
            // alarms through reflection.
            PropertyInfo text = typeof(ChannelConfiguration).GetProperty("Alarm" + alarm);
            PropertyInfo unit = typeof(ChannelConfiguration).GetProperty("IntesityAlarm" + alarm + "SelectedIndex");

            text.SetValue(channel, "500");
            // Index 1 has no cap, so 500 stays.
            unit.SetValue(channel, 1);
            Assert.Equal("500", text.GetValue(channel));

            // Switching to MΩ caps the value already there.
            unit.SetValue(channel, 2);
            Assert.Equal("200", text.GetValue(channel));
            Assert.Equal(2, unit.GetValue(channel));

            // A value set while in MΩ is capped too.
            text.SetValue(channel, "350");
            Assert.Equal("200", text.GetValue(channel));
            text.SetValue(channel, "150");
            // 150 is under the cap and is kept as typed.
            Assert.Equal("150", text.GetValue(channel));
        }
    }
}
