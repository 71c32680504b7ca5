namespace torneTec.HostCoreServer.HWSystem.Plugin
{
    using System;

    /// <summary>
    /// The structure of the migate infomation. 
    /// </summary>
    /// <remarks>
    /// This structure is for internal use only. Do not use it.
    /// </remarks>
    public struct NodeMigrateInfo
    {
        /// <summary>
        /// The node version that this migrate info applies to.
        /// </summary>
        private int versionNumber;
        /// <summary>
        /// Identifier of the migration to run for this node version.
        /// </summary>
        private string migrateID;

        /// <summary>
        /// Creates a new instance.
        /// </summary>
        /// <param name="versionNumber">The node version.</param>
        /// <param name="migrateID">The migrate ID.</param>
        public NodeMigrateInfo(int versionNumber, string migrateID)
        {
            this.versionNumber = versionNumber;
            this.migrateID = migrateID;
        }

        /// <summary>
        /// Returns the node version.
        /// </summary>
        public int Version
        {
            get { return versionNumber; }
        }

        /// <summary>
        /// Returns the migrate ID.
        /// </summary>
        public string MigrateID
        {
            get { return migrateID; }
        }
    }
}
