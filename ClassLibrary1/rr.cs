// The lower-case name is the one that the callers use.
#pragma warning disable CS8981

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace ClassLibrary1
{
    /// <summary>
    /// Translated texts. A text is written as its number, an underscore and the English, such as
    /// "12150_&amp;New"; a translation file holds lines written the same way.
    /// </summary>
    public static class rr
    {
        static Dictionary<string, string> translations = new Dictionary<string, string>();

        /// <summary>
        /// Loads the translations for the current UI language from
        /// programName.(two-letter language).txt beside the program, when that file is there.
        /// </summary>
        public static void Init(string programName)
        {
            translations = new Dictionary<string, string>();
            string path = Path.Combine(AppContext.BaseDirectory, programName + "." + CultureInfo.CurrentUICulture.TwoLetterISOLanguageName + ".txt");
            if (File.Exists(path))
            {
                foreach (string line in File.ReadAllLines(path))
                {
                    string number = LeadingNumber(line);
                    if (number != null)
                    {
                        translations[number] = line.Substring(number.Length + 1);
                    }
                }
            }
        } // Init()

        /// <summary>
        /// The translation of the text's number, else the text after the number and underscore.
        /// Text that starts with no number comes back as it is.
        /// </summary>
        public static string xr(string s)
        {
            string number = LeadingNumber(s);
            if (number == null) return s;
            return translations.TryGetValue(number, out string translation) ? translation : s.Substring(number.Length + 1);
        }

        /// <summary>
        /// xr(s) with %1 replaced by arg.
        /// </summary>
        public static string xrMacro(string s, object arg)
        {
            return Su.Macro(xr(s), arg.ToString());
        }

        /// <summary>
        /// The digits before the first underscore, or null when s does not start that way.
        /// </summary>
        static string LeadingNumber(string s)
        {
            int underscore = s.IndexOf('_');
            if (underscore > 0 && s.Take(underscore).All(char.IsDigit))
            {
                return s.Substring(0, underscore);
            }
            return null;
        }
    }
}
