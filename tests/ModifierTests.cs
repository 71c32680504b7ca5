/*
 * Checks the CommonModifier and UniversalModifyAide conversions between user values and register
 * contents. Most cases pack a value and tidy it back, expecting the input again. Other cases pin
 * exact register bytes, the NaN markers for values out of range or zero, the item-index
 * conversions that read the value's ItemRange, and which bits the flag and channel conversions
 * use.
 */
namespace torneTec.HostCoreServer.HWSystem.Plugin.Tests
{
    using torneTec.HostCoreServer;
    using Xunit;

    /// <summary>
    /// J1 and J2: the value, item and flag conversions.
    /// </summary>
    public class ModifierTests
    {
        /// <summary>
        /// Packs into a default register and tidies it back. A byte array register therefore starts
        /// as null, so each pack method must create the array itself.
        /// </summary>
        private static UserType RoundTrip<UserType, HardwareType>(ModifyMethod<UserType, HardwareType> pack,
            ModifyMethod<HardwareType, UserType> tidy, UserType input, IConsistentValue actualValue = null)
        {
            HardwareType register = default(HardwareType);
            pack(input, ref register, actualValue);
            UserType output = default(UserType);
            tidy(register, ref output, actualValue);
            return output;
        }

        [Fact]
        public void NumericValuesComeBackAsTheyWentIn()
        {
            Assert.Equal(4.7, RoundTrip<double, byte[]>(CommonModifier.PackResistorKOhm, CommonModifier.TidyResistorKOhm, 4.7));
            Assert.Equal(5.0, RoundTrip<double, byte[]>(CommonModifier.PackOutputVoltage, CommonModifier.TidyOutputVoltage, 5.0));
            Assert.Equal(4.7, RoundTrip<double, byte[]>(CommonModifier.PackCapacitorNF, CommonModifier.TidyCapacitorNF, 4.7));
            Assert.Equal(1000, RoundTrip<int, byte[]>(CommonModifier.PackFrequencyHz, CommonModifier.TidyFrequencyHz, 1000));
            Assert.Equal(440.0, RoundTrip<double, byte[]>(CommonModifier.PackFrequencyHzFloat, CommonModifier.TidyFrequencyHzFloat, 440.0));
            Assert.Equal(1.0, RoundTrip<double, byte[]>(CommonModifier.PackFrequencyKHz, CommonModifier.TidyFrequencyKHz, 1.0));
            Assert.Equal(250.0, RoundTrip<double, byte[]>(CommonModifier.PackFilterFrequency100Hz, CommonModifier.TidyFilterFrequency100Hz, 250.0));
            // This conversion and the resistor and capacitor ones are compared to 2, 9 and 15
            // decimal places rather than exactly.
            Assert.Equal(10.0, RoundTrip<double, byte[]>(CommonModifier.PackDacValue20630mV, CommonModifier.TidyDacValue20630mV, 10.0), 2);
            Assert.Equal(1.2, RoundTrip<double, byte[]>(CommonModifier.PackMaximumOutputCurrent, CommonModifier.TidyMaximumOutputCurrent, 1.2));
            Assert.Equal(4700.0, RoundTrip<double, byte[]>(UniversalModifyAide.PackResistor, UniversalModifyAide.TidyResistor, 4700.0), 9);
            Assert.Equal(1e-7, RoundTrip<double, byte[]>(UniversalModifyAide.PackCapacitor, UniversalModifyAide.TidyCapacitor, 1e-7), 15);
            // The lambdas bind the scale of 100 so that the helpers fit the ModifyMethod
            // signature.
            Assert.Equal(2.5, RoundTrip<double, byte[]>(
                (double input, ref byte[] output, IConsistentValue value) => UniversalModifyAide.PackAndScale16Bit(input, ref output, 100, value),
                (byte[] input, ref double output, IConsistentValue value) => UniversalModifyAide.TidyAndScale16Bit(input, ref output, 100, value), 2.5));
        }

        [Fact]
        public void BoardVoltageAndTemperatureAreSignedHundredths()
        {
            byte[] register = null;
            // 3.3 in hundredths is 330, or 0x014A, which is stored low byte first as 0x4A, 0x01.
            CommonModifier.PackBoardVoltage(3.3, ref register, null);
            Assert.Equal(new byte[] { 0x4A, 0x01 }, register);
            Assert.Equal(3.3, RoundTrip<double, byte[]>(CommonModifier.PackBoardVoltage, CommonModifier.TidyBoardVoltage, 3.3));
            // A negative temperature round-trips correctly, which shows the stored value is
            // signed.
            Assert.Equal(-20.5, RoundTrip<double, byte[]>(CommonModifier.PackBoardTemperature, CommonModifier.TidyBoardTemperature, -20.5));
        }

