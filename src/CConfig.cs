/*
 * Persists the last opened program and data file paths as JSON in the config folder; the shared
 * Config loads once on first use, and WriteConfiguration saves it back.
 */
using System;
using System.IO;

namespace StanIDE
{
    public class CConfig
    {
        static readonly string ConfigFilePath = ClassLibrary1.Su.GetConfigFilesFolder() + "StanIDE.ZenraraConfig2";
        public string PreviousProgramFile { get; set; } = "";
        public string PreviousDataFile { get; set; } = "";
        public CConfig()
        {
        }

        /// <summary>
        /// Initialized after ConfigFilePath because static initializers run in declaration order.
        /// </summary>
        public static CConfig Config = GetConfiguration();

        public static CConfig GetConfiguration()
        {
            CConfig config;

            if (File.Exists(ConfigFilePath))
            {
                try
                {
                    string JsonData = File.ReadAllText(ConfigFilePath);
                    config = System.Text.Json.JsonSerializer.Deserialize<CConfig>(JsonData);
                }
                catch (Exception)
                {
                    // Unreadable or malformed files fall back to empty paths rather than failing
                    // type initialization.
                    config = new CConfig();
                }
                return config;
            }
            else
            {
                return new CConfig();
            }
        }
        public void WriteConfiguration()
        {
            System.Text.Json.JsonSerializerOptions options = new System.Text.Json.JsonSerializerOptions { WriteIndented = true };
            // Serializes the shared Config, not this instance.
            string jsonString = System.Text.Json.JsonSerializer.Serialize(CConfig.Config, options);
            System.IO.File.WriteAllText(ConfigFilePath, jsonString);
        }
    }
}
