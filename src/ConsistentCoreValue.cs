using System;
using torneTec.HostCoreServer.DataModelActions;

namespace torneTec.HostCoreServer.HWSystem.Plugin
{
    /// <summary>
    /// Consistent value (ConsistentValue) specialized for RapidPro Prototyping Boards. This consistent value contains an
    /// additional memory usage information besides the formally defined type, unit, value and range. The physical representation
    /// is defined by generic input and output types.
    /// </summary>
    public class ConsistentCoreValue<UserType, HardwareType> : ConsistentValue, IConsistentCoreValue<UserType, HardwareType>, ICoreValue
    {
        /// <summary>
        /// Contains the location and size information.
        /// </summary>
        private RapidProMemoryBlockLocation location;

        /// <summary>
        /// Stores the size of a single instance of the parameter in bytes.
        /// </summary>
        private uint cellBatch;

        /// <summary>
        /// Physical representation transformer for user value to FPGA value.
        /// </summary>
        private ModifyMethod<UserType, HardwareType> packModifier;

        /// <summary>
        /// Physical representation transformer for FPGA value to user value.
        /// </summary>
        private ModifyMethod<HardwareType, UserType> tidyModifier;

        /// <summary>
        /// A copy of the read-only action used when the parameter needs to preset read-only.
        /// </summary>
        private EventHandler<ActionEventArgs> forceReadOnlyAction;

        /// <summary>
        /// Initializes a new instance of a RapidPro prototyping board specialized consistent value.
        /// </summary>
        /// <param name="name">Gets the name of the ConsistentValue.</param>
        /// <param name="unit">Gets the unit of the ConsistentValue.</param>
        /// <param name="enabled">If set to <c>true</c>, the user can change the Value.</param>
        /// <param name="readOnly">If set to <c>true</c>, the special ReadOnly-Actions will be performed.</param>
        /// <param name="value">Gets and sets the Value of the module.</param>
        /// <param name="range">Specifies the range of the ConsistentValue.</param>
        /// <param name="location">Sets the Offset and the Size of the allocated memory.</param>
        /// <param name="packModifier">Computes the RapidPro Prototyping Board compatible physical representation of the input value.</param>
        /// <param name="tidyModifier">Computes the user compatible physical representation of the input value.</param>
        [DataModelFactoryConstructorAttribute]
        public ConsistentCoreValue(string name, string unit, bool enabled, bool readOnly, object value, IRange range, RapidProMemoryBlockLocation location,
            uint cellBatch, ModifyMethod<UserType, HardwareType> packModifier, ModifyMethod<HardwareType, UserType> tidyModifier)
            : base(name, unit, enabled, readOnly, value, range)
        {
            // The delegates are stored as given and are shared by every Duplicate and ShallowCopy
            // made from this value.
            this.location = location;
            this.cellBatch = cellBatch;
            this.packModifier = packModifier;
            this.tidyModifier = tidyModifier;
            //add Read only
            this.forceReadOnlyAction = OnReadOnlyChanged;
            // Read-only values get the forcing action at once. ForceReadOnlyFlag later adds or
            // removes this same delegate instance.
            if (readOnly)
            {
                ActionEvent += this.forceReadOnlyAction;
            }
        }

        /// <summary>
        /// Decorates the ReadOnly action with an on-off possibility.
        /// </summary>
        /// <param name="sender">The object that called the action, should be the consistent value.</param>
        /// <param name="e">A subclass of <see cref="ActionEventArgs"/>.</param>
        [ActionAttribute(ActionTarget.ReadOnly)]
        private void OnReadOnlyChanged(object sender, ActionEventArgs e)
        {
            // The cast assumes only read-only actions reach this handler. Any other
            // ActionEventArgs would throw here.
            ReadOnlyReadActionEventArgs myargs = (ReadOnlyReadActionEventArgs)e;
            myargs.ReadOnly = true;
        }

        /// <summary>
        /// Gets or sets the location and size information.
        /// </summary>
        public RapidProMemoryBlockLocation Location
        {
            get { return this.location; }
            set { this.location = value; }
        }

        /// <summary>
        /// Gets or sets the size of a single instance of the parameter in bytes.
        /// </summary>
        public uint CellBatch
        {
            get { return this.cellBatch; }
            set { this.cellBatch = value; }
        }

