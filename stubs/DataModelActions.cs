// Stand-in for the HostCoreServer host: the action types of its data model, with only the members
// that the plug-in library calls.
namespace torneTec.HostCoreServer.DataModelActions
{
    using System;

    /// <summary>
    /// The arguments of an action of a value.
    /// </summary>
    public class ActionEventArgs : EventArgs
    {
    }

    /// <summary>
    /// Asks the handlers whether a value is read-only.
    /// </summary>
    public class ReadOnlyReadActionEventArgs : ActionEventArgs
    {
        /// <summary>
        /// Gets or sets the answer, which starts as the value's own ReadOnly flag.
        /// </summary>
        public bool ReadOnly { get; set; }
    }

    /// <summary>
    /// The arguments of a custom action fired at the working root.
    /// </summary>
    public class CustomActionEventArgs : ActionEventArgs
    {
    }

    /// <summary>
    /// The state of the processor of a hardware system.
    /// </summary>
    public enum ProcessorState
    {
        /// <summary>
        /// The state is not known.
        /// </summary>
        Unknown,
    }

    /// <summary>
    /// A custom action that enables the data model events of a hardware system.
    /// </summary>
    public class HWSystemEnableDataModelEvents : CustomActionEventArgs
    {
        /// <summary>
        /// Creates a new instance.
        /// </summary>
        /// <param name="eventType">The type of the event.</param>
        /// <param name="requiredState">The processor state at which the event can be fired.</param>
        public HWSystemEnableDataModelEvents(string eventType, ProcessorState requiredState)
        {
            this.EventType = eventType;
            this.RequiredState = requiredState;
        }

        /// <summary>
        /// Gets the type of the event.
        /// </summary>
        public string EventType { get; private set; }

        /// <summary>
        /// Gets the processor state at which the event can be fired.
        /// </summary>
        public ProcessorState RequiredState { get; private set; }
    }

    /// <summary>
    /// The kinds of action that a handler takes.
    /// </summary>
    public enum ActionTarget
    {
        /// <summary>
        /// Value changes.
        /// </summary>
        HcsServer,

        /// <summary>
        /// Read-only questions.
        /// </summary>
        ReadOnly,

        /// <summary>
        /// Both.
        /// </summary>
        All,
    }

    /// <summary>
    /// Says which actions a handler method takes; a handler without it takes value changes.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ActionAttribute : Attribute
    {
        /// <summary>
        /// Creates a new instance.
        /// </summary>
        /// <param name="target">The kinds of action.</param>
        public ActionAttribute(ActionTarget target)
        {
            this.Target = target;
        }

        /// <summary>
        /// Gets the kinds of action.
        /// </summary>
        public ActionTarget Target { get; private set; }
    }

    /// <summary>
    /// Marks the constructors that the data model factory uses.
    /// </summary>
    [AttributeUsage(AttributeTargets.Constructor)]
    public sealed class DataModelFactoryConstructorAttribute : Attribute
    {
    }
}
