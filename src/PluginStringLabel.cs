namespace torneTec.HostCoreServer.HWSystem.Plugin
{
    /// <summary>
    /// The plugin framework has three fixed plug-in points for xml-file declared strings (more flexible
    /// hardware strings are somewhere else to handle) with fixed semantic: The Name, the Description and the HWType
    /// of a board. The PluginStringLabel is the twist of lable into the member MementoProvider.FetchPluginMementoAt.
    /// </summary>
    public enum PluginStringLabel
    {
        /// <summary>
        /// Displayedin Hardware tree view, e.g. "DS2651 (Isolatedadapterboard) Interfaces".
        /// </summary>
        HWT,

        /// <summary>
        /// Displayed in property: "Hardware type" in left bottom corner of hardware page of board module.
        /// </summary>
        Name,

        /// <summary>
        /// Displayed as a tooltip in the hardware tree view of a hosting board module.
        /// </summary>
        Desc,
    }
}
