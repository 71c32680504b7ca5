namespace torneTec.HostCoreServer.HWSystem.Plugin
{
    using System;
    using torneTec.HostCoreServer;
    using torneTec.HostCoreServer.DataModelActions;

    /// <summary>
    /// Provides functionality to update a range.
    /// </summary>
    /// <typeparam name="valueType">The type of the range values.</typeparam>
    /// <remarks>
    /// This class is for internal use only. Do not use it.
    /// </remarks>
    public class RangeUpdater<valueType>
    {
        /// <summary>
        /// Holds either the default UpdateRange or a caller-supplied method, and is called on every
        /// action of the parameter.
        /// </summary>
        private RangeUpdateMethod updateMethod;
        private IRange range;
        private object[] dependencies;

        /// <summary>
        /// Initializes a new instance of this object.
        /// </summary>
        /// <param name="parameter">The data object that should be handled.</param>
        /// <param name="newRange">The new range of the data object.</param>
        public static void Initialize(IConsistentValue parameter, IRange newRange)
        {
            if (parameter == null)
            {
                return;
            }

            // The range is applied once immediately, with no working value. After that, the event
            // subscription made by the constructor keeps the updater alive and reapplies the range
            // on each action.
            new RangeUpdater<valueType>(parameter, newRange).updateMethod(parameter, null, newRange, null);
        }

        /// <summary>
        /// Initializes a new instance of this object.
        /// </summary>
        /// <param name="parameter">The data object that should be handled.</param>
        /// <param name="customUpdateMethod">The update method to be used.</param>
        /// <param name="dependencies">Optional dependent elements.</param>
        /// <param name="newRange">The new range of the data object.</param>
        public static void Initialize(IConsistentValue parameter, RangeUpdateMethod customUpdateMethod, object[] dependencies, IRange newRange)
        {
            if (parameter == null)
            {
                return;
            }

            // The dependencies given here are passed unchanged to the custom method both now and
            // on every later action.
            new RangeUpdater<valueType>(parameter, customUpdateMethod, dependencies, newRange).updateMethod(parameter, null, newRange, dependencies);
        }

        /// <summary>
        /// Forwards initialization.
        /// </summary>
        /// <param name="parameter">The data object that should be handled.</param>
        /// <param name="newRange">The new range of the data object.</param>
        private RangeUpdater(IConsistentValue parameter, IRange newRange)
        {
            if (parameter == null)
            {
                return;
            }

            updateMethod = new RangeUpdateMethod(RangeUpdater<valueType>.UpdateRange);
            this.range = newRange;
            // The instance lives only through this subscription. There is no unsubscribe, so the
            // range is reapplied for as long as the parameter exists.
            parameter.ActionEvent += new EventHandler<ActionEventArgs>(ActionEvent);
        }

        /// <summary>
        /// Forwards initialization.
        /// </summary>
        /// <param name="parameter">The data object that should be handled.</param>
        /// <param name="customUpdateMethod">The update method to be used.</param>
        /// <param name="dependencies">Optional dependent elements.</param>
        /// <param name="newRange">The new range of the data object.</param>
        private RangeUpdater(IConsistentValue parameter, RangeUpdateMethod customUpdateMethod, object[] dependencies, IRange newRange)
        {
            if (parameter != null)
            {
                this.updateMethod = customUpdateMethod;
                this.range = newRange;
                this.dependencies = dependencies;
                parameter.ActionEvent += new EventHandler<ActionEventArgs>(ActionEvent);
            }
        }

        /// <summary>
        /// Updates the range of the data object.
        /// </summary>
        /// <param name="sender">The action sender.</param>
        /// <param name="e">The event arguments.</param>
        [ActionAttribute(ActionTarget.All)]
        private void ActionEvent(object sender, ActionEventArgs e)
        {
            if (sender != null)
            {
                IWorkingValue workingParameter = sender as IWorkingValue;
                // Only senders that are working values trigger an update, and only when a range
                // was supplied.
                if (workingParameter != null && range != null)
                {
                    // The update is applied to the consistent element behind the working value,
                    // not to the object that raised the event.
                    IConsistentValue parameter = (IConsistentValue)workingParameter.ConsistentElement;
                    updateMethod(parameter, workingParameter, range, dependencies);
                }
            }
        }

        /// <summary>
        /// Updates the given range.
        /// </summary>
        /// <param name="parameter">The data object whose range should be updated.</param>
        /// <param name="workingParameter">The working data object that is affeceted by the update.</param>
        /// <param name="newRange">The new range.</param>
        /// <param name="dependencies">Optional dependent elements.</param>
        private static void UpdateRange(IConsistentValue parameter, IWorkingValue workingParameter, IRange newRange, object[] dependencies)
        {
            if (parameter != null && newRange != null)
            {
                // The value mapping below runs only when both ranges are item ranges of valueType.
                // Otherwise only the range is swapped.
                ItemRange<valueType> currentRange = parameter.Range as ItemRange<valueType>;
                ItemRange<valueType> newTypedRange = newRange as ItemRange<valueType>;
                
                if (currentRange != null && newTypedRange != null)
                {
                    // The value keeps its position. Example: old list {A,B,C} with value B (index
                    // 1) and new list {X,Y,Z} gives value Y.
                    int index = currentRange.List.IndexOf((valueType)parameter.Value);
                    // If the current value is not in the old list, or its index lies beyond the
                    // new list, the value is left as it is.
                    if (index >= 0 && index < newTypedRange.List.Count)
                    {
                        ((IConsistentValueInternal)parameter).SetValue(newTypedRange.List[index]);
                        if (workingParameter != null)
                        {
                            ((IWorkingValueInternal)workingParameter).SetValue(newTypedRange.List[index]);
                        }
                    }
                }

                // The new range is set after the value so that the value already matches it.
                parameter.Range = newRange;
            }
        }
    }
}
