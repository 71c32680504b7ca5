namespace torneTec.HostCoreServer.HWSystem.Plugin
{
    /// <summary>
    /// A memory block of a RapidPro module: the bytes of its content at its location.
    /// </summary>
    public struct RapidProMemoryBlock
    {
        private RapidProMemoryBlockLocation location;
        private byte[] content;

        /// <summary>
        /// Creates a new instance.
        /// </summary>
        /// <param name="location">The location of the block.</param>
        /// <param name="content">The bytes of the block.</param>
        public RapidProMemoryBlock(RapidProMemoryBlockLocation location, byte[] content)
        {
            this.location = location;
            this.content = content;
        }

        /// <summary>
        /// Gets or sets the location.
        /// </summary>
        public RapidProMemoryBlockLocation Location
        {
            get { return this.location; }
            set { this.location = value; }
        }

        /// <summary>
        /// Gets or sets the content.
        /// </summary>
        public byte[] Content
        {
            get { return this.content; }
            set { this.content = value; }
        }

        /// <summary>
        /// Returns the slot of the location.
        /// </summary>
        public uint Slot
        {
            get { return this.location.Slot; }
        }

        /// <summary>
        /// Returns the region of the location.
        /// </summary>
        public uint Region
        {
            get { return this.location.Region; }
        }

        /// <summary>
        /// Returns the start address of the location.
        /// </summary>
        public uint Start
        {
            get { return this.location.Start; }
        }
    }
}
