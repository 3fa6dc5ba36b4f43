/*
 * Builds the text of a service definition for either the player train or a traffic train line by
 * line in a StringBuilder, then writes it to disk as UTF-16 and creates the target folder when the
 * path names one. Both public methods check their inputs first and throw before anything is
 * written, so a failed check leaves no file behind. They emit the same nested, parenthesised
 * layout and share Quote for every string value. They differ only in where the name, efficiency
 * and stop list come from. Numbers are formatted with the invariant culture, so the decimal
 * separator stays a point under any locale.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;

namespace NORVELIN.TrackViewer.ActivityEditing
{
    /// <summary>
    /// Writes MSTS activity and traffic .srv files.
    /// </summary>
    static class MstsServiceWriter
    {
        /// <summary>
        /// Header line written first in every service file, followed by one blank line.
        /// </summary>
        const string ServiceSignature = "SIMISA@@@@@@@@@@JINX0v0t______";

        /// <summary>
        /// Writes the player's own service. A consist name and a path id are required, but the
        /// service name may be null or empty because Quote turns null into an empty quoted string.
        /// </summary>
        public static void SaveNewPlayerService(ActivityDocument document, string targetFile)
        {
            if (document == null) throw new ArgumentNullException(nameof(document));
            // A whitespace-only target path also throws ArgumentNullException, not
            // ArgumentException.
            if (string.IsNullOrWhiteSpace(targetFile)) throw new ArgumentNullException(nameof(targetFile));
            // The messages go through the catalog, so callers may see translated text.
            if (string.IsNullOrWhiteSpace(document.ConsistName))
                throw new InvalidOperationException(TrackViewer.catalog.GetString("No consist is selected."));
            if (string.IsNullOrWhiteSpace(document.PathId))
                throw new InvalidOperationException(TrackViewer.catalog.GetString("The player path has not been created."));

            StringBuilder builder = new StringBuilder();
            builder.AppendLine(ServiceSignature);
            builder.AppendLine();
            builder.AppendLine("Service_Definition (");
            builder.AppendLine("\tSerial ( 1 )");
            builder.AppendLine("\tName ( " + Quote(document.Name) + " )");
            builder.AppendLine("\tTrain_Config ( " + Quote(document.ConsistName) + " )");
            builder.AppendLine("\tPathID ( " + Quote(document.PathId) + " )");
            builder.AppendLine("\tMaxWheelAcceleration ( 0 )");
            // The player's efficiency is fixed here, while traffic services take theirs from the
            // service object.
            builder.AppendLine("\tEfficiency ( 0.75 )");
            builder.AppendLine("\tTimeTable (");
            builder.AppendLine("\t\tStartingSpeed ( " + document.StartingSpeed.ToString(CultureInfo.InvariantCulture) + " )");
            builder.AppendLine("\t\tEndingSpeed ( 0 )");
            builder.AppendLine("\t\tStartInWorld ( 0 )");
            builder.AppendLine("\t\tEndInWorld ( 0 )");
            // Writes one StationStop block per stop, in list order. An empty list leaves a
            // TimeTable that holds only the speed and world entries.
            foreach (ActivityStationStop stop in document.PlayerStops)
            {
                builder.AppendLine("\t\tStationStop (");
                builder.AppendLine("\t\t\tPlatformStartID ( " + stop.PlatformStartId.ToString(CultureInfo.InvariantCulture) + " )");
                // The "0.###" format keeps at most three decimals and drops trailing zeros: 1234.5
                // gives "1234.5", 12.0 gives "12" and 0.12345 gives "0.123".
                builder.AppendLine("\t\t\tDistanceDownPath ( " + stop.DistanceDownPathM.ToString("0.###", CultureInfo.InvariantCulture) + " )");
                builder.AppendLine("\t\t\tSkipCount ( " + stop.SkipCount.ToString(CultureInfo.InvariantCulture) + " )");
                builder.AppendLine("\t\t)");
            }
            builder.AppendLine("\t)");
            builder.AppendLine(")");

            // For a bare file name, GetDirectoryName returns empty, so no folder is created and
            // the file is written relative to the current directory.
            string directory = Path.GetDirectoryName(targetFile);
            if (!string.IsNullOrWhiteSpace(directory))
                Directory.CreateDirectory(directory);
            // Overwrites any existing file. Encoding.Unicode writes UTF-16 little-endian with a
            // byte-order mark.
            File.WriteAllText(targetFile, builder.ToString(), Encoding.Unicode);
        }

        public static void SaveTrafficService(ActivityTrafficService service, string targetFile)
        {
            if (service == null) throw new ArgumentNullException(nameof(service));
            if (string.IsNullOrWhiteSpace(targetFile)) throw new ArgumentNullException(nameof(targetFile));
            if (string.IsNullOrWhiteSpace(service.ConsistName))
                throw new InvalidOperationException(TrackViewer.catalog.GetString("No AI consist is selected."));
            if (string.IsNullOrWhiteSpace(service.PathId))
                throw new InvalidOperationException(TrackViewer.catalog.GetString("The AI path has not been created."));

            StringBuilder builder = new StringBuilder();
            builder.AppendLine(ServiceSignature);
            builder.AppendLine();
            builder.AppendLine("Service_Definition (");
            builder.AppendLine("\tSerial ( 1 )");
            // Falls back to ServiceId when DisplayName is blank. If both are null, the name is
            // written as "".
            builder.AppendLine("\tName ( " + Quote(string.IsNullOrWhiteSpace(service.DisplayName) ? service.ServiceId : service.DisplayName) + " )");
            builder.AppendLine("\tTrain_Config ( " + Quote(service.ConsistName) + " )");
            builder.AppendLine("\tPathID ( " + Quote(service.PathId) + " )");
            builder.AppendLine("\tMaxWheelAcceleration ( 0 )");
            // With the same format, an efficiency of 0.8 is written as "0.8" and 0.75 as "0.75".
            builder.AppendLine("\tEfficiency ( " + service.Efficiency.ToString("0.###", CultureInfo.InvariantCulture) + " )");
            builder.AppendLine("\tTimeTable (");
            builder.AppendLine("\t\tStartingSpeed ( " + service.StartingSpeed.ToString(CultureInfo.InvariantCulture) + " )");
            builder.AppendLine("\t\tEndingSpeed ( 0 )");
            builder.AppendLine("\t\tStartInWorld ( 0 )");
            builder.AppendLine("\t\tEndInWorld ( 0 )");
            foreach (ActivityStationStop stop in service.Stops)
            {
                builder.AppendLine("\t\tStationStop (");
                builder.AppendLine("\t\t\tPlatformStartID ( " + stop.PlatformStartId.ToString(CultureInfo.InvariantCulture) + " )");
                builder.AppendLine("\t\t\tDistanceDownPath ( " + stop.DistanceDownPathM.ToString("0.###", CultureInfo.InvariantCulture) + " )");
                builder.AppendLine("\t\t\tSkipCount ( " + stop.SkipCount.ToString(CultureInfo.InvariantCulture) + " )");
                builder.AppendLine("\t\t)");
            }
            builder.AppendLine("\t)");
            builder.AppendLine(")");

            string directory = Path.GetDirectoryName(targetFile);
            if (!string.IsNullOrWhiteSpace(directory))
                Directory.CreateDirectory(directory);
            File.WriteAllText(targetFile, builder.ToString(), Encoding.Unicode);
        }

        /// <summary>
        /// Backslashes must be doubled before quotes are escaped. If the order were reversed, the
        /// backslash added for each quote would itself be doubled. For example, a"b\c becomes
        /// "a\"b\\c".
        /// </summary>
        static string Quote(string value)
        {
            if (value == null)
                value = string.Empty;
            value = value.Replace("\\", "\\\\").Replace("\"", "\\\"");
            return "\"" + value + "\"";
        }
    }
}
