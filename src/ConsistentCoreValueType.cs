/*
 * Enumerates the user-type to hardware-type pairings that ConsistentCoreValue.ValueType maps its
 * generic arguments onto.
 */
namespace torneTec.HostCoreServer.HWSystem.Plugin
{
    public enum ConsistentCoreValueType
    {
        /// <summary>
        /// Returned by ValueType when the generic argument pair matches none of the listed
        /// combinations.
        /// </summary>
        None,
        CoreValueInt32ToByte,
        CoreValueInt32ToByteArray,
        CoreValueInt32ArrayToByteArray,
        CoreValueDoubleToByte,
        CoreValueDoubleToByteArray,
        CoreValueDoubleArrayToByteArray,
        CoreValueStringToByte,
        CoreValueStringToByteArray,
        CoreValueStringArrayToByteArray,
        CoreValueUInt64ToByte,
        CoreValueUInt64ToByteArray,
        CoreValueUInt64ArrayToByteArray,
        CoreValueBoolToByte,
        CoreValueBoolArrayToByteArray
    }
}
