using System;

namespace torneTec.HostCoreServer.HWSystem.Plugin
{
    /// <summary>
    /// Internal version of IConsistentValue for administrative use.
    /// </summary>
    public interface ICoreValue
    {
        /// <summary>
        /// Changes the value by force (i. e. ignores the ReadOnly property) and triggers every dependent operation!
        /// </summary>
        /// <typeparam name="ValueType">The type of the new value. Should match with the Type property.</typeparam>
        /// <param name="newValue">The new value.</param>
        void ForceValue<ValueType>(ValueType newValue);

        /// <summary>
        /// Changes the ReadOnly property by force (i. e. also removes the ReadOnly logic, that will be inserted at the next sync!).
        /// </summary>
        /// <param name="flag">The new ReadOnly flag.</param>
        void ForceReadOnlyFlag(bool flag);

        /// <summary>
        /// Changes the name by force (i. e. ignores the ReadOnly property).
        /// </summary>
        /// <param name="name">The new name.</param>
        void ForceName(string name);
    }
}
