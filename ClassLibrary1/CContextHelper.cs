using System.IO;

namespace ClassLibrary1
{
    /// <summary>
    /// Context help: the window that help is for, and the map of context IDs to help pages.
    /// </summary>
    public class CContextHelper
    {
        public int ParentWindowHandle { get; private set; }

        public void SetParentWindow(int handle, object owner)
        {
            ParentWindowHandle = handle;
        }

        /// <summary>
        /// Reads the map helpName.txt of the Help folder, lines such as "1234=page.html", when it
        /// is there.
        /// </summary>
        public void GetContextIDs(string helpName)
        {
            string path = Su.HelpFilePath(helpName + ".txt");
            if (!File.Exists(path)) return;
            foreach (string line in File.ReadAllLines(path))
            {
                int equals = line.IndexOf('=');
                if (equals > 0)
                {
                    HelpHelper.ContextIDs[line.Substring(0, equals).Trim()] = line.Substring(equals + 1).Trim();
                }
            }
        } // GetContextIDs()
    }
}
