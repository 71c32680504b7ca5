using System;

namespace torneTec.HostCoreServer.HWSystem.Plugin
{
    /// <summary>
    /// Type of configuration file that must converted.
    /// </summary>
    public enum FileType
    {
        /// <summary>
        /// Indicates that the configuration file is used for the on board programming. 
        /// Within the plugin environment this configuration file is used in every physical representation method call.
        /// Refer to IPluginFacade.Convert().
        /// </summary>
        Configuration,

        /// <summary>
        /// Indicates that the configuration file is used for the DTI circuit definition. Within the plugin environment
        /// this configuration is used after RapidPro header parsing. One header and its settings forms one
        /// grouped calls of ConvertFile. The DTI circuit is just known to the FPGA.
        /// </summary>
        InOutCircuit,
    }
}
