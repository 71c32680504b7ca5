namespace torneTec.HostCoreServer.HWSystem.Plugin
{
    using System;
    using torneTec.HostCoreServer;
    using torneTec.HostCoreServer.DataModelActions;

    /// <summary>
    /// Provides functionality to assign an <see cref="System.Windows.Forms.Button.Click" /> event handler to the specified <see cref="IConsistentNode">data node</see>.
    /// </summary>
    public class ActionButton
    {
        /// <summary>
        /// Only set by the constructor for the event-type overload, and passed unchanged on every
        /// click.
        /// </summary>
        private HWSystemEnableDataModelEvents eventArguments;

        /// <summary>
        /// Inserts an <see cref="System.Windows.Forms.Button.Click" /> event handler for the specified <paramref name="node" />.
        /// </summary>
        /// <param name="node">The <see cref="IConsistentNode">data node</see> to which the <paramref name="OnButtonAction" /> should be assigned to.</param>
        /// <param name="buttonName">The button to be clicked.</param>
        /// <param name="OnButtonAction">The <see cref="System.Windows.Forms.Button.Click" /> event handler, which is invoked when the button is clicked.</param>
        /// <returns>The specified <paramref name="node" />.</returns>
        public static IConsistentNode Insert(IConsistentNode node, string buttonName, EventHandler<ActionEventArgs> OnButtonAction)
        {
            if (node != null)
            {
                // The instance stays alive only through the handler subscribed on the button's value.
                new ActionButton(node, buttonName, OnButtonAction);
                return node;
            }

            return null;
        }

        /// <summary>
        /// Inserts an <see cref="System.Windows.Forms.Button.Click" /> event handler for the specified <paramref name="node" />.
        /// </summary>
        /// <param name="node">The <see cref="IConsistentNode">data node</see> to which the <paramref name="HWSystemDataModelEventType" /> event handler should be assigned to.</param>
        /// <param name="buttonName">The button to be clicked.</param>
        /// <param name="HWSystemDataModelEventType">The event handler to be assigned via <see cref="HWSystemEnableDataModelEvents"/>.</param>
        /// <param name="requiredProcessorState">The <see cref="ProcessorState">processor state</see> at which the event can be fired. Use <see cref='ProcessorState.Unknown'/>, if it is not definitely known at what time this event may be fired.</param>
        /// <returns>The specified <paramref name="node" />.</returns>
        public static IConsistentNode Insert(IConsistentNode node, string buttonName, string HWSystemDataModelEventType, ProcessorState requiredProcessorState)
        {
            if (node != null)
            {
                new ActionButton(node, buttonName, HWSystemDataModelEventType, requiredProcessorState);
                return node;
            }

            return null;
        }

        /// <summary>
        /// Forwards the initialization to the general constructor.
        /// </summary>
        /// <param name="node">The <see cref="IConsistentNode">data node</see> to which the <paramref name="OnButtonAction" /> should be assigned to.</param>
        /// <param name="buttonName">The button to be clicked.</param>
        /// <param name="OnButtonAction">The <see cref="System.Windows.Forms.Button.Click" /> event handler, which is invoked when the button is clicked.</param>
        private ActionButton(IConsistentNode node, string buttonName, EventHandler<ActionEventArgs> OnButtonAction)
        {
            // The handler is attached to the value named after the button: the node's own value if
            // it already holds one, else a new value, which is then added.
            IConsistentValue value = new ConsistentValue(buttonName, "", true, false, false, null);
            IConsistentValue existing;
            if (node.TryGetValue(buttonName, out existing))
            {
                value = existing;
            }
            value.ActionEvent += new EventHandler<ActionEventArgs>(OnButtonAction);
            if (!node.Contains(value))
            {
                node.Add(value);
            }
        }

        /// <summary>
        /// Forwards the initialization to the general constructor.
        /// </summary>
        /// <param name="node">The <see cref="IConsistentNode">data node</see> to which the <paramref name="HWSystemDataModelEventType" /> event handler should be assigned to.</param>
        /// <param name="buttonName">The button to be clicked.</param>
        /// <param name="HWSystemDataModelEventType">The event handler to be assigned via <see cref="HWSystemEnableDataModelEvents"/>.</param>
        /// <param name="requiredProcessorState">The <see cref="ProcessorState">processor state</see> at which the event can be fired. Use <see cref='ProcessorState.Unknown'/>, if it is not definitely known at what time this event may be fired.</param>
        private ActionButton(IConsistentNode node, string buttonName, string HWSystemDataModelEventType, ProcessorState requiredProcessorState)
        {
            // The arguments are built once and reused for every button press.
            eventArguments = new HWSystemEnableDataModelEvents(HWSystemDataModelEventType, requiredProcessorState);
            // As above, the node's own value named after the button takes the handler.
            IConsistentValue value = new ConsistentValue(buttonName, "", true, false, false, null);
            IConsistentValue existing;
            if (node.TryGetValue(buttonName, out existing))
            {
                value = existing;
            }
            value.ActionEvent += new EventHandler<ActionEventArgs>(HandleButtonAction);
            if (!node.Contains(value))
            {
                node.Add(value);
            }
        }

        /// <summary>
        /// Invokes the specified <see cref="CustomActionEventArgs"/>.
        /// </summary>
        /// <param name="sender">The <see cref="System.Windows.Forms.Button"/> sending this event.</param>
        /// <param name="e">No event arguments are used for this event.</param>
        [ActionAttribute(ActionTarget.HcsServer)]
        private void HandleButtonAction(object sender, ActionEventArgs e)
        {
            IWorkingValue value = sender as IWorkingValue;
            // The action fires only while the value is true, so an action that leaves it false
            // does nothing.
            if (value != null && (bool)value.Value)
            {
                value.Root.FireCustomAction(eventArguments);
                // The value is reset to false after firing, so the next press can fire again.
                value.Value = false;
            }
        }
    }
}
