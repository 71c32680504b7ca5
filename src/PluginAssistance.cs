namespace torneTec.HostCoreServer.HWSystem.Plugin
{
    using System.Collections.Generic;
    using torneTec.HostCoreServer;

    /// <summary>
    /// Provides functionality to lay out the memory of a parameter tree.
    /// </summary>
    /// <remarks>
    /// This class is for internal use only. Do not use it.
    /// </remarks>
    public static class PluginAssistance
    {
        /// <summary>
        /// Collects the memory blocks of every memory allocation of a node, in the order of its elements, descending
        /// into its sub nodes. Each allocation gives one block at its location, whose content is its value packed
        /// through its pack modifier (one byte for a byte hardware type).
        /// </summary>
        /// <param name="node">The node whose memory is collected.</param>
        /// <param name="optimize">If set to <c>true</c>, the blocks are returned merged by the <see cref="RapidProMemoryOptimizer"/>.</param>
        /// <param name="access">With <see cref="ParameterAccessibility.Readable"/> only the read-only allocations are taken,
        /// with <see cref="ParameterAccessibility.ReadWritable"/> all of them.</param>
        /// <returns>The memory blocks.</returns>
        public static RapidProMemoryBlock[] CumulateMemory(IConsistentNode node, bool optimize, ParameterAccessibility access)
        {
            List<RapidProMemoryBlock> blocks = new List<RapidProMemoryBlock>();
            foreach (IConsistentElement element in node)
            {
                ICoreMemoryAllocation alloc = element as ICoreMemoryAllocation;
                IConsistentNode subNode = element as IConsistentNode;
                if (subNode != null)
                {
                    blocks.AddRange(PluginAssistance.CumulateMemory(subNode, false, access));
                }
                else if (alloc != null && (access == ParameterAccessibility.ReadWritable || alloc.ReadOnly))
                {
                    byte[] content = null;
                    // The value type tells which pack modifier to call.
                    switch (((ICoreParameterInformation)alloc).ValueType)
                    {
                        case ConsistentCoreValueType.CoreValueInt32ToByte:
                            content = PluginAssistance.Pack<int, byte>(alloc);
                            break;
                        case ConsistentCoreValueType.CoreValueInt32ToByteArray:
                            content = PluginAssistance.Pack<int, byte[]>(alloc);
                            break;
                        case ConsistentCoreValueType.CoreValueInt32ArrayToByteArray:
                            content = PluginAssistance.Pack<int[], byte[]>(alloc);
                            break;
                        case ConsistentCoreValueType.CoreValueDoubleToByte:
                            content = PluginAssistance.Pack<double, byte>(alloc);
                            break;
                        case ConsistentCoreValueType.CoreValueDoubleToByteArray:
                            content = PluginAssistance.Pack<double, byte[]>(alloc);
                            break;
                        case ConsistentCoreValueType.CoreValueDoubleArrayToByteArray:
                            content = PluginAssistance.Pack<double[], byte[]>(alloc);
                            break;
                        case ConsistentCoreValueType.CoreValueStringToByte:
                            content = PluginAssistance.Pack<string, byte>(alloc);
                            break;
                        case ConsistentCoreValueType.CoreValueStringToByteArray:
                            content = PluginAssistance.Pack<string, byte[]>(alloc);
                            break;
                        case ConsistentCoreValueType.CoreValueStringArrayToByteArray:
                            content = PluginAssistance.Pack<string[], byte[]>(alloc);
                            break;
                        case ConsistentCoreValueType.CoreValueUInt64ToByte:
                            content = PluginAssistance.Pack<ulong, byte>(alloc);
                            break;
                        case ConsistentCoreValueType.CoreValueUInt64ToByteArray:
                            content = PluginAssistance.Pack<ulong, byte[]>(alloc);
                            break;
                        case ConsistentCoreValueType.CoreValueUInt64ArrayToByteArray:
                            content = PluginAssistance.Pack<ulong[], byte[]>(alloc);
                            break;
                        case ConsistentCoreValueType.CoreValueBoolToByte:
                            content = PluginAssistance.Pack<bool, byte>(alloc);
                            break;
                        case ConsistentCoreValueType.CoreValueBoolArrayToByteArray:
                            content = PluginAssistance.Pack<bool[], byte[]>(alloc);
                            break;
                    }
                    if (content != null)
                    {
                        blocks.Add(new RapidProMemoryBlock(alloc.Location, content));
                    }
                }
            }

            if (optimize)
            {
                return new RapidProMemoryOptimizer(blocks.ToArray()).GetOptimizedMemory();
            }
            return blocks.ToArray();
        }

        /// <summary>
        /// Packs the value of a memory allocation into the bytes of its hardware type.
        /// </summary>
        /// <typeparam name="UserType">The type of the value.</typeparam>
        /// <typeparam name="HardwareType">The hardware type, a byte or a byte array.</typeparam>
        /// <param name="alloc">The memory allocation.</param>
        /// <returns>The packed bytes.</returns>
        private static byte[] Pack<UserType, HardwareType>(ICoreMemoryAllocation alloc)
        {
            HardwareType output = default(HardwareType);
            ((IConsistentCoreValue<UserType, HardwareType>)alloc).PackModifier((UserType)alloc.Value, ref output, alloc);
            object bytes = output;
            return bytes is byte ? new byte[] { (byte)bytes } : (byte[])bytes;
        }
    }
}
