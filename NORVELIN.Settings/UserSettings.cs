/*
 * Builds the settings by reflection over every public instance property: first each property's
 * DefaultValue, then the "Name=value" lines of Settings.txt, then the "/" options. Set resolves a
 * name to a property ignoring case and converts the text with the invariant culture. The Saved
 * dictionary keeps the file's values, and the Overridden set records the names an option touched.
 * Save later writes every property not in Overridden into Saved and rewrites the whole file from
 * Saved, so options never persist and the file's own value for such a name is kept. File lines
 * naming no property never enter Saved, so they are gone after the next Save.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace NORVELIN.Settings
{
    /// <summary>
    /// The user's settings: each property's default, then the value saved in Settings.txt in
    /// <see cref="UserDataFolder"/>, then the options "/Name" (true) or "/Name=value", which
    /// count for this run only.
    /// </summary>
    public class UserSettings
    {
        /// <summary>
        /// The path is computed each time FilePath is read, so changing this field before
        /// constructing the settings redirects both reading and saving.
        /// </summary>
        public static string UserDataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "NORVELIN");

        [DefaultValue(false)] public bool Logging { get; set; }
        [DefaultValue("")] public string LoggingPath { get; set; }
        [DefaultValue(false)] public bool ANDiagnosticLogging { get; set; }
        [DefaultValue(false)] public bool FullScreen { get; set; }
        [DefaultValue(false)] public bool FastFullScreenAltTab { get; set; }
        [DefaultValue(false)] public bool SuppressConfirmations { get; set; }
        [DefaultValue(0)] public int ActRandomizationLevel { get; set; }
        [DefaultValue(2000)] public int ViewingDistance { get; set; }
        [DefaultValue(45)] public int ViewingFOV { get; set; }
        [DefaultValue(false)] public bool UseMSTSEnv { get; set; }
        [DefaultValue(true)] public bool SuppressShapeWarnings { get; set; }
        [DefaultValue(false)] public bool AutoRemoveDeadWire { get; set; }
        [DefaultValue(false)] public bool DynamicShadows { get; set; }
        // 0 Low, 1 Medium, 2 High, 3 Ultra, 4 Ultra Fast.
        [DefaultValue(1)] public int ShadowSettings { get; set; }
        [DefaultValue(4)] public int ShadowMapCount { get; set; }
        // 0 gives half the viewing distance.
        [DefaultValue(0)] public int ShadowMapDistance { get; set; }
        [DefaultValue(2048)] public int ShadowMapResolution { get; set; }
        [DefaultValue(true)] public bool ShadowMapBlur { get; set; }
        [DefaultValue(false)] public bool Multiplayer { get; set; }
        [DefaultValue(false)] public bool MultiplayerClient { get; set; }
        [DefaultValue(false)] public bool MultiplayerServer { get; set; }
        [DefaultValue(false)] public bool DataLogger { get; set; }
        [DefaultValue(false)] public bool DataLogStationStops { get; set; }
        [DefaultValue(false)] public bool DataLogPerformance { get; set; }

        static string FilePath { get { return Path.Combine(UserDataFolder, "Settings.txt"); } }
        /// <summary>
        /// Lists every public instance property, so each one needs a DefaultValue attribute, or the
        /// constructor dereferences a missing attribute.
        /// </summary>
        static PropertyInfo[] Properties { get { return typeof(UserSettings).GetProperties(BindingFlags.Public | BindingFlags.Instance); } }

        // The values read from the file, and the names an option set.
        readonly Dictionary<string, string> Saved = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Names are compared ignoring case, matching the case-insensitive property lookup in Set.
        /// </summary>
        readonly HashSet<string> Overridden = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        public UserSettings(List<string> options)
        {
            // Defaults come first, so a setting missing from both the file and the options keeps
            // its attribute value.
            foreach (var property in Properties)
                property.SetValue(this, property.GetCustomAttribute<DefaultValueAttribute>().Value);
            // Makes sure the folder exists, so that a later Save can write the file.
            Directory.CreateDirectory(UserDataFolder);
            if (File.Exists(FilePath))
                foreach (var line in File.ReadAllLines(FilePath))
                {
                    // The line is split at its first '=' only, so "LoggingPath=C:\a=b" gives the
                    // value "C:\a=b". A line without '=' is skipped, and spaces are not trimmed,
                    // so " Logging=true" names no property.
                    var pair = line.Split(new[] { '=' }, 2);
                    // The key is stored with the file's spelling. The dictionary ignores case, so
                    // Save updates that same entry.
                    if (pair.Length == 2 && Set(pair[0], pair[1]))
                        Saved[pair[0]] = pair[1];
                }
            // Anything not starting with "/", or naming no setting, is not an option here.
            foreach (var option in options.Where(o => o.StartsWith("/")))
            {
                // "/Windowed" has no '=' and sets the value "true". "/ViewingDistance=3000" sets
                // 3000.
                var pair = option.Substring(1).Split(new[] { '=' }, 2);
                // A name that matches no property returns false and is ignored here.
                if (Set(pair[0], pair.Length == 2 ? pair[1] : "true"))
                    Overridden.Add(pair[0]);
            }
        }

        bool Set(string name, string value)
        {
            // Ignoring case lets "/fullscreen" set FullScreen.
            var property = typeof(UserSettings).GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
            if (property == null)
                return false;
            // Converts with the invariant culture, so "True" sets a bool and "2000" sets an int. A
            // value that cannot be converted throws out of the caller.
            property.SetValue(this, Convert.ChangeType(value, property.PropertyType, CultureInfo.InvariantCulture));
            return true;
        }

        /// <summary>Writes the settings to the file; one an option set keeps its saved value.</summary>
        public void Save()
        {
            // Properties set by an option are skipped, so their saved value stays as it was read.
            foreach (var property in Properties)
                if (!Overridden.Contains(property.Name))
                    Saved[property.Name] = Convert.ToString(property.GetValue(this), CultureInfo.InvariantCulture);
            // Rewrites the whole file with one "Name=value" line per entry of Saved.
            File.WriteAllLines(FilePath, Saved.Select(s => s.Key + "=" + s.Value));
        }
    }
}
