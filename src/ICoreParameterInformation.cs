using System;

namespace torneTec.HostCoreServer.HWSystem.Plugin
{
    /// <summary>
    /// Plot structure information about a core value for the parameter browser.
    /// </summary>
    public interface ICoreParameterInformation
    {
        /// <summary>
        /// Returns a shortcut to describe the value types of the physical representation methods in an easier to compute way.
        /// </summary>
        ConsistentCoreValueType ValueType
        {
            // Returns None for type pairs that have no entry.
            get;
        }
    }
}
