namespace torneTec.HostCoreServer.HWSystem.Plugin
{
    using System;
    using System.Collections.Generic;
    using torneTec.HostCoreServer;
    using torneTec.HostCoreServer.SystemConfiguration;

    /// <summary>
    /// This class provides functionality to ease the access to data files.
    /// </summary>
    /// <remarks>This class is for internal use only. Do not use it.</remarks>
    public static class DataFileCache
    {
        /// <summary>
        /// The factory is created once, when the class is first used, and every cached file is
        /// loaded through it.
        /// </summary>
        private static IDataModelFactory factory =
            AssemblyLoader.CreateObjectFromAssembly<IDataModelFactory>(
                TypeStrings.DataModelFactory.Type,
                TypeStrings.DataModelFactory.FileName,
                new object[] { });

        private static object lockCache = new object();
        /// <summary>
        /// Keys are the file names exactly as passed in, so two spellings of the same path are
        /// loaded and cached twice.
        /// </summary>
        private static Dictionary<string, IConsistentElement[]> cache= new Dictionary<string,IConsistentElement[]>();

        /// <summary>
        /// Returns the file content.
        /// </summary>
        /// <param name="fileName">The file name, including the full path.</param>
        /// <returns>The file content as an array of elements.</returns>
        public static IConsistentElement[] ProvideFileContent(string fileName)
        {
            // Loading happens inside the lock, so concurrent callers for any file wait until the
            // current load finishes. This keeps one file from being loaded twice.
            lock (lockCache)
            {
                if (!cache.ContainsKey(fileName))
                {
                    // If loading throws, nothing is added, and the next call tries the load again.
                    cache.Add(fileName, factory.LoadDataModel(fileName));
                }

                // Every caller gets the same cached array instance, so changes made to it are seen
                // by all later callers.
                return cache[fileName];
            }
        }
    }
}
