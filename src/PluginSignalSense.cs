namespace torneTec.HostCoreServer.HWSystem.Plugin
{
    /// <summary>
    /// The kind of and port in the distributed terminal interface (DTI) of the RapidPro Prototyping Board family.
    /// </summary>
    public enum PluginSignalSense
    {
        /// <summary>
        /// Indicates that the port is an input to the FPGA. From the view of the board it is an output to the external world.
        /// </summary>
        DigIn,

        /// <summary>
        /// Indicates that the port is an output from the FPGA. From the view of the board it is an input from the external world.
        /// </summary>
        DigOut,

        /// <summary>
        /// Indicates that the port is a analog (virtual) input from the external world. So ADCs and analog multiplexers can be connected.
        /// </summary>
        Analog,

        /// <summary>
        /// Indicates that the text does not depend on a signal direction, as for channels and front pins.
        /// </summary>
        Idle,
    }
}
