using System;
using System.Diagnostics;
using System.IO;
using System.Windows;

namespace ClassLibrary1
{
    public static class Su
    {
        /// <summary>
        /// The maker's name: the settings folder and the title of error boxes.
        /// </summary>
        internal const string MakerName = "Zenrara";

        /// <summary>
        /// The folder of the maker's settings files in the user's application data, created when
        /// missing. It ends with a separator, because callers join file names straight onto it.
        /// </summary>
        public static string GetConfigFilesFolder()
        {
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), MakerName);
            Directory.CreateDirectory(folder);
            return folder + Path.DirectorySeparatorChar;
        }

        public static string Replace_every_string(string s, string find, string replacement)
        {
            return s.Replace(find, replacement);
        }

        /// <summary>
        /// s with %1 replaced by arg.
        /// </summary>
        public static string Macro(string s, string arg)
        {
            return Replace_every_string(s, "%1", arg);
        }

        public static void ErrorMessageBox(Window owner, string msg)
        {
            // The process exit handlers call this from a worker thread, and the box has to be
            // shown on the owner's thread.
            owner.Dispatcher.Invoke(() => MessageBox.Show(owner, msg, MakerName, MessageBoxButton.OK, MessageBoxImage.Error));
        }

        public static void ErrorMessageBox(Window owner, string msg, Exception ex)
        {
            ErrorMessageBox(owner, msg + Environment.NewLine + Environment.NewLine + ex.Message);
        }

        /// <summary>
        /// A file of the Help folder beside the program.
        /// </summary>
        internal static string HelpFilePath(string fileName)
        {
            return Path.Combine(AppContext.BaseDirectory, "Help", fileName);
        }

        /// <summary>
        /// Opens the page of the Help folder in the system's browser. Returns false when the page
        /// is not there.
        /// </summary>
        public static bool ShowHelpByFileName(string fileName)
        {
            string path = HelpFilePath(fileName);
            if (!File.Exists(path)) return false;
            Process.Start(new ProcessStartInfo(path) { UseShellExecute = true });
            return true;
        }
    }
}