        /// <summary>
        /// Makes a copy of the current ConsistentCoreValue without sharing the dependencies.
        /// </summary>
        /// <returns>The new copy.</returns>
        public ICoreMemoryAllocation Duplicate()
        {
            // A placement of 0 keeps the same start address.
            return this.Duplicate(0);
        }

        /// <summary>
        /// Makes a copy of the current ConsistentCoreValue with a relative placement in multi-channel hardware.
        /// </summary>
        /// <param name="relativePlacement">The relative addressing in the channel batch.</param>
        /// <returns>The new copy.</returns>
        public ICoreMemoryAllocation Duplicate(int relativePlacement)
        {
            // The start moves by relativePlacement cells. For example, start 16 with cellBatch 4
            // and placement 3 gives 28. A negative result wraps in the uint cast.
            RapidProMemoryBlockLocation locationCpy = new RapidProMemoryBlockLocation(
                this.location.Slot, this.location.Region,
                (uint)(this.location.Start + relativePlacement * this.cellBatch));
            // The constructor re-adds a fresh read-only action when ReadOnly is true, which is why
            // the loop below leaves out this instance's own one.
            ICoreMemoryAllocation copy = new ConsistentCoreValue<UserType, HardwareType>(this.Name, this.Unit,
                this.Enabled, this.ReadOnly, this.Value, this.Range, locationCpy, this.cellBatch, this.packModifier, this.tidyModifier);
            // Each check is cloned against the copy so that the copies do not share dependency
            // state. Every check must derive from CheckBase, or the cast throws.
            foreach (ICheck dependency in this.Checks)
            {
                copy.AddCheck(((CheckBase)dependency).Clone(copy));
            }
            foreach (EventHandler<ActionEventArgs> action in this.Actions.Values)
            {
                // Skipping our own read-only delegate avoids leaving a handler on the copy that is
                // bound to this instance.
                if (action != this.forceReadOnlyAction)
                {
                    copy.ActionEvent += action;
                }
            }
            ConsistentCoreValue<UserType, HardwareType> copyCC = copy as ConsistentCoreValue<UserType, HardwareType>;
            // The constructor already set this field on the copy, so the assignment repeats the
            // same binding.
            if (copyCC.ReadOnly)
            {
                copyCC.forceReadOnlyAction = copyCC.OnReadOnlyChanged;
            }
            return copy;
        }

        /// <summary>
        /// Makes a shallow copy (memory location info only) of the ConsistentCoreValue WITHOUT sharing the dependencies and
        /// IMPORTANTLY NOT copying any Actions (e.g. used for temporary in CustomCommands).
        /// </summary>
        /// <returns>The new shallow copy.</returns>
        public ICoreMemoryAllocation ShallowCopy()
        {
            // Keeps the same start address. Unlike Duplicate, no actions are copied apart from the
            // read-only one that the constructor adds.
            RapidProMemoryBlockLocation locationCpy = new RapidProMemoryBlockLocation(
                this.location.Slot, this.location.Region, this.location.Start);
            ICoreMemoryAllocation copy = new ConsistentCoreValue<UserType, HardwareType>(this.Name, this.Unit,
                this.Enabled, this.ReadOnly, this.Value, this.Range, locationCpy, this.cellBatch, this.packModifier, this.tidyModifier);
            foreach (ICheck dependency in this.Checks)
            {
                copy.AddCheck(((CheckBase)dependency).Clone(copy));
            }
            return copy;
        }

