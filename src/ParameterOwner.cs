namespace torneTec.HostCoreServer.HWSystem.Plugin
{
    /// <summary>
    /// Indicates if a register parameter is a channel related parameter. Mainly used in the sorting phase. The main purpose of this enum is to help
    /// the developer find misleading values.
    /// </summary>
    public enum ParameterOwner
    {
        /// <summary>
        /// Indicates that the parameter is used for the hole module and must be added just one time. Later on the removing of modules leds to
        /// an cleaning of the ranges and consistent values.
        /// </summary>
        Module,

        /// <summary>
        /// Indicates that the parameter is used for each channel separatly and must be added for each channel.
        /// </summary>
        Channels
    }
}
