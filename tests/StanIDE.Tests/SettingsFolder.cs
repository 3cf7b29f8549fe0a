using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace StanIDE.Tests
{
    static class SettingsFolder
    {
        /// <summary>
        /// Runs before any test, and so before CConfig or CConfigReadOnlyZenrara reads its file:
        /// the settings folder follows XDG_CONFIG_HOME here, which points at a fresh temporary
        /// folder instead of the user's real one.
        /// </summary>
        [ModuleInitializer]
        internal static void PointAtTemporaryFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "StanIDE.Tests." + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", folder);
        }
    }
}
