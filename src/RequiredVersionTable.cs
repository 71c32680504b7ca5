/*
 * Builds a dictionary once, at type initialization, that maps module family identifiers to version
 * requirement strings, and answers lookups from it. InitializeTable creates the dictionary, and
 * InitializeVersionInfo fills it through AddVersionInfo, which turns each VersionInfo pair into
 * "type=number" and joins the pairs with "|". GetVersionInfo and AddVersionInfo both hold
 * lockTable while they touch the dictionary. VersionInfo only carries the two strings that Map
 * packs.
 */
namespace torneTec.HostCoreServer.HWSystem.Plugin
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using torneTec.HostCoreServer;

    /// <summary>
    /// The version info table.
    /// </summary>
    public static class RequiredVersionTable
    {
        /// <summary>
        /// Returns the version number for the specified module family.
        /// </summary>
        /// <param name="dsIdentifier">The module family (e.g. DS1401).</param>
        /// <returns>Version description in the format <c>type1=version1|type2=version2|...|versionMin</c></returns>
        public static string GetVersionInfo(string dsIdentifier)
        {
            // TryGetValue sets result to null on failure, so an unknown family returns "" below.
            string result = "";
            // A null identifier makes the dictionary lookup throw ArgumentNullException; an
            // unknown family falls through to the empty string.
            lock (lockTable)
            {
                if (table.TryGetValue(dsIdentifier, out result))
                {
                    return result;
                }
            }
            // Families registered with no entries also map to "", so callers cannot tell them
            // apart from unknown families.
            return "";
        }

        /// <summary>
        /// Static field initializers run in textual order, so this lock must stay above table:
        /// InitializeTable locks on it while table is being initialized.
        /// </summary>
        private static object lockTable = new object();
        /// <summary>
        /// InitializeTable assigns this field itself before filling it, and then returns the same
        /// dictionary, which this initializer stores again.
        /// </summary>
        private static IDictionary<string, string> table = InitializeTable();

        /// <summary>
        /// Each call registers one family. For example, DS1601 is stored as
        /// "Version\PICVer=1.3|Version\IoPlFwVer=1.3".
        /// </summary>
        private static void InitializeVersionInfo()
        {
            AddVersionInfo("DS1601", Map("Version\\PICVer", "1.3"), Map("Version\\IoPlFwVer", "1.3"));

            AddVersionInfo("DS1621", Map("Version\\PICVer", "1.3"));
            AddVersionInfo("DS1651", Map("Version\\PICVer", "1.3"));

            AddVersionInfo("DS1602", Map("Version\\BfWVer", "1.3"), Map("Version\\IoPLVer", "1.0"));

            AddVersionInfo("DS1603", Map("Version\\BfWVer", "1.2"), Map("Version\\IoPLVer", "1.2"));

            AddVersionInfo("DS1606", Map("Version\\PLVer", "1.1"));

            AddVersionInfo("DS1607", Map("Version\\SWVer", "1.2"), Map("Version\\MicroControllerVersion", "1.1"));

            AddVersionInfo("DS1609", Map("Version\\PLVer", "1.0"));

            AddVersionInfo("DS1626", Map("Version\\SWVer", "1.4"), Map("Info\\VariantVer", "1"));
            AddVersionInfo("DS1631", Map("Version\\SWVer", "1.4"), Map("Info\\VariantVer", "1"));
            AddVersionInfo("DS1633", Map("Version\\SWVer", "1.5"), Map("Info\\VariantVer", "1"));
            AddVersionInfo("DS1634", Map("Version\\SWVer", "1.3"), Map("Info\\VariantVer", "1"));
            AddVersionInfo("DS1635", Map("Version\\SWVer", "1.3"), Map("missing constant", "0.11"), Map("Info\\VariantVer", "1"));
            AddVersionInfo("DS1637", Map("Version\\SWVer", "1.3"));
            AddVersionInfo("DS1638", Map("Version\\SWVer", "1.0"), Map("missing constant", "0.7"), Map("Info\\VariantVer", "1"));
            AddVersionInfo("DS1642", Map("Version\\SWVer", "1.3"), Map("Info\\VariantVer", "1"));
            AddVersionInfo("DS1645", Map("Version\\SWVer", "1.3"), Map("Info\\VariantVer", "1"));
            AddVersionInfo("DS1646", Map("Version\\SWVer", "1.3"), Map("Info\\VariantVer", "1"));
            AddVersionInfo("DS1647", Map("Version\\SWVer", "0.7"), Map("Info\\VariantVer", "1"));
            AddVersionInfo("DS1661", Map("Version\\SWVer", "1.5"), Map("Info\\VariantVer", "1"));
            AddVersionInfo("DS1662", Map("Version\\SWVer", "1.4"), Map("Info\\VariantVer", "1"));
            AddVersionInfo("DS1663", Map("Version\\SWVer", "1.4"), Map("Info\\VariantVer", "1"));
            AddVersionInfo("DS1664", Map("Version\\SWVer", "1.4"), Map("Version\\PLVer", "1.2"), Map("Info\\VariantVer", "1"));
            AddVersionInfo("DS1667", Map("Version\\SWVer", "1.7"), Map("missing constant", "1.1"), Map("Info\\VariantVer", "1"));
            AddVersionInfo("DS1668", Map("Version\\SWVer", "1.7"), Map("missing constant", "1.1"), Map("Info\\VariantVer", "1"));

            AddVersionInfo("DS1767", Map("Version\\SWVer", "0.5"), Map("Version\\HWVer", "1.1"), Map("Version\\BfWVer", "1.0"), Map("Version\\PLVer", "0.9"), Map("Info\\VariantVer", "1"));
            AddVersionInfo("DS1768", Map("Version\\SWVer", "0.6"), Map("Version\\HWVer", "1.1"), Map("Version\\BfWVer", "1.0"), Map("Version\\PLVer", "0.9"), Map("Info\\VariantVer", "1"));

            AddVersionInfo("DS1615", Map("Version\\SWVer", "1.3"));

            AddVersionInfo("DS1618", Map("Version\\SWVer", "1.0"));
            
            AddVersionInfo("DS1619", Map("Version\\SWVer", "1.3"));

            // With no pairs the builder stays empty, so these families are stored with the value
            // "".
            AddVersionInfo("DS1675");
            AddVersionInfo("DS1676");
            AddVersionInfo("DS1677");
            AddVersionInfo("DS1678");

            AddVersionInfo("DS1671");
            AddVersionInfo("DS1672");
            AddVersionInfo("DS1673");

            // An explicit empty array has the same effect as passing no arguments: the family maps
            // to "".
            AddVersionInfo("DS1693", new VersionInfo[] { });
        }

        /// <summary>
        /// Builds the string outside the lock and takes the lock only to merge it into the table;
        /// the lock is re-entered here while InitializeTable already holds it, which Monitor allows
        /// on the same thread.
        /// </summary>
        private static void AddVersionInfo(string dsIdentifier, params VersionInfo[] versionInformation)
        {
            StringBuilder versionInfo = new StringBuilder("");
            foreach (VersionInfo info in versionInformation)
            {
                // The separator goes only between pairs, so one pair gives "Version\PLVer=1.1"
                // with no leading or trailing "|".
                if (versionInfo.Length != 0)
                {
                    versionInfo.Append("|");
                }
                versionInfo.AppendFormat("{0}={1}", info.VersionType, info.VersionNumber);
            }

            lock (lockTable)
            {
                string defaultVersion;
                // A duplicate identifier does not throw. The earlier string is appended after "|"
                // and the entry is replaced, so registering "B=2" over an existing "A=1" gives
                // "B=2|A=1".
                if (table.TryGetValue(dsIdentifier, out defaultVersion))
                {
                    versionInfo.AppendFormat("|{0}", defaultVersion);
                    table.Remove(dsIdentifier);
                }

                // The remove step above guarantees that Add never meets an existing key.
                table.Add(dsIdentifier, versionInfo.ToString());
            }
        }

        private static VersionInfo Map(string versionType, string versionNumber)
        {
            return new VersionInfo(versionType, versionNumber);
        }

        /// <summary>
        /// Runs once, from the static field initializer. It returns the filled dictionary so that
        /// the field assignment keeps it.
        /// </summary>
        private static IDictionary<string, string> InitializeTable()
        {
            lock (lockTable)
            {
                // Must be set before InitializeVersionInfo, because AddVersionInfo reads and
                // writes this field directly.
                table = new Dictionary<string, string>();
                InitializeVersionInfo();
                return table;
            }
        }
    }

    /// <summary>
    /// A version information object.
    /// </summary>
    public class VersionInfo
    {
        /// <summary>
        /// Both strings are set only by the constructor and are written unchanged by
        /// AddVersionInfo, so a null prints as an empty part of the pair.
        /// </summary>
        private string versionType;
        private string versionNumber;

        /// <summary>
        /// Initializes a new instance based on <paramref name="versionType" /> and <paramref name="versionNumber" />.
        /// </summary>
        /// <param name="versionType">The type of the version (e.g. PICVer).</param>
        /// <param name="versionNumber">The version number.</param>
        public VersionInfo(string versionType, string versionNumber)
        {
            this.versionType = versionType;
            this.versionNumber = versionNumber;
        }

        /// <summary>
        /// Returns the version type.
        /// </summary>
        public string VersionType { get { return versionType; } }

        /// <summary>
        /// Returns the version number.
        /// </summary>
        public string VersionNumber { get { return versionNumber;  } }
    }
}
