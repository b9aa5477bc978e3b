// Stand-in for Xam.Plugins.Settings, the phone's key-value app settings, which no registry
// reachable here serves. The values are kept in a JSON file whose path the phone sets, so they
// survive a restart of the app.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings.Abstractions
{
    public interface ISettings
    {
        string GetValueOrDefault(string key, string defaultValue);
        bool AddOrUpdateValue(string key, string value);
    }
}

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        /// <summary>The settings file in the phone's storage folder.</summary>
        public static string FilePath { get; set; } = "settings.json";

        public static ISettings Current { get; } = new FileSettings();

        class FileSettings : ISettings
        {
            public string GetValueOrDefault(string key, string defaultValue) =>
                Read().TryGetValue(key, out var value) ? value : defaultValue;

            public bool AddOrUpdateValue(string key, string value)
            {
                var values = Read();
                values[key] = value;
                File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
                return true;
            }

            static Dictionary<string, string> Read() =>
                File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
        }
    }
}
