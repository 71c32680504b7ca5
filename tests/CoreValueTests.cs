/*
 * Checks ConsistentCoreValue, ActionButton and RangeUpdater on small values that each test builds
 * for itself. Most tests wrap a value in a WorkingValue over a fresh WorkingRoot and set its Value
 * as a client would, then observe events, handlers and flags. The cases cover how Duplicate and
 * ShallowCopy treat location, checks and action handlers; how the Force methods and the read-only
 * flag interact; and what happens when a button is pressed or a range is replaced.
 */
namespace torneTec.HostCoreServer.HWSystem.Plugin.Tests
{
    using System.Collections.Generic;
    using System.Linq;
    using torneTec.HostCoreServer;
    using torneTec.HostCoreServer.DataModelActions;
    using Xunit;

    /// <summary>
    /// J3, J12 and J13: core values, action buttons and range updates.
    /// </summary>
    public class CoreValueTests
    {
        /// <summary>
        /// Records the owner passed to Clone, so a test can see which element a copied check was
        /// attached to.
        /// </summary>
        private class OwnerCheck : CheckBase
        {
            public IConsistentElement Owner;

            public override ICheck Clone(IConsistentElement owner)
            {
                return new OwnerCheck { Owner = owner };
            }
        }

        /// <summary>
        /// Builds a core value with a double on the user side and a byte array on the hardware
        /// side, defaulting to 5.0. Its location has Start 16, and 4 is passed after the location.
        /// </summary>
        private static ConsistentCoreValue<double, byte[]> Voltage(bool readOnly)
        {
            return new ConsistentCoreValue<double, byte[]>("Voltage", "V", true, readOnly, 5.0, null,
                new RapidProMemoryBlockLocation(1, 2, 16), 4, CommonModifier.PackOutputVoltage, CommonModifier.TidyOutputVoltage);
        }

        [Fact]
        public void DuplicatePlacesTheCopyAndClonesChecksAndActions()
        {
            ConsistentCoreValue<double, byte[]> original = Voltage(true);
            original.AddCheck(new OwnerCheck());
            int calls = 0;
            original.ActionEvent += (sender, e) => calls++;

            // The copy's start moves from 16 to 28, which is 16 plus 3 times the 4 given after the
            // location. Its check is cloned with the copy as the owner.
            ConsistentCoreValue<double, byte[]> copy = (ConsistentCoreValue<double, byte[]>)original.Duplicate(3);
            Assert.Equal(new RapidProMemoryBlockLocation(1, 2, 28), copy.Location);
            Assert.Same(copy, ((OwnerCheck)copy.Checks.Single()).Owner);

            // The value was built read-only, so the flag must be cleared before the working value
            // can write. The write then raises the handler that was attached to the original.
            copy.ForceReadOnlyFlag(false);
            WorkingValue working = new WorkingValue(copy, new WorkingRoot());
            Assert.False(working.ReadOnly);
            working.Value = 6.0;
            Assert.Equal(1, calls);

            // A shallow copy keeps start 16, and writing through it leaves the call count at 1, so
            // it carries no action handler.
            ICoreMemoryAllocation shallow = original.ShallowCopy();
            Assert.Equal(16u, shallow.Location.Start);
            new WorkingValue((ConsistentValue)shallow, new WorkingRoot()).Value = 6.0;
            Assert.Equal(1, calls);
        }

        [Fact]
        public void ForcingIgnoresTheReadOnlyFlag()
        {
            ConsistentCoreValue<double, byte[]> value = Voltage(true);
            WorkingValue working = new WorkingValue(value, new WorkingRoot());
            Assert.True(working.ReadOnly);
            // A direct write to a read-only value throws InvalidOperationException.
            Assert.Throws<System.InvalidOperationException>(() => value.Value = 1.0);

            // The Force methods bypass the read-only flag.
            value.ForceValue(1.5);
            value.ForceName("Renamed");
            Assert.Equal(1.5, value.Value);
            Assert.Equal("Renamed", value.Name);

            // The working value's ReadOnly follows the flag live; it is not fixed when the working
            // value is created.
            value.ForceReadOnlyFlag(false);
            Assert.False(working.ReadOnly);
            value.ForceReadOnlyFlag(true);
            Assert.True(working.ReadOnly);
        }

