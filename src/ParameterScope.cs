namespace torneTec.HostCoreServer.HWSystem.Plugin
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// This structure provides the world view of a scope.
    /// </summary>
    /// <remarks>
    /// This structure is for internal use only. Do not use it.
    /// </remarks>
    public struct ParameterScope
    {
        private string root;
        private string name;
        private string fullPath;
        private string relativePath;

        /// <summary>
        /// Constructs a new instance of this object, initialized with the specified full path.
        /// </summary>
        /// <param name="fullPath">The full path of the scope.</param>
        public ParameterScope(string fullPath)
        {
            // All fields start as empty strings, so a null or separator-only path gives empty
            // parts instead of nulls.
            this.fullPath = "";
            root = "";
            name = "";
            relativePath = "";
            
            if (fullPath != null)
            {
               this.fullPath = fullPath;
               // Empty entries are dropped, so leading, trailing and doubled backslashes do not
               // count as levels.
               List<string> splittedElement = new List<string>(fullPath.Split(new string[] { "\\" }, StringSplitOptions.RemoveEmptyEntries));

               if (splittedElement.Count > 0)
               {
                   // Example: "\\A\\B\\C" gives root "A", name "C" and relative path "B\\C". A
                   // single level "A" gives root and name "A" and an empty relative path.
                   root = splittedElement[0];
                   name = splittedElement[splittedElement.Count - 1];
                   splittedElement.RemoveAt(0);

                   relativePath = String.Join("\\", splittedElement.ToArray());
               }
            } 
        }

        /// <summary>
        /// Returns the root element.
        /// </summary>
        public string Root
        {
            get { return root; }
        }

        /// <summary>
        /// Returns the name.
        /// </summary>
        public string Name
        {
            get { return name; }
        }

        /// <summary>
        /// Returns the full path including the root.
        /// </summary>
        public string FullPath
        {
            get { return fullPath; }
        }

        /// <summary>
        /// Returns the path without the root.
        /// </summary>
        public string RelativePath
        {
            get { return relativePath; }
        }
    }
}
