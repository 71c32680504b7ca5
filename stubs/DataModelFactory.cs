// Stand-in for the HostCoreServer host: its assembly loader and a small working data model factory
// that builds the elements of a plug-in's XML file by reflection (the format is in the README).
namespace torneTec.HostCoreServer
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Xml;
    using System.Xml.Linq;
    using torneTec.HostCoreServer.DataModelActions;

    /// <summary>
    /// Loads the data model of a file.
    /// </summary>
    public interface IDataModelFactory
    {
        /// <summary>
        /// Reads a data model file.
        /// </summary>
        /// <param name="fileName">The full path of the file.</param>
        /// <returns>The top-level elements of the file.</returns>
        IConsistentElement[] LoadDataModel(string fileName);
    }

    /// <summary>
    /// Thrown when a data model file can't be read or built.
    /// </summary>
    public class DataModelFactoryException : Exception
    {
        /// <summary>
        /// Creates a new instance.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The cause, or null.</param>
        public DataModelFactoryException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// The names of the host's types that are created from their files.
    /// </summary>
    public static class TypeStrings
    {
        /// <summary>
        /// The data model factory.
        /// </summary>
        public static class DataModelFactory
        {
            /// <summary>
            /// The full name of the factory class.
            /// </summary>
            public const string Type = "torneTec.HostCoreServer.DataModelFactory";

            /// <summary>
            /// The assembly file of the factory.
            /// </summary>
            public const string FileName = "torneTec.HostCoreServer.dll";
        }
    }

    /// <summary>
    /// Finds files in the application's folder and creates objects from assemblies there.
    /// </summary>
    public static class AssemblyLoader
    {
        /// <summary>
        /// Returns the full path of a file in the application's folder.
        /// </summary>
        /// <param name="fileName">The file name.</param>
        /// <returns>The full path, or null when there is no such file.</returns>
        public static string GetFullPathForFilename(string fileName)
        {
            string path = Path.Combine(AppContext.BaseDirectory, fileName);
            return File.Exists(path) ? path : null;
        }

        /// <summary>
        /// Loads an assembly file of the application's folder and creates an object of a type in it.
        /// </summary>
        /// <typeparam name="T">The type of the result.</typeparam>
        /// <param name="typeName">The full name of the type.</param>
        /// <param name="fileName">The assembly file.</param>
        /// <param name="args">The constructor's arguments.</param>
        /// <returns>The new object.</returns>
        public static T CreateObjectFromAssembly<T>(string typeName, string fileName, object[] args)
        {
            string name = Path.GetFileNameWithoutExtension(fileName);
            Assembly assembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == name)
                ?? Assembly.LoadFrom(Path.Combine(AppContext.BaseDirectory, fileName));
            return (T)Activator.CreateInstance(assembly.GetType(typeName, true), args);
        }
    }

    /// <summary>
    /// Builds the elements of a data model file by reflection.
    /// </summary>
    public class DataModelFactory : IDataModelFactory
    {
        private const string TypeArguments = "typeArguments";

        /// <summary>
        /// Reads a data model file: each child of its root element is one top-level element.
        /// </summary>
        /// <param name="fileName">The full path of the file.</param>
        /// <returns>The top-level elements.</returns>
        public IConsistentElement[] LoadDataModel(string fileName)
        {
            try
            {
                return XDocument.Load(fileName).Root.Elements().Select(e => (IConsistentElement)Build(e)).ToArray();
            }
            catch (Exception e) when (e is XmlException || e is InvalidCastException || e is FormatException
                || e is OverflowException || e is ArgumentException || e is TargetInvocationException)
            {
                throw new DataModelFactoryException("The file '" + fileName + "' can't be built: " + e.Message, e);
            }
        }

        private static object Build(XElement element)
        {
            XAttribute typeArguments = element.Attribute(TypeArguments);
            Type type = ResolveType(element.Name.LocalName, typeArguments == null ? new string[0] : typeArguments.Value.Split(','));
            if (type.IsPrimitive || type == typeof(string) || type.IsEnum)
            {
                return Convert(element.Value, type);
            }

            Dictionary<string, XAttribute> attributes = element.Attributes().Where(a => a != typeArguments).ToDictionary(a => a.Name.LocalName);
            Dictionary<string, XElement> elements = element.Elements().GroupBy(e => e.Name.LocalName).ToDictionary(g => g.Key, g => g.First());
            ConstructorInfo[] constructors = type.GetConstructors();
            ConstructorInfo[] marked = constructors.Where(c => c.IsDefined(typeof(DataModelFactoryConstructorAttribute))).ToArray();
            ConstructorInfo constructor = (marked.Length > 0 ? marked : constructors)
                .Where(c => c.GetParameters().All(p => attributes.ContainsKey(p.Name) || elements.ContainsKey(p.Name)))
                .OrderByDescending(c => c.GetParameters().Length).FirstOrDefault();
            if (constructor == null)
            {
                throw new ArgumentException("No constructor of " + type.Name + " takes the given arguments.");
            }

            ParameterInfo[] parameters = constructor.GetParameters();
            object[] args = parameters.Select(p => attributes.ContainsKey(p.Name)
                ? Convert(attributes[p.Name].Value, p.ParameterType)
                : elements[p.Name].Elements().Select(Build).FirstOrDefault()).ToArray();
            object result = constructor.Invoke(args);

            foreach (XElement child in element.Elements().Where(e => !parameters.Any(p => p.Name == e.Name.LocalName)))
            {
                ((ICollection<IConsistentElement>)result).Add((IConsistentElement)Build(child));
            }
            return result;
        }

        private static object Convert(string text, Type type)
        {
            if (type == typeof(string) || type == typeof(object))
            {
                return text;
            }
            if (type.IsEnum)
            {
                return Enum.Parse(type, text);
            }
            if (type.IsArray)
            {
                string[] items = text.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                Array array = Array.CreateInstance(type.GetElementType(), items.Length);
                for (int i = 0; i < items.Length; i++)
                {
                    array.SetValue(Convert(items[i], type.GetElementType()), i);
                }
                return array;
            }
            if (typeof(Delegate).IsAssignableFrom(type))
            {
                int dot = text.LastIndexOf('.');
                Type owner = ResolveType(text.Substring(0, Math.Max(dot, 0)), new string[0]);
                Delegate method = owner.GetMethods(BindingFlags.Public | BindingFlags.Static)
                    .Where(m => m.Name == text.Substring(dot + 1))
                    .Select(m => Delegate.CreateDelegate(type, m, false)).FirstOrDefault(d => d != null);
                if (method == null)
                {
                    throw new ArgumentException("No method " + text + " fits " + type.Name + ".");
                }
                return method;
            }
            return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }

        private static Type ResolveType(string name, string[] typeArguments)
        {
            name = name.Trim();
            if (name.EndsWith("[]", StringComparison.Ordinal))
            {
                return ResolveType(name.Substring(0, name.Length - 2), typeArguments).MakeArrayType();
            }
            string clrName = typeArguments.Length > 0 ? name + "`" + typeArguments.Length : name;
            Type type = Type.GetType(clrName) ?? Type.GetType("System." + clrName);
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic))
            {
                if (type != null)
                {
                    break;
                }
                type = assembly.GetExportedTypes().FirstOrDefault(t => t.Name == clrName || t.FullName == clrName);
            }
            if (type == null)
            {
                throw new ArgumentException("Unknown type " + name + ".");
            }
            return typeArguments.Length > 0
                ? type.MakeGenericType(typeArguments.Select(t => ResolveType(t, new string[0])).ToArray())
                : type;
        }
    }
}
