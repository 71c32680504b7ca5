using torneTec.HostCoreServer.DataModelActions;

namespace torneTec.HostCoreServer.HWSystem.Plugin
{
    /// <summary>
    /// Signal Inversion access <see cref="ConsistentValue"/>. Help the paramterizability of the FPGA bit inverse.
    /// </summary>
    public class ConsistenSignalInversionAccess : ConsistentValue, IConsistentSignalInversionAccess
    {
        /// <summary>
        /// Gets the slot used in UDR operation
        /// </summary>
        private uint slot;

        /// <summary>
        /// Gets the pin number in the physical representation
        /// </summary>
        private uint slotPinNumber;

        /// <summary>
        /// Sets the new classical string value of the physical representation handling.
        /// </summary>
        /// <param name="name">Gets the name of the ConsistentMapEntry.</param>
        /// <param name="value">Gets and sets the value of the ConsistentMapEntry.</param>
        /// <param name="slot">Gets the slot used in UDR operation</param>
        /// <param name="slotPinNumber">Gets the pin number in the physical representation corresponding to this signal</param>
        [DataModelFactoryConstructorAttribute]
        public ConsistenSignalInversionAccess(string name, object value, uint slot, uint slotPinNumber)
            : base(name, "", true/*this cv is always enabled*/, true/*this cv is always read only */, value, null)
        {
            // Slot and pin are fixed at construction and have no setters.
            this.slot = slot;
            this.slotPinNumber = slotPinNumber;
        }

        /// <summary>
        /// Gets the slot used.
        /// </summary>
        public uint Slot
        {
            get { return this.slot; }
        }

        /// <summary>
        /// Gets the pin number.
        /// </summary>
        public uint SlotPinNumber
        {
            get { return this.slotPinNumber; }
        }
    }
}
