using System.Collections.Generic;

namespace ClassLibrary1
{
    public static class HelpHelper
    {
        /// <summary>
        /// Help pages by context ID, as CContextHelper.GetContextIDs read them.
        /// </summary>
        internal static readonly Dictionary<string, string> ContextIDs = new Dictionary<string, string>();

        /// <summary>
        /// Shows the page that the map gives for the ID, else the page of that name. Returns
        /// whether one was shown.
        /// </summary>
        public static bool ShowByFileNameOrContextID(string fileNameOrContextID)
        {
            return Su.ShowHelpByFileName(ContextIDs.TryGetValue(fileNameOrContextID, out string page) ? page : fileNameOrContextID);
        }
    }
}