        /// <summary>
        /// Returns a shortcut to describe the value types of the physical representation methods in an easier to compute way.
        /// </summary>
        public ConsistentCoreValueType ValueType
        {
            get
            {
                // The checks compare exact types, so a pair not listed here, such as a float or a
                // derived type, yields None.
                if (typeof(UserType) == typeof(Int32) && typeof(HardwareType) == typeof(byte))
                    return ConsistentCoreValueType.CoreValueInt32ToByte;
                
                if (typeof(UserType) == typeof(Int32) && typeof(HardwareType) == typeof(byte[]))
                    return ConsistentCoreValueType.CoreValueInt32ToByteArray;
                
                if (typeof(UserType) == typeof(Int32[]) && typeof(HardwareType) == typeof(byte[]))
                    return ConsistentCoreValueType.CoreValueInt32ArrayToByteArray;
                
                if (typeof(UserType) == typeof(Double) && typeof(HardwareType) == typeof(byte))
                    return ConsistentCoreValueType.CoreValueDoubleToByte;
                
                if (typeof(UserType) == typeof(Double) && typeof(HardwareType) == typeof(byte[]))
                    return ConsistentCoreValueType.CoreValueDoubleToByteArray;
                
                if (typeof(UserType) == typeof(Double[]) && typeof(HardwareType) == typeof(byte[]))
                    return ConsistentCoreValueType.CoreValueDoubleArrayToByteArray;
                
                if (typeof(UserType) == typeof(String) && typeof(HardwareType) == typeof(byte))
                    return ConsistentCoreValueType.CoreValueStringToByte;
                
                if (typeof(UserType) == typeof(String) && typeof(HardwareType) == typeof(byte[]))
                    return ConsistentCoreValueType.CoreValueStringToByteArray;
                
                if (typeof(UserType) == typeof(String[]) && typeof(HardwareType) == typeof(byte[]))
                    return ConsistentCoreValueType.CoreValueStringArrayToByteArray;
                
                if (typeof(UserType) == typeof(UInt64) && typeof(HardwareType) == typeof(byte))
                    return ConsistentCoreValueType.CoreValueUInt64ToByte;
                
                if (typeof(UserType) == typeof(UInt64) && typeof(HardwareType) == typeof(byte[]))
                    return ConsistentCoreValueType.CoreValueUInt64ToByteArray;
                
                if (typeof(UserType) == typeof(UInt64[]) && typeof(HardwareType) == typeof(byte[]))
                    return ConsistentCoreValueType.CoreValueUInt64ArrayToByteArray;
                
                if (typeof(UserType) == typeof(Boolean) && typeof(HardwareType) == typeof(byte))
                    return ConsistentCoreValueType.CoreValueBoolToByte;

                if (typeof(UserType) == typeof(Boolean[]) && typeof(HardwareType) == typeof(byte[]))
                    return ConsistentCoreValueType.CoreValueBoolArrayToByteArray;

                return ConsistentCoreValueType.None;
            }
        }

        /// <summary>
        /// Changes the name by force (i. e. ignores the ReadOnly property).
        /// </summary>
        /// <param name="name">The new name.</param>
        public void ForceName(string name)
        {
            this.SetName(name);
        }

        /// <summary>
        /// Changes the value by force (i. e. ignores the ReadOnly property) and triggers every dependent operation!
        /// </summary>
        /// <typeparam name="ValueType">The type of the new value. Should match with the Type property.</typeparam>
        /// <param name="newValue">The new value.</param>
        public void ForceValue<ValueType>(ValueType newValue)
        {
            ((IConsistentValueInternal)this).SetValue(newValue);                    
        }

        /// <summary>
        /// Changes the ReadOnly property by force (i. e. also removes the ReadOnly logic, that will be inserted at the next sync!).
        /// </summary>
        /// <param name="flag">The new ReadOnly flag.</param>
        public void ForceReadOnlyFlag(bool flag)
        {
            // Setting the flag to its current state does nothing, which stops the read-only
            // handler from being added twice.
            if (flag != ReadOnly)
            {
                if (flag)
                {
                    // The flag is set before the handler is added and cleared after it is removed,
                    // so the handler is only subscribed while ReadOnly is true.
                    this.ReadOnly = flag;
                    this.ActionEvent += this.forceReadOnlyAction;
                }
                else
                {
                    this.ActionEvent -= this.forceReadOnlyAction;
                    this.ReadOnly = flag;
                }
            }
        }

        /// <summary>
        /// Gets the Pack (User value to FPGA value) delegate.
        /// </summary>
        public ModifyMethod<UserType,HardwareType> PackModifier
        {
            get { return this.packModifier; }
        }

        /// <summary>
        /// Gets the Tidy (FPGA value to User value) delegate.
        /// </summary>
        public ModifyMethod<HardwareType, UserType> TidyModifier
        {
            get { return this.tidyModifier; }
        }
    }
}