        [Fact]
        public void OutOfRangeMarkersAndZeroFrequencyReadAsNaN()
        {
            byte[] register = null;
            // A value beyond the range packs to the all-ones marker, and tidying that marker
            // yields NaN, as the two following round trips show.
            UniversalModifyAide.PackResistor(1e12, ref register, null);
            Assert.Equal(new byte[] { 255, 255 }, register);
            Assert.True(double.IsNaN(RoundTrip<double, byte[]>(CommonModifier.PackResistorKOhm, CommonModifier.TidyResistorKOhm, double.PositiveInfinity)));
            Assert.True(double.IsNaN(RoundTrip<double, byte[]>(CommonModifier.PackCapacitorNF, CommonModifier.TidyCapacitorNF, 1e8)));

            double output = 0;
            // For these three frequency formats, a zeroed register tidies to NaN. The same output
            // variable is reused across the calls.
            CommonModifier.TidyFrequencyHzFloat(new byte[2], ref output, null);
            Assert.True(double.IsNaN(output));
            CommonModifier.TidyFrequencyKHz(new byte[2], ref output, null);
            Assert.True(double.IsNaN(output));
            CommonModifier.TidyFilterFrequency100Hz(new byte[2], ref output, null);
            Assert.True(double.IsNaN(output));
            Assert.True(double.IsNaN(RoundTrip<double, byte[]>(CommonModifier.PackFrequencyKHz, CommonModifier.TidyFrequencyKHz, double.NaN)));
        }

        [Fact]
        public void ItemsAreIndicesOfTheValuesItemRange()
        {
            ConsistentValue mode = new ConsistentValue("Mode", "", true, false, "Off", new ItemRange<string>("Off", "On", "Low"));
            // The register holds the item's index in the value's ItemRange: "Low" is index 2, and
            // tidying maps it back to "Low".
            Assert.Equal("Low", RoundTrip<string, byte>(CommonModifier.PackStringItem, CommonModifier.TidyStringItem, "Low", mode));
            byte index = 7;
            // An item not in the range packs to index 0, overwriting the previous 7.
            CommonModifier.PackStringItem("Unknown", ref index, mode);
            Assert.Equal(0, index);

            ConsistentValue level = new ConsistentValue("Level", "", true, false, 5, new ItemRange<int>(5, 10, 28));
            Assert.Equal(28, RoundTrip<int, byte>(CommonModifier.PackIntegerItem, CommonModifier.TidyIntegerItem, 28, level));
            CommonModifier.PackIntegerItem(99, ref index, level);
            Assert.Equal(0, index);

            byte register = 9;
            // 300 does not fit in a byte, so the register keeps its previous 9. 200 does fit and
            // round-trips.
            CommonModifier.PackIntegerValue(300, ref register, null);
            Assert.Equal(9, register);
            Assert.Equal(200, RoundTrip<int, byte>(CommonModifier.PackIntegerValue, CommonModifier.TidyIntegerValue, 200));
        }

        [Fact]
        public void FlagsReadTheirOwnBits()
        {
            Assert.True(RoundTrip<bool, byte>(CommonModifier.PackCheckmark, CommonModifier.TidyCheckmark, true));
            bool flag = true;
            // A register of 2 has bit 0 clear and reads as unchecked. A register of 3 reads as
            // watchdog enabled but not triggered.
            CommonModifier.TidyCheckmark(2, ref flag, null);
            Assert.False(flag);
            CommonModifier.TidyWatchdogEnable(3, ref flag, null);
            Assert.True(flag);
            CommonModifier.TidyWatchdogTrigger(3, ref flag, null);
            Assert.False(flag);
            Assert.True(RoundTrip<bool, byte>(CommonModifier.PackWatchdogEnable, CommonModifier.TidyWatchdogEnable, true));
            Assert.True(RoundTrip<bool, byte>(CommonModifier.PackWatchdogTrigger, CommonModifier.TidyWatchdogTrigger, true));
        }

        [Fact]
        public void ChannelBitsFollowTheParentChannel()
        {
            // The bit is chosen from the name of the parent node. Channel 3 uses mask 0x04.
            ConsistentNode channel = new ConsistentNode("Channel 3");
            ConsistentValue bit = new ConsistentValue("Enable", "", false);
            channel.Add(bit);

            byte register = 0x01;
            // Setting the bit turns 0x01 into 0x05 and leaves the other bits unchanged.
            CommonModifier.PackChannelBits(true, ref register, bit);
            Assert.Equal(0x05, register);
            bool output = false;
            CommonModifier.TidyChannelBits(register, ref output, bit);
            Assert.True(output);

            register = 0xFF;
            // Clearing the bit turns 0xFF into 0xFB.
            CommonModifier.PackChannelBits(false, ref register, bit);
            Assert.Equal(0xFB, register);
            CommonModifier.TidyChannelBits(register, ref output, bit);
            Assert.False(output);
        }
    }
}