        [Fact]
        public void ValueTypeNamesTheListedPairs()
        {
            Assert.Equal(ConsistentCoreValueType.CoreValueDoubleToByteArray, Voltage(false).ValueType);
            // Only listed type pairs have a name. A float and byte pair reports None.
            Assert.Equal(ConsistentCoreValueType.None, new ConsistentCoreValue<float, byte>("F", "", true, false, 1f, null,
                new RapidProMemoryBlockLocation(), 1, null, null).ValueType);
        }

        [Fact]
        public void ActionButtonCallsItsHandler()
        {
            ConsistentNode node = new ConsistentNode("Buttons");
            object sender = null;
            // The node has no value named Apply yet, so Insert creates one.
            ActionButton.Insert(node, "Apply", (s, e) => sender = s);
            IConsistentValue button;
            Assert.True(node.TryGetValue("Apply", out button));

            WorkingValue working = new WorkingValue((ConsistentValue)button, new WorkingRoot());
            // Setting the button to true calls the handler, with the working value as the sender.
            working.Value = true;
            Assert.Same(working, sender);

            // A button value that the node already holds takes the handler.
            ConsistentValue held = new ConsistentValue("Held", "", false);
            node.Add(held);
            ActionButton.Insert(node, "Held", (s, e) => sender = s);
            working = new WorkingValue(held, new WorkingRoot());
            working.Value = true;
            Assert.Same(working, sender);
        }

        [Fact]
        public void ActionButtonFiresItsCustomActionWhenTrue()
        {
            ConsistentNode node = new ConsistentNode("Buttons");
            // This overload raises the root's CustomAction instead of calling a handler.
            ActionButton.Insert(node, "Start", "StartEvent", ProcessorState.Unknown);
            IConsistentValue button;
            node.TryGetValue("Start", out button);
            WorkingRoot root = new WorkingRoot();
            List<HWSystemEnableDataModelEvents> fired = new List<HWSystemEnableDataModelEvents>();
            root.CustomAction += (s, e) => fired.Add((HWSystemEnableDataModelEvents)e);
            WorkingValue working = new WorkingValue((ConsistentValue)button, root);

            // Writing false raises nothing. Writing true raises exactly one event with the given
            // type and required state, after which the button reads false again.
            working.Value = false;
            Assert.Empty(fired);
            working.Value = true;
            Assert.Equal("StartEvent", fired.Single().EventType);
            Assert.Equal(ProcessorState.Unknown, fired.Single().RequiredState);
            Assert.Equal(false, working.Value);

            // A button value that the node already holds fires the custom action too.
            ConsistentValue held = new ConsistentValue("Held", "", false);
            node.Add(held);
            ActionButton.Insert(node, "Held", "HeldEvent", ProcessorState.Unknown);
            new WorkingValue(held, root).Value = true;
            Assert.Equal("HeldEvent", fired.Last().EventType);
        }

        [Fact]
        public void RangeUpdaterKeepsTheValueAtItsIndex()
        {
            ConsistentValue value = new ConsistentValue("Mode", "", true, false, "B", new ItemRange<string>("A", "B", "C"));
            ItemRange<string> range = new ItemRange<string>("X", "Y", "Z");
            // The new range keeps the old index: "B" is at index 1, so the value becomes "Y". The
            // range itself is replaced by the same instance.
            RangeUpdater<string>.Initialize(value, range);
            Assert.Equal("Y", value.Value);
            Assert.Same(range, value.Range);
        }

        [Fact]
        public void CustomRangeUpdateIsCalledOnEachChange()
        {
            ConsistentValue value = new ConsistentValue("Gain", "", 1);
            object[] dependencies = new object[] { "dependency" };
            List<IWorkingValue> calls = new List<IWorkingValue>();
            // The updater runs once during Initialize with a null working value, then once per
            // change with the working value. It receives the same dependency array instance each
            // time.
            RangeUpdater<int>.Initialize(value, (p, w, r, d) => { Assert.Same(dependencies, d); calls.Add(w); }, dependencies, new ItemRange<int>(1, 2));

            WorkingValue working = new WorkingValue(value, new WorkingRoot());
            working.Value = 2;
            Assert.Equal(new IWorkingValue[] { null, working }, calls);
        }
    }
}
