namespace torneTec.HostCoreServer.HWSystem.Plugin
{
    using System;
    using torneTec.HostCoreServer;
    using torneTec.HostCoreServer.DataModelActions;

    /// <summary>
    /// This class is used by the universal modify plug-in to support the data conversion.
    /// </summary>
    public static class UniversalModifyAide
    {
        /// <summary>
        /// Packs resistor value.
        /// </summary>
        /// <param name="input">The input resistor value.</param>
        /// <param name="output">The output resistor value.</param>
        /// <param name="actualValue">The actual data object.</param>
        public static void PackResistor(double input, ref byte[] output, IConsistentValue actualValue)
        {
            // Values from 1e10 upward, as well as NaN and infinity, are encoded as the 0xFFFF
            // marker, which TidyResistor decodes to NaN.
            const double maxResistance = 1e10;
            const double minResistance = 1e-3;
            const double minExponent = -5.0;

            output = new byte[2];

            // infinity?
            if (Double.IsNaN(input) ||
                Double.IsInfinity(input) ||
                input >= maxResistance)
            {
                output[0] = 255;
                output[1] = 255;
                return;
            }

            // The exponent leaves three significant digits. Example: 4700 gives exponent
            // floor(3.67-2)=1 and mantissa 470. Values at or below 1e-3 use exponent -5.
            double exponent = input > minResistance ? Math.Floor(Math.Log10(input) - 2.0) : minExponent;
            double mantissa = Math.Round(input > 0.0 ? input / Math.Pow(10.0, exponent) : 0.0, 4);

            // The exponent is stored with an offset of 5, so 4700 gets code 6.
            byte exponentCode = (byte)(exponent - minExponent);
            byte digit1 = (byte)(mantissa % 10.0);
            byte digit10 = (byte)(mantissa / 10.0 % 10.0);
            byte digit100 = (byte)(mantissa / 100.0 % 10.0);
            exponentCode &= 15;

            // The low nibble holds the exponent code and the high nibble the ones digit. For 4700
            // this gives bytes 0x06 and 0x47.
            output[0] = (byte)(exponentCode | digit1 << 4);
            output[1] = (byte)(digit10 | digit100 << 4);
        }

        /// <summary>
        /// Tidy ups resistor value.
        /// </summary>
        /// <param name="input">The input resistor value.</param>
        /// <param name="output">The output resistor value.</param>
        /// <param name="actualValue">The actual data object.</param>
        public static void TidyResistor(byte[] input, ref double output, IConsistentValue actualValue)
        {
            const int exponentOffset = 5;

            // 0xFFFF is the marker that PackResistor writes for infinite or invalid values.
            if (input[0] == 255 && input[1] == 255)
            {
                output = Double.NaN;
                return;
            }

            int exponentCode = input[0] & 15;
            int digit1 = (input[0] & 240) >> 4;
            int digit10 = input[1] & 15;
            int digit100 = (input[1] & 240) >> 4;

            output = digit1;
            output += digit10 * 10;
            output += digit100 * 100;

            // Example: bytes 0x06 and 0x47 give 470*10^(6-5)=4700.
            output *= Math.Pow(10.0, exponentCode - exponentOffset);
        }

        /// <summary>
        /// Packs capacitor value.
        /// </summary>
        /// <param name="input">The input capacitor value.</param>
        /// <param name="output">The output capacitor value.</param>
        /// <param name="actualValue">The actual data object.</param>
        public static void PackCapacitor(double input, ref byte[] output, IConsistentValue actualValue)
        {
            // Values from 1e-2 upward, as well as NaN and infinity, are encoded as 0xFFFF. Values
            // at or below 1e-15 use exponent -17.
            const double maxCapacity = 1e-2;
            const double minCapacity = 1e-15;
            const double minExponent = -17.0;

            output = new byte[2];

            if (Double.IsNaN(input) ||
                Double.IsInfinity(input) ||
                input >= maxCapacity)
            {
                output[0] = 255;
                output[1] = 255;
                return;
            }

            // Example: 1e-7 gives exponent floor(-7-2)=-9, mantissa 100 and exponent code 8, which
            // produces bytes 0x08 and 0x10.
            double exponent = input > minCapacity ? Math.Floor(Math.Log10(input) - 2.0) : minExponent;
            double mantissa = Math.Round(input > 0.0 ? input / Math.Pow(10.0, exponent) : 0.0, 4);

            byte exponentCode = (byte)(exponent - minExponent);
            byte digit1 = (byte)(mantissa % 10.0);
            byte digit10 = (byte)(mantissa / 10.0 % 10.0);
            byte digit100 = (byte)(mantissa / 100.0 % 10.0);
            exponentCode &= 15;

            output[0] = (byte)(exponentCode | digit1 << 4);
            output[1] = (byte)(digit10 | digit100 << 4);
        }
        
        /// <summary>
        /// Tidy ups capacitor value.
        /// </summary>
        /// <param name="input">The input capacitor value.</param>
        /// <param name="output">The output capacitor value.</param>
        /// <param name="actualValue">The actual data object.</param>
        public static void TidyCapacitor(byte[] input, ref double output, IConsistentValue actualValue)
        {
            // The offset must match minExponent in PackCapacitor.
            const int exponentOffset = 17;

            if (input[0] == 255 && input[1] == 255)
            {
                output = Double.NaN;
                return;
            }

            int exponentCode = input[0] & 15;
            int digit1 = (input[0] & 240) >> 4;
            int digit10 = input[1] & 15;
            int digit100 = (input[1] & 240) >> 4;

            output = digit1;
            output += digit10 * 10;
            output += digit100 * 100;

            // Example: bytes 0x08 and 0x10 give 100*10^(8-17)=1e-7.
            output *= Math.Pow(10.0, exponentCode - exponentOffset);
        }

        /// <summary>
        /// Packs 16bit value.
        /// </summary>
        /// <param name="input">The input value.</param>
        /// <param name="output">The output value.</param>
        /// <param name="scalingFactor">The scaling factor.</param>
        /// <param name="actualValue">The actual data object.</param>
        public static void PackAndScale16Bit(double input, ref byte[] output, double scalingFactor, IConsistentValue actualValue)
        {
            // The product is rounded to the nearest count, so 0.29 with factor 100 gives 29 and
            // not 28, and cast to 16 bits. Example: 2.5 with factor 100 gives 250.
            // BitConverter writes the bytes in the platform's byte order.
            ushort convertedValue = (ushort)Math.Round(input * scalingFactor);
            output = new byte[2];
            output = BitConverter.GetBytes(convertedValue);
        }

        /// <summary>
        /// Tidy ups 16bit value.
        /// </summary>
        /// <param name="input">The input value.</param>
        /// <param name="output">The output value.</param>
        /// <param name="scalingFactor">The scaling factor.</param>
        /// <param name="actualValue">The actual data object.</param>
        public static void TidyAndScale16Bit(byte[] input, ref double output, double scalingFactor, IConsistentValue actualValue)
        {
            ushort originValue = BitConverter.ToUInt16(input,0);
            // This reverses PackAndScale16Bit. Example: 250 with factor 100 gives 2.5, with any
            // fraction lost during packing staying lost.
            output = originValue * (1 / scalingFactor);
        }
    }
}
