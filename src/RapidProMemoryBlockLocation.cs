namespace torneTec.HostCoreServer.HWSystem.Plugin
{
    /// <summary>
    /// The location of a memory block of a RapidPro module: its slot, its region and its start address.
    /// </summary>
    public struct RapidProMemoryBlockLocation
    {
        private uint slot;
        private uint region;
        private uint start;

        /// <summary>
        /// Creates a new instance.
        /// </summary>
        /// <param name="slot">The slot of the memory.</param>
        /// <param name="region">The region of the memory in the slot.</param>
        /// <param name="start">The start address of the block in the region.</param>
        public RapidProMemoryBlockLocation(uint slot, uint region, uint start)
        {
            this.slot = slot;
            this.region = region;
            this.start = start;
        }

        /// <summary>
        /// Returns the slot.
        /// </summary>
        public uint Slot
        {
            get { return this.slot; }
        }

        /// <summary>
        /// Returns the region.
        /// </summary>
        public uint Region
        {
            get { return this.region; }
        }

        /// <summary>
        /// Returns the start address.
        /// </summary>
        public uint Start
        {
            get { return this.start; }
        }
    }
}
