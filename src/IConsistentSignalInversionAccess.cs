using System;

namespace torneTec.HostCoreServer.HWSystem.Plugin
{
    /// <summary>
    /// String analog <see cref="ConsistentValue"/>. Help inverting the FPGA Bit.
    /// </summary>
    public interface IConsistentSignalInversionAccess : IConsistentValue
    {
        /// <summary>
        /// <para>
        /// Gets the slot representing the I/O Configuration register
        /// </para>
        /// </summary>
        uint Slot
        {
            // Together with SlotPinNumber, this locates the bit that gets inverted.
            get;
        }

        /// <summary>
        /// Get the pin number in the physical representation corresponding to the signal
        /// </summary>
        uint SlotPinNumber
        {
            get;
        }
    }
}
