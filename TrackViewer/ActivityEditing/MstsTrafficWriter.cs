/*
 * Turns an activity document's traffic services into nested parenthesized text and writes it to
 * disk as UTF-16. Save checks its inputs, writes a header, then a Traffic_Definition block with
 * one Service_Definition per service and five lines per stop, then creates the folder and writes
 * the file; Quote escapes the string identifiers.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;

namespace NORVELIN.TrackViewer.ActivityEditing
{
    internal static class MstsTrafficWriter
    {
        private const string TrafficSignature = "SIMISA@@@@@@@@@@JINX0f0t______";

        public static void Save(ActivityDocument document, string targetFile)
        {
            if (document == null) throw new ArgumentNullException("document");
            if (string.IsNullOrWhiteSpace(targetFile)) throw new ArgumentNullException("targetFile");

            // This check runs before any output is built, so a traffic file with no name is never
            // written.
            if (string.IsNullOrWhiteSpace(document.TrafficName))
            {
                throw new InvalidOperationException(TrackViewer.catalog.GetString("Traffic ID is empty."));
            }

            var sb = new StringBuilder();
            sb.AppendLine(TrafficSignature);
            sb.AppendLine();
            sb.AppendLine("Traffic_Definition ( " + Quote(document.TrafficName));
            sb.AppendLine("\tSerial ( 1 )");

            foreach (var service in document.TrafficServices)
            {
                // The invariant culture keeps numbers free of locale separators; this block stays
                // open until the closing line below.
                sb.AppendLine("\tService_Definition ( " + Quote(service.ServiceId) + " " + service.StartTimeSeconds.ToString(CultureInfo.InvariantCulture));

                foreach (var stop in service.Stops)
                {
                    sb.AppendLine("\t\tArrivalTime ( " + stop.ArrivalTimeSeconds.ToString(CultureInfo.InvariantCulture) + " )");
                    sb.AppendLine("\t\tDepartTime ( " + stop.DepartureTimeSeconds.ToString(CultureInfo.InvariantCulture) + " )");
                    sb.AppendLine("\t\tSkipCount ( " + stop.SkipCount.ToString(CultureInfo.InvariantCulture) + " )");
                    // "0.###" keeps at most three decimals and drops trailing zeros, e.g. 12.34567
                    // gives "12.346" and 7.0 gives "7".
                    sb.AppendLine("\t\tDistanceDownPath ( " + stop.DistanceDownPathM.ToString("0.###", CultureInfo.InvariantCulture) + " )");
                    sb.AppendLine("\t\tPlatformStartID ( " + stop.PlatformStartId.ToString(CultureInfo.InvariantCulture) + " )");
                }

                sb.AppendLine("\t)");
            }

            sb.AppendLine(")");

            // A bare file name gives an empty directory, so nothing is created and the file lands
            // in the current directory.
            var dir = Path.GetDirectoryName(targetFile);
            if (!string.IsNullOrWhiteSpace(dir))
            {
                Directory.CreateDirectory(dir);
            }

            // Encoding.Unicode writes UTF-16 little-endian with a byte-order mark, replacing any
            // existing file.
            File.WriteAllText(targetFile, sb.ToString(), Encoding.Unicode);
        }

        private static string Quote(string value)
        {
            if (value == null)
            {
                value = string.Empty;
            }

            // Backslashes are doubled first, so the backslash added for a quote isn't doubled
            // again: a"b\c becomes "a\"b\\c".
            value = value.Replace("\\", "\\\\").Replace("\"", "\\\"");
            return "\"" + value + "\"";
        }
    }
}
