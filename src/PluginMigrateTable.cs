namespace torneTec.HostCoreServer.HWSystem.Plugin
{
    /// <summary>
    /// The structure of the migration table. 
    /// </summary>
    /// <remarks>
    /// This structure is for internal use only. Do not use it.
    /// </remarks>
    public class PluginMigrateTable
    {
        /// <summary>
        /// One migrate info per kind of node. Each node kind is migrated independently.
        /// </summary>
        private NodeMigrateInfo configOfModule;
        private NodeMigrateInfo configOfChannel;
        private NodeMigrateInfo modulePortConfigOfModule;
        private NodeMigrateInfo modulePortConfigOfChannel;
        /// <summary>
        /// Because NodeMigrateInfo is a struct, a default one has version 0 and a null MigrateID.
        /// </summary>
        private NodeMigrateInfo mountingParameters;

        /// <summary>
        /// Initializes a new instance of this object.
        /// </summary>
        /// <param name="configOfModule">The migrate info for the module configuration data.</param>
        /// <param name="configOfChannel">The migrate info for the channel configuration data.</param>
        /// <param name="modulePortConfigOfModule">The migrate info for the module port configuration data.</param>
        /// <param name="modulePortConfigOfChannel">The migrate info for the module port configuration data of the channel.</param>
        /// <param name="mountingParameters">
        /// The migrate info for the mounting parameters.</param>
        public PluginMigrateTable(NodeMigrateInfo configOfModule, NodeMigrateInfo configOfChannel, 
            NodeMigrateInfo modulePortConfigOfModule, NodeMigrateInfo modulePortConfigOfChannel, 
            NodeMigrateInfo mountingParameters)
        {
            // The values are copied and cannot change later, since the properties only have
            // getters.
            this.configOfModule = configOfModule;
            this.configOfChannel = configOfChannel;
            this.modulePortConfigOfModule = modulePortConfigOfModule;
            this.modulePortConfigOfChannel = modulePortConfigOfChannel;
            this.mountingParameters = mountingParameters;
        }

        /// <summary>
        /// The configuration of the module.
        /// </summary>
        public NodeMigrateInfo ConfigOfModule
        {
            get { return configOfModule; }
        }

        /// <summary>
        /// The configuration of the channel.
        /// </summary>
        public NodeMigrateInfo ConfigOfChannel
        {
            get { return configOfChannel; }
        }

        /// <summary>
        /// The module port configuration of the module.
        /// </summary>
        public NodeMigrateInfo ModulePortConfigOfModule
        {
            get { return modulePortConfigOfModule; }
        }

        /// <summary>
        /// The module port configuration of the channel.
        /// </summary>
        public NodeMigrateInfo ModulePortConfigOfChannel
        {
            get { return modulePortConfigOfChannel; }
        }

        /// <summary>
        /// The mounting parameters.
        /// </summary>
        public NodeMigrateInfo MountingParameters
        {
            get { return mountingParameters; }
        }
    }
}
