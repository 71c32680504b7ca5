namespace torneTec.HostCoreServer.HWSystem.Plugin
{
    using System;

    /// <summary>
    /// Class for optimizing memory block addresses for a RapidPro module.
    /// </summary>
    /// <remarks>
    /// This class is for internal use only. Do not use it.
    /// </remarks>
    public class RapidProMemoryOptimizer
    {
        /// <summary>
        /// Marks optimizedMemory as valid for the current originalMemory. It is reset when the
        /// memory is replaced.
        /// </summary>
        private bool complete;
        /// <summary>
        /// Guards the memory and the flag. It is never replaced, unlike originalMemory.
        /// </summary>
        private readonly object lockMemory = new object();
        private RapidProMemoryBlock[] originalMemory;
        private RapidProMemoryBlock[] optimizedMemory;

        /// <summary>
        /// Construct a new instance with the given memory.
        /// </summary>
        /// <param name="memory">The memory to be optimized.</param>
        public RapidProMemoryOptimizer(RapidProMemoryBlock[] memory)
        {
            this.originalMemory = memory;
        }

        /// <summary>
        /// Sets a new memory configuration to be optimized.
        /// </summary>
        /// <param name="memory">The memory configuration to be optimized.</param>
        public void SetOriginalMemory(RapidProMemoryBlock[] memory)
        {
            if (originalMemory == null)
            {
                originalMemory = memory;
                return;
            }

            lock (lockMemory)
            {
                complete = false;
                originalMemory = memory;
            }
        }

        /// <summary>
        /// Returns the latest memory to be optimized.
        /// </summary>
        /// <returns>The current memory configuration to be optimized.</returns>
        public RapidProMemoryBlock[] GetOriginalMemory()
        {
            return originalMemory;
        }

        /// <summary>
        /// Returns the optimized memory.
        /// </summary>
        /// <returns>An optimized memory configuration.</returns>
        public RapidProMemoryBlock[] GetOptimizedMemory()
        {
            // The check is repeated inside the lock, so concurrent callers optimize only once.
            // Later calls return the cached result without locking.
            if (!complete && originalMemory != null)
            {
                lock (lockMemory)
                {
                    if (!complete)
                    {
                        // Runs at most once per memory configuration, until SetOriginalMemory
                        // resets the flag.
                        optimizedMemory = OptimizeMemory(originalMemory);
                        complete = true;
                    }
                }
            }

            return optimizedMemory;
        }

        /// <summary>
        /// Returns the optimized memory for the given memory configuration.
        /// </summary>
        /// <param name="memory">Memory to be optimized.</param>
        /// <returns>The optimized memory for thge given configuration.</returns>
        private static RapidProMemoryBlock[] OptimizeMemory(RapidProMemoryBlock[] memory)
        {
            int lastMemoryBlockCount;
            int currentMemoryBlockCount;

            // A single pass can leave merges undone. Blocks at 0 (4 bytes), 8 (4 bytes) and 4 (4
            // bytes) first give [0..8) and [8..12), and a second pass joins them into [0..12).
            // Passes repeat until the block count stops shrinking.
            do
            {
                lastMemoryBlockCount = memory.Length;
                memory = OptimizingStep(memory);
                currentMemoryBlockCount = memory.Length;
            }
            while (lastMemoryBlockCount > currentMemoryBlockCount);

            return memory;
        }

        /// <summary>
        /// Optimizes the given memory configuration.
        /// </summary>
        /// <param name="memory">The memory to be optimized.</param>
        /// <returns>The optimized memory for the given configuration.</returns>
        private static RapidProMemoryBlock[] OptimizingStep(RapidProMemoryBlock[] memory)
        {
            // Create a work memory 
            bool[] isComplete = new bool[memory.Length];

            if (memory == null)
            {
                return null;
            }

            if (memory.Length == 0)
            {
                return memory;
            }

            // The first block is copied into a new content array, so merging into it never writes
            // to the caller's first block.
            RapidProMemoryBlock[] returnMemory = new RapidProMemoryBlock[1] { new RapidProMemoryBlock(new RapidProMemoryBlockLocation(memory[0].Slot, memory[0].Region, memory[0].Start), new byte[memory[0].Content.Length]) };
            Array.Copy(memory[0].Content, returnMemory[0].Content, memory[0].Content.Length);
            // Block 0 already seeds the result, so the loop skips it.
            isComplete[0] = true;

            // Compare the blocks in the block-list to find blocks 'touching' each other. 
            // Blocks that touch no block of the return memory are added to the return memory 
            // as new blocks.
            for (int i = 0; i < memory.Length; i++)
            {
                // If memory block is not yet complete in block-list, iterate blocks in return memory block, 
                // and check location in memory.
                if (!isComplete[i])
                {
                    // Each block merges with the first matching result block only, either after it
                    // or before it. Chains that need more than one merge are finished in later
                    // passes.
                    for (int j = 0; j < returnMemory.Length; j++)
                    {
                        if (CheckSequence(returnMemory[j], memory[i]) == true)
                        {
                            // If block is found at rear position to return memory block, add content to existent return memory block
                            AppendContentRear(ref returnMemory[j], memory[i]);
                            isComplete[i] = true;
                            break;
                        }
                        else if (CheckSequence(memory[i], returnMemory[j]) == true)
                        {
                            // if block is found at ahead position to return memory block, add content ahead to existent return memory block
                            AppendContentAhead(ref returnMemory[j], memory[i]);
                            isComplete[i] = true;
                            break;
                        }
                    }

                    // A block that touches no result block is added as it is and may be merged in
                    // a later pass.
                    if (!isComplete[i] == true)
                    {
                        Array.Resize<RapidProMemoryBlock>(ref returnMemory, returnMemory.Length + 1);
                        returnMemory[returnMemory.Length - 1] = memory[i];
                        isComplete[i] = true;
                    }
                }
            }

            return returnMemory;
        }

        /// <summary>
        /// Checks whether the content of block <i>b</i> exactly follows the content of block <i>a</i> in memory.
        /// </summary>
        /// <param name="a">The first memory block.</param>
        /// <param name="b">The second memory block.</param>
        /// <returns>True if the content of block <i>b</i> exactly follows the content of block <i>a</i> in memory; otherwise, false.</returns>
        private static bool CheckSequence(RapidProMemoryBlock a, RapidProMemoryBlock b)
        {
            // Blocks touch only if they share slot and region and a's end address equals b's
            // start. Overlapping or gapped blocks are never merged.
            if (a.Location.Region == b.Location.Region && 
                a.Location.Slot == b.Location.Slot &&
                (a.Location.Start + a.Content.Length) == b.Location.Start)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Appends the content of the <i>neighborBlock</i> ahead of <i>linkBlock's</i> content.
        /// </summary>
        /// <param name="linkBlock">The block whose content should be appended.</param>
        /// <param name="neighborBlock">The neighbor block whose content will appear ahead.</param>
        private static void AppendContentAhead(ref RapidProMemoryBlock linkBlock, RapidProMemoryBlock neighborBlock)
        {
            byte[] contentB = neighborBlock.Content;
            byte[] contentA = linkBlock.Content;
            // A new array is built, so the content array that linkBlock held before is not
            // modified.
            byte[] linkContent = new byte[contentB.Length + contentA.Length];

            Array.Copy(contentB, linkContent, contentB.Length);
            Array.Copy(contentA, 0, linkContent, contentB.Length, contentA.Length);

            linkBlock.Content = linkContent;
            // The merged block now starts where the neighbour started, keeping its own slot and
            // region.
            linkBlock.Location = new RapidProMemoryBlockLocation(linkBlock.Location.Slot, linkBlock.Location.Region, neighborBlock.Location.Start);
        }

        /// <summary>
        /// Appends the content of the <i>neighborBlock</i> to the rear of <i>linkBlock's</i> content.
        /// </summary>
        /// <param name="linkBlock">The block whose content should be appended.</param>
        /// <param name="neighborBlock">The neighbor block whose content will follow rearwards.</param>
        private static void AppendContentRear(ref RapidProMemoryBlock linkBlock, RapidProMemoryBlock neighborBlock)
        {
            byte[] contentA = linkBlock.Content;
            byte[] contentB = neighborBlock.Content;
            // The start address stays the same, because the neighbour's bytes follow the existing
            // content.
            byte[] linkContent = new byte[contentA.Length + contentB.Length];

            Array.Copy(contentA, linkContent, contentA.Length);
            Array.Copy(contentB, 0, linkContent, contentA.Length, contentB.Length);

            linkBlock.Content = linkContent;
        }
    }
}
