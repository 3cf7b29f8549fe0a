/*
 * Loads the CmdStan location from a separate JSON file in the same config folder into a static
 * instance on first use; nothing here writes it back.
 */
using System;
using System.IO;

namespace StanIDE
{
    public class CConfigReadOnlyZenrara
    {
        public string CmdStanLocation { get; set; } = "";
        static readonly string ConfigFilePath = ClassLibrary1.Su.GetConfigFilesFolder() + "Zenrara.ZenraraConfig2";
        /// <summary>
        /// Declared after ConfigFilePath so the path is set before this loader runs.
        /// </summary>
        public static CConfigReadOnlyZenrara ConfigReadOnlyZenrara = GetConfiguration();

        public CConfigReadOnlyZenrara()
        {
        }

        public static CConfigReadOnlyZenrara GetConfiguration()
        {
            CConfigReadOnlyZenrara config;

            if (File.Exists(ConfigFilePath))
            {
                try
                {
                    string JsonData = File.ReadAllText(ConfigFilePath);
                    config = System.Text.Json.JsonSerializer.Deserialize<CConfigReadOnlyZenrara>(JsonData);
                }
                catch (Exception)
                {
                    // Read or parse failures leave CmdStanLocation empty.
                    config = new CConfigReadOnlyZenrara();
                }
                return config;
            }
            else
            {
                return new CConfigReadOnlyZenrara();
            }
        }
    }
}
