namespace torneTec.HostCoreServer.HWSystem.Plugin
{
    /// <summary>
    /// Consistent value (ConsistentValue) specialized for RapidPro Prototyping Boards.
    /// This consistent value contains an additional memory usage information besides
    /// the formally defined type, unit, value and range. The physical representation
    /// is defined by generic input and output types.
    /// </summary>
    /// <typeparam name="UserType">Value in the physical representation that is used in the user interface controls.</typeparam>
    /// <typeparam name="HardwareType">Value in the physical representation that the FPGA understands.</typeparam>
    public interface IConsistentCoreValue<UserType, HardwareType> : IConsistentValue, ICoreMemoryAllocation, ICoreParameterInformation
    {
        /// <summary>
        /// Gets the Pack (User value to FPGA value) delegate.
        /// </summary>
        ModifyMethod<UserType, HardwareType> PackModifier
        {
            // The delegate turns a user value into the hardware value written to the register.
            get;
        }

        /// <summary>
        /// Gets the Tidy (FPGA value to User value) delegate.
        /// </summary>
        ModifyMethod<HardwareType, UserType> TidyModifier
        {
            // The delegate reverses PackModifier when a register value is read back.
            get;
        }
    }
}
