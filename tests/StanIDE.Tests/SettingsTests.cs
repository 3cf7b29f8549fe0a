using System.IO;
using ClassLibrary1;
using Xunit;

namespace StanIDE.Tests
{
    /// <summary>
    /// The settings that the start falls back to, that closing saves, and that Run reads the
    /// CmdStan folder from. One class, so that its tests do not share the files at once.
    /// </summary>
    public class SettingsTests
    {
        static string SettingsFile(string name)
        {
            return Su.GetConfigFilesFolder() + name;
        }

        [Fact]
        public void PreviousFilesAreRememberedAcrossAClose()
        {
            CConfig.Config.PreviousProgramFile = "eight.stan";
            CConfig.Config.PreviousDataFile = "eight.data.R";
            CConfig.Config.WriteConfiguration();

            CConfig read = CConfig.GetConfiguration();

            Assert.Equal("eight.stan", read.PreviousProgramFile);
            Assert.Equal("eight.data.R", read.PreviousDataFile);
        }

        [Fact]
        public void AnUnreadableSettingsFileGivesEmptyNames()
        {
            File.WriteAllText(SettingsFile("StanIDE.ZenraraConfig2"), "not JSON {");

            CConfig read = CConfig.GetConfiguration();

            Assert.Equal("", read.PreviousProgramFile);
            Assert.Equal("", read.PreviousDataFile);
        }

        [Fact]
        public void TheCmdStanLocationComesFromTheOtherProgramsFile()
        {
            string path = SettingsFile("Zenrara.ZenraraConfig2");
            File.Delete(path);
            Assert.Equal("", CConfigReadOnlyZenrara.GetConfiguration().CmdStanLocation);

            File.WriteAllText(path, "{\"CmdStanLocation\": \"C:\\\\cmdstan\", \"Theme\": \"Dark\"}");
            try
            {
                Assert.Equal("C:\\cmdstan", CConfigReadOnlyZenrara.GetConfiguration().CmdStanLocation);
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
