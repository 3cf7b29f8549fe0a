using System;
using System.Globalization;
using System.IO;
using ClassLibrary1;
using Xunit;

namespace StanIDE.Tests
{
    /// <summary>
    /// Every label and message of the window goes through rr.
    /// </summary>
    public class TranslationTests
    {
        [Fact]
        public void TextsAreTranslatedWhenTheLanguageHasAFile()
        {
            CultureInfo uiCulture = CultureInfo.CurrentUICulture;
            string translationFile = Path.Combine(AppContext.BaseDirectory, "StanIDE.fr.txt");
            File.WriteAllLines(translationFile, new[] { "12150_&Nouveau" });
            try
            {
                CultureInfo.CurrentUICulture = new CultureInfo("fr-FR");
                rr.Init("StanIDE");

                Assert.Equal("&Nouveau", rr.xr("12150_&New"));
                Assert.Equal("&Open", rr.xr("12151_&Open"));
                Assert.Equal("There were compilation errors (Exit code = 2).", rr.xrMacro("There were compilation errors (Exit code = %1).", 2));
            }
            finally
            {
                CultureInfo.CurrentUICulture = uiCulture;
                File.Delete(translationFile);
            }
        }
    }
}
