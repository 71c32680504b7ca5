namespace torneTec.HostCoreServer.HWSystem.Plugin
{
    using System.Collections.Generic;
    using torneTec.HostCoreServer;
    using torneTec.HostCoreServer.DataModelActions;
    using torneTec.HostCoreServer.SystemConfiguration;

    /// <summary>
    /// Provides methods for style management.
    /// </summary>
    public class StyleImplementations
    {
        /// <summary>
        /// Keyed by channel, so each channel holds exactly one style.
        /// </summary>
        private Dictionary<string, string> map;

        /// <summary>
        /// Creates a new instance.
        /// </summary>
        public StyleImplementations()
        {
            map = new Dictionary<string, string>();
        }

        /// <summary>
        /// Assigns a style value to a channel.
        /// </summary>
        /// <param name="style">The style value.</param>
        /// <param name="channel">The channel index.</param>
        public void Add(string style, string channel)
        {
            // The first style assigned to a channel wins. Later calls for the same channel are
            // ignored without any error.
            if (!map.ContainsKey(channel))
            {
                map.Add(channel, style);
            }
        }

        /// <summary>
        /// Returns an array of channels that use the specified style.
        /// </summary>
        /// <param name="style">The style name.</param>
        /// <returns>The indices of the channels of this style.</returns>
        public string[] Get(string style)
        {
            // Returns an empty array when no channel uses the style. The order follows the
            // dictionary's enumeration.
            List<string> channelList = new List<string>();

            foreach (KeyValuePair<string, string> pair in map)
            {
                if (pair.Value == style)
                {
                    channelList.Add(pair.Key);
                }
            }

            return channelList.ToArray();            
        }

        /// <summary>
        /// Returns the number of channels using the specified style. 
        /// </summary>
        /// <param name="style">The style name.</param>
        /// <returns>Number of channels of this style.</returns>
        public int Count(string style)
        {
            // Same match rule as Get, so Count(style) always equals Get(style).Length.
            int count = 0;
            foreach (KeyValuePair<string, string> pair in map)
            {
                if (pair.Value == style)
                {
                    count++;
                }
            }

            return count;
        }
    }
}
