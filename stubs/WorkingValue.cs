// Stand-in for the HostCoreServer host: the working values that the host makes while a user edits,
// with only the members that the plug-in library calls.
namespace torneTec.HostCoreServer
{
    using System;
    using System.Reflection;
    using torneTec.HostCoreServer.DataModelActions;

    /// <summary>
    /// A value as the user edits it.
    /// </summary>
    public interface IWorkingValue
    {
        /// <summary>
        /// Gets or sets the value; a set calls the actions of the consistent value.
        /// </summary>
        object Value { get; set; }

        /// <summary>
        /// Gets the working root.
        /// </summary>
        WorkingRoot Root { get; }

        /// <summary>
        /// Gets the consistent element behind the working value.
        /// </summary>
        IConsistentElement ConsistentElement { get; }
    }

    /// <summary>
    /// Administrative access to a working value.
    /// </summary>
    public interface IWorkingValueInternal
    {
        /// <summary>
        /// Sets the value without calling the actions.
        /// </summary>
        /// <param name="value">The new value.</param>
        void SetValue(object value);
    }

    /// <summary>
    /// The root of the working values.
    /// </summary>
    public class WorkingRoot
    {
        /// <summary>
        /// Raised by <see cref="FireCustomAction"/>.
        /// </summary>
        public event EventHandler<CustomActionEventArgs> CustomAction;

        /// <summary>
        /// Fires a custom action.
        /// </summary>
        /// <param name="args">The arguments.</param>
        public void FireCustomAction(CustomActionEventArgs args)
        {
            if (this.CustomAction != null)
            {
                this.CustomAction(this, args);
            }
        }
    }

    /// <summary>
    /// The working value of a consistent value.
    /// </summary>
    public class WorkingValue : IWorkingValue, IWorkingValueInternal
    {
        private ConsistentValue consistentValue;
        private object value;

        /// <summary>
        /// Creates the working value of a consistent value under a working root.
        /// </summary>
        /// <param name="consistentValue">The consistent value.</param>
        /// <param name="root">The working root.</param>
        public WorkingValue(ConsistentValue consistentValue, WorkingRoot root)
        {
            this.consistentValue = consistentValue;
            this.value = consistentValue.Value;
            this.Root = root;
        }

        /// <summary>
        /// Gets the working root.
        /// </summary>
        public WorkingRoot Root { get; private set; }

        /// <summary>
        /// Gets the consistent value.
        /// </summary>
        public IConsistentElement ConsistentElement
        {
            get { return this.consistentValue; }
        }

        /// <summary>
        /// Gets or sets the value; a set stores it and then calls the value change handlers.
        /// </summary>
        public object Value
        {
            get
            {
                return this.value;
            }
            set
            {
                this.value = value;
                this.Fire(new ActionEventArgs(), ActionTarget.HcsServer);
            }
        }

        /// <summary>
        /// Gets whether the value is read-only, as the read-only handlers answer.
        /// </summary>
        public bool ReadOnly
        {
            get
            {
                ReadOnlyReadActionEventArgs args = new ReadOnlyReadActionEventArgs();
                args.ReadOnly = this.consistentValue.ReadOnly;
                this.Fire(args, ActionTarget.ReadOnly);
                return args.ReadOnly;
            }
        }

        /// <summary>
        /// Sets the value without calling the handlers.
        /// </summary>
        /// <param name="value">The new value.</param>
        void IWorkingValueInternal.SetValue(object value)
        {
            this.value = value;
        }

        private void Fire(ActionEventArgs args, ActionTarget target)
        {
            foreach (EventHandler<ActionEventArgs> handler in new System.Collections.Generic.List<EventHandler<ActionEventArgs>>(this.consistentValue.Actions.Values))
            {
                ActionAttribute attribute = handler.Method.GetCustomAttribute<ActionAttribute>();
                ActionTarget handled = attribute != null ? attribute.Target : ActionTarget.HcsServer;
                if (handled == target || handled == ActionTarget.All)
                {
                    handler(this, args);
                }
            }
        }
    }
}
