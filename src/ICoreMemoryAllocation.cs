namespace torneTec.HostCoreServer.HWSystem.Plugin
{
    /// <summary>
    /// Implemented by ConsistentCoreValue, which places each copy at its own offset.
    /// </summary>
    public interface ICoreMemoryAllocation : IConsistentElement, IConsistentValue
    {
        /// <summary>
        /// Gets or sets the location and size information.
        /// </summary>
        RapidProMemoryBlockLocation Location
        {
            get;
            // The setter allows a value to be moved after it has been created.
            set;
        }

        /// <summary>
        /// Gets or sets the size of a single instance of the parameter in bytes.
        /// </summary>
        uint CellBatch
        {
            get;
            // Duplicate multiplies the relative placement by this size to find a copy's start.
            set;
        }

        /// <summary>
        /// Makes a copy of the current ConsistentCoreValue without sharing the dependencies.
        /// </summary>
        /// <returns>The new copy.</returns>
        ICoreMemoryAllocation Duplicate();

        /// <summary>
        /// Makes a copy of the current ConsistentCoreValue with a relative placement in multi-channel hardware.
        /// </summary>
        /// <param name="relativePlacement">The relative addressing in the channel batch.</param>
        /// <returns>The new copy.</returns>
        ICoreMemoryAllocation Duplicate(int relativePlacement);

        /// <summary>
        /// Makes a shallow copy (memory location info only) of the ConsistentCoreValue WITHOUT sharing the dependencies and
        /// IMPORTANTLY NOT copying any Actions (e.g. used for temporary in CustomCommands).
        /// </summary>
        /// <returns>The new shallow copy.</returns>
        ICoreMemoryAllocation ShallowCopy();
    }
}
