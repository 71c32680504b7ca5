// Stand-in for the HostCoreServer host: a small working data model (elements, values, nodes,
// ranges and checks) with only the members that the plug-in library calls.
namespace torneTec.HostCoreServer
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using torneTec.HostCoreServer.DataModelActions;

    /// <summary>
    /// An element of the data model: a value or a node.
    /// </summary>
    public interface IConsistentElement
    {
        /// <summary>
        /// Gets the name, unique in the parent node.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the node that holds the element, or null.
        /// </summary>
        IConsistentElement Parent { get; }

        /// <summary>
        /// Gets the checks of the element.
        /// </summary>
        IEnumerable<ICheck> Checks { get; }

        /// <summary>
        /// Adds a check to the element.
        /// </summary>
        /// <param name="check">The check.</param>
        void AddCheck(ICheck check);
    }

    /// <summary>
    /// A value of the data model.
    /// </summary>
    public interface IConsistentValue : IConsistentElement
    {
        /// <summary>
        /// Gets the unit.
        /// </summary>
        string Unit { get; }

        /// <summary>
        /// Gets whether the user can change the value.
        /// </summary>
        bool Enabled { get; }

        /// <summary>
        /// Gets whether the value is read-only.
        /// </summary>
        bool ReadOnly { get; }

        /// <summary>
        /// Gets or sets the value; a set is refused on a read-only value.
        /// </summary>
        object Value { get; set; }

        /// <summary>
        /// Gets or sets the range.
        /// </summary>
        IRange Range { get; set; }

        /// <summary>
        /// The actions of the value, called by its working values.
        /// </summary>
        event EventHandler<ActionEventArgs> ActionEvent;
    }

    /// <summary>
    /// Administrative access to a value.
    /// </summary>
    public interface IConsistentValueInternal
    {
        /// <summary>
        /// Sets the value whatever ReadOnly says.
        /// </summary>
        /// <param name="value">The new value.</param>
        void SetValue(object value);
    }

    /// <summary>
    /// A node of the data model, holding its children in insertion order.
    /// </summary>
    public interface IConsistentNode : IConsistentElement, ICollection<IConsistentElement>
    {
        /// <summary>
        /// Returns whether the node holds a child of that name.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns>True if there is such a child.</returns>
        bool Contains(string name);

        /// <summary>
        /// Removes the child of that name.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns>True if a child was removed.</returns>
        bool Remove(string name);

        /// <summary>
        /// Finds a node by a path of names separated by backslashes.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <param name="node">The node found, or null.</param>
        /// <returns>True if found.</returns>
        bool TryGetNode(string path, out IConsistentNode node);

        /// <summary>
        /// Finds an element by a path of names separated by backslashes.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <param name="element">The element found, or null.</param>
        /// <returns>True if found.</returns>
        bool TryGetElement(string path, out IConsistentElement element);

        /// <summary>
        /// Finds a value by a path of names separated by backslashes.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <param name="value">The value found, or null.</param>
        /// <returns>True if found.</returns>
        bool TryGetValue(string path, out IConsistentValue value);
    }

    /// <summary>
    /// A node that carries the version of its data and the migration that brings it there.
    /// </summary>
    public interface IConsistentVersionNode : IConsistentNode
    {
        /// <summary>
        /// Gets or sets the version.
        /// </summary>
        int Version { get; set; }

        /// <summary>
        /// Gets or sets the migrate id.
        /// </summary>
        string MigrateId { get; set; }
    }

    /// <summary>
    /// The range of a value.
    /// </summary>
    public interface IRange
    {
    }

    /// <summary>
    /// A range of listed items.
    /// </summary>
    /// <typeparam name="T">The type of the items.</typeparam>
    public class ItemRange<T> : IRange
    {
        private List<T> list;

        /// <summary>
        /// Creates a range of the given items.
        /// </summary>
        /// <param name="items">The items.</param>
        public ItemRange(params T[] items)
        {
            this.list = new List<T>(items);
        }

        /// <summary>
        /// Gets the items.
        /// </summary>
        public IList<T> List
        {
            get { return this.list; }
        }
    }

    /// <summary>
    /// A check of an element.
    /// </summary>
    public interface ICheck
    {
    }

    /// <summary>
    /// The base of the host's checks.
    /// </summary>
    public abstract class CheckBase : ICheck
    {
        /// <summary>
        /// Makes a copy of the check for another element.
        /// </summary>
        /// <param name="owner">The element that the copy checks.</param>
        /// <returns>The copy.</returns>
        public abstract ICheck Clone(IConsistentElement owner);
    }

    /// <summary>
    /// The common part of values and nodes.
    /// </summary>
    public abstract class ConsistentElement : IConsistentElement
    {
        private string name;
        private List<ICheck> checks = new List<ICheck>();

        /// <summary>
        /// Creates a new element.
        /// </summary>
        /// <param name="name">The name.</param>
        protected ConsistentElement(string name)
        {
            this.name = name;
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        public string Name
        {
            get { return this.name; }
        }

        /// <summary>
        /// Gets the node that holds the element; ConsistentNode.Add sets it.
        /// </summary>
        public IConsistentElement Parent { get; internal set; }

        /// <summary>
        /// Gets the checks.
        /// </summary>
        public IEnumerable<ICheck> Checks
        {
            get { return this.checks; }
        }

        /// <summary>
        /// Adds a check.
        /// </summary>
        /// <param name="check">The check.</param>
        public void AddCheck(ICheck check)
        {
            this.checks.Add(check);
        }

        /// <summary>
        /// Renames the element.
        /// </summary>
        /// <param name="name">The new name.</param>
        protected void SetName(string name)
        {
            this.name = name;
        }
    }

    /// <summary>
    /// A value of the data model.
    /// </summary>
    public class ConsistentValue : ConsistentElement, IConsistentValue, IConsistentValueInternal
    {
        private object value;
        private int nextAction;

        /// <summary>
        /// Creates a new value.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="unit">The unit.</param>
        /// <param name="enabled">Whether the user can change the value.</param>
        /// <param name="readOnly">Whether the value is read-only.</param>
        /// <param name="value">The value.</param>
        /// <param name="range">The range, or null.</param>
        [DataModelFactoryConstructor]
        public ConsistentValue(string name, string unit, bool enabled, bool readOnly, object value, IRange range)
            : base(name)
        {
            this.Unit = unit;
            this.Enabled = enabled;
            this.ReadOnly = readOnly;
            this.value = value;
            this.Range = range;
            this.Actions = new SortedDictionary<int, EventHandler<ActionEventArgs>>();
        }

        /// <summary>
        /// Creates a new enabled, writable value without a range.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="unit">The unit.</param>
        /// <param name="value">The value.</param>
        [DataModelFactoryConstructor]
        public ConsistentValue(string name, string unit, object value)
            : this(name, unit, true, false, value, null)
        {
        }

        /// <summary>
        /// Gets the unit.
        /// </summary>
        public string Unit { get; private set; }

        /// <summary>
        /// Gets whether the user can change the value.
        /// </summary>
        public bool Enabled { get; private set; }

        /// <summary>
        /// Gets whether the value is read-only.
        /// </summary>
        public bool ReadOnly { get; protected set; }

        /// <summary>
        /// Gets or sets the range.
        /// </summary>
        public IRange Range { get; set; }

        /// <summary>
        /// Gets or sets the value; a set on a read-only value throws.
        /// </summary>
        public object Value
        {
            get
            {
                return this.value;
            }
            set
            {
                if (this.ReadOnly)
                {
                    throw new InvalidOperationException("The value '" + this.Name + "' is read-only.");
                }
                this.value = value;
            }
        }

        /// <summary>
        /// The subscribed action handlers, in the order of their subscription.
        /// </summary>
        protected internal IDictionary<int, EventHandler<ActionEventArgs>> Actions { get; private set; }

        /// <summary>
        /// The actions of the value, kept in <see cref="Actions"/>.
        /// </summary>
        public event EventHandler<ActionEventArgs> ActionEvent
        {
            add
            {
                this.Actions.Add(this.nextAction++, value);
            }
            remove
            {
                foreach (KeyValuePair<int, EventHandler<ActionEventArgs>> action in this.Actions)
                {
                    if (action.Value == value)
                    {
                        this.Actions.Remove(action.Key);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Sets the value whatever ReadOnly says.
        /// </summary>
        /// <param name="value">The new value.</param>
        void IConsistentValueInternal.SetValue(object value)
        {
            this.value = value;
        }
    }

    /// <summary>
    /// A node of the data model.
    /// </summary>
    public class ConsistentNode : ConsistentElement, IConsistentNode
    {
        private List<IConsistentElement> children = new List<IConsistentElement>();

        /// <summary>
        /// Creates an empty node.
        /// </summary>
        /// <param name="name">The name.</param>
        [DataModelFactoryConstructor]
        public ConsistentNode(string name)
            : base(name)
        {
        }

        /// <summary>
        /// Gets the number of children.
        /// </summary>
        public int Count
        {
            get { return this.children.Count; }
        }

        /// <summary>
        /// Gets false: children can be added and removed.
        /// </summary>
        public bool IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// Adds a child and takes it out of the node that held it before.
        /// </summary>
        /// <param name="item">The child, whose name must be new in this node.</param>
        public void Add(IConsistentElement item)
        {
            if (this.Contains(item.Name))
            {
                throw new ArgumentException("The node '" + this.Name + "' already holds '" + item.Name + "'.");
            }
            ConsistentElement element = (ConsistentElement)item;
            IConsistentNode previous = element.Parent as IConsistentNode;
            if (previous != null)
            {
                previous.Remove(item);
            }
            this.children.Add(item);
            element.Parent = this;
        }

        /// <summary>
        /// Removes all children.
        /// </summary>
        public void Clear()
        {
            foreach (IConsistentElement child in this.children.ToArray())
            {
                this.Remove(child);
            }
        }

        /// <summary>
        /// Returns whether the node holds a child of the element's name.
        /// </summary>
        /// <param name="item">The element.</param>
        /// <returns>True if there is such a child.</returns>
        public bool Contains(IConsistentElement item)
        {
            return item != null && this.Contains(item.Name);
        }

        /// <summary>
        /// Returns whether the node holds a child of that name.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns>True if there is such a child.</returns>
        public bool Contains(string name)
        {
            return this.Find(name) != null;
        }

        /// <summary>
        /// Copies the children into an array.
        /// </summary>
        /// <param name="array">The array.</param>
        /// <param name="arrayIndex">The first index to fill.</param>
        public void CopyTo(IConsistentElement[] array, int arrayIndex)
        {
            this.children.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Removes the child of the element's name.
        /// </summary>
        /// <param name="item">The element.</param>
        /// <returns>True if a child was removed.</returns>
        public bool Remove(IConsistentElement item)
        {
            return item != null && this.Remove(item.Name);
        }

        /// <summary>
        /// Removes the child of that name.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns>True if a child was removed.</returns>
        public bool Remove(string name)
        {
            IConsistentElement child = this.Find(name);
            if (child == null)
            {
                return false;
            }
            this.children.Remove(child);
            ((ConsistentElement)child).Parent = null;
            return true;
        }

        /// <summary>
        /// Finds a node by a path of names separated by backslashes.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <param name="node">The node found, or null.</param>
        /// <returns>True if found.</returns>
        public bool TryGetNode(string path, out IConsistentNode node)
        {
            IConsistentElement element;
            this.TryGetElement(path, out element);
            node = element as IConsistentNode;
            return node != null;
        }

        /// <summary>
        /// Finds a value by a path of names separated by backslashes.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <param name="value">The value found, or null.</param>
        /// <returns>True if found.</returns>
        public bool TryGetValue(string path, out IConsistentValue value)
        {
            IConsistentElement element;
            this.TryGetElement(path, out element);
            value = element as IConsistentValue;
            return value != null;
        }

        /// <summary>
        /// Finds an element by a path of names separated by backslashes.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <param name="element">The element found, or null.</param>
        /// <returns>True if found.</returns>
        public bool TryGetElement(string path, out IConsistentElement element)
        {
            string[] names = (path ?? "").Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
            element = names.Length > 0 ? this : null;
            foreach (string name in names)
            {
                ConsistentNode node = element as ConsistentNode;
                element = node != null ? node.Find(name) : null;
            }
            return element != null;
        }

        /// <summary>
        /// Returns the children in insertion order.
        /// </summary>
        /// <returns>The enumerator.</returns>
        public IEnumerator<IConsistentElement> GetEnumerator()
        {
            return this.children.GetEnumerator();
        }

        /// <summary>
        /// Returns the children in insertion order.
        /// </summary>
        /// <returns>The enumerator.</returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        private IConsistentElement Find(string name)
        {
            return this.children.Find(delegate(IConsistentElement child) { return child.Name == name; });
        }
    }

    /// <summary>
    /// A node that carries a version and a migrate id.
    /// </summary>
    public class ConsistentVersionNode : ConsistentNode, IConsistentVersionNode
    {
        /// <summary>
        /// Creates an empty version node.
        /// </summary>
        /// <param name="name">The name.</param>
        [DataModelFactoryConstructor]
        public ConsistentVersionNode(string name)
            : base(name)
        {
        }

        /// <summary>
        /// Creates a version node that takes over the name, the children and the checks of a node.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="version">The version.</param>
        /// <param name="migrateId">The migrate id.</param>
        public ConsistentVersionNode(ConsistentNode node, int version, string migrateId)
            : base(node.Name)
        {
            foreach (IConsistentElement child in new List<IConsistentElement>(node))
            {
                this.Add(child);
            }
            foreach (ICheck check in node.Checks)
            {
                this.AddCheck(check);
            }
            this.Version = version;
            this.MigrateId = migrateId;
        }

        /// <summary>
        /// Gets or sets the version.
        /// </summary>
        public int Version { get; set; }

        /// <summary>
        /// Gets or sets the migrate id.
        /// </summary>
        public string MigrateId { get; set; }
    }
}
