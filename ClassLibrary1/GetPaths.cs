using System;
using System.IO;

namespace ClassLibrary1
{
    public static class GetPaths
    {
        /// <summary>
        /// The id of this running instance, so that instances running at once keep separate logs.
        /// </summary>
        public static readonly int instanceID = Environment.ProcessId;

        /// <summary>
        /// The Logs folder in the settings folder, ending with a separator.
        /// </summary>
        public static string Logs()
        {
            return Su.GetConfigFilesFolder() + "Logs" + Path.DirectorySeparatorChar;
        }
    }
}
