/*
 * Holds one traffic service of an activity: its IDs, path, consist, start time, starting speed,
 * efficiency and its station stops. ListDisplayName builds the one-line summary used in lists.
 * Clone copies the service with each stop cloned. Fingerprint turns every field, stops included,
 * into one culture-independent string, so two states of a service can be compared as text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace NORVELIN.TrackViewer.ActivityEditing
{
    internal sealed class ActivityTrafficService
    {
        public int Uid { get; set; }
        public string ServiceId { get; set; }
        public string DisplayName { get; set; }
        public string PathId { get; set; }
        public string PathName { get; set; }
        public string PathStart { get; set; }
        public string PathEnd { get; set; }
        public string ConsistName { get; set; }
        public int StartTimeSeconds { get; set; }
        public int StartingSpeed { get; set; }
        public float Efficiency { get; set; }
        public bool OwnsPathFile { get; set; }
        /// <summary>
        /// Only the constructor assigns this list; Clone fills its copy's list through AddRange
        /// rather than replacing it.
        /// </summary>
        public List<ActivityStationStop> Stops { get; private set; }

        /// <summary>
        /// Strings start empty instead of null, Efficiency defaults to 0.75, and Stops is always a
        /// fresh list.
        /// </summary>
        public ActivityTrafficService()
        {
            ServiceId = string.Empty;
            DisplayName = string.Empty;
            PathId = string.Empty;
            PathName = string.Empty;
            PathStart = string.Empty;
            PathEnd = string.Empty;
            ConsistName = string.Empty;
            Efficiency = 0.75f;
            Stops = new List<ActivityStationStop>();
        }

        public string ListDisplayName
        {
            // Blank IDs get placeholder text; for example, 3725 s with no service ID gives
            // "01:02:05 | (no service) | ...". A null stop list counts as 0 stops.
            get { return string.Format(CultureInfo.CurrentCulture, TrackViewer.catalog.GetString("{0} | {1} | {2} | {3} | {4} stops"), FormatTime(StartTimeSeconds),
                string.IsNullOrWhiteSpace(ServiceId) ? TrackViewer.catalog.GetString("(no service)") : ServiceId,
                string.IsNullOrWhiteSpace(PathId) ? TrackViewer.catalog.GetString("(no path)") : PathId,
                string.IsNullOrWhiteSpace(ConsistName) ? TrackViewer.catalog.GetString("(no consist)") : ConsistName,
                Stops == null ? 0 : Stops.Count); }
        }

        public ActivityTrafficService Clone()
        {
            ActivityTrafficService copy = new ActivityTrafficService();
            copy.Uid = Uid;
            copy.ServiceId = ServiceId;
            copy.DisplayName = DisplayName;
            copy.PathId = PathId;
            copy.PathName = PathName;
            copy.PathStart = PathStart;
            copy.PathEnd = PathEnd;
            copy.ConsistName = ConsistName;
            copy.StartTimeSeconds = StartTimeSeconds;
            copy.StartingSpeed = StartingSpeed;
            copy.Efficiency = Efficiency;
            copy.OwnsPathFile = OwnsPathFile;
            // Each stop is replaced by its own Clone() result, so the copy does not share the
            // original's list; a null Stops gives the copy no stops.
            copy.Stops.AddRange((Stops ?? new List<ActivityStationStop>()).Select(delegate(ActivityStationStop s) { return s.Clone(); }));
            return copy;
        }

        public string Fingerprint()
        {
            // Fields are joined with "|" in a fixed order, with nulls as empty text and invariant
            // formatting, so the result does not depend on the user's locale. Floats use the "R"
            // format, so even tiny changes to Efficiency or a stop distance change the string.
            return string.Join("|", new string[] {
                Uid.ToString(CultureInfo.InvariantCulture), ServiceId ?? string.Empty, DisplayName ?? string.Empty,
                PathId ?? string.Empty, PathName ?? string.Empty, PathStart ?? string.Empty, PathEnd ?? string.Empty,
                ConsistName ?? string.Empty, StartTimeSeconds.ToString(CultureInfo.InvariantCulture),
                StartingSpeed.ToString(CultureInfo.InvariantCulture), Efficiency.ToString("R", CultureInfo.InvariantCulture),
                string.Join("~", (Stops ?? new List<ActivityStationStop>()).Select(delegate(ActivityStationStop stop) {
                // Each stop becomes six comma-joined numbers, and the stops are joined with "~"
                // inside the last "|" field.
                return string.Join(",", new string[] { stop.PlatformStartId.ToString(CultureInfo.InvariantCulture),
                    stop.DistanceDownPathM.ToString("R", CultureInfo.InvariantCulture),
                    stop.SkipCount.ToString(CultureInfo.InvariantCulture), stop.ArrivalTimeSeconds.ToString(CultureInfo.InvariantCulture), stop.DepartureTimeSeconds.ToString(CultureInfo.InvariantCulture),
                    stop.PassengerCount.ToString(CultureInfo.InvariantCulture) }); }))
            });
        }

        internal static string FormatTime(int seconds)
        {
            // Negative times are shown as 00:00:00.
            if (seconds < 0) { seconds = 0; }
            // Hours do not wrap at 24: 3725 s gives "01:02:05", and 90000 s gives "25:00:00".
            int h = seconds / 3600;
            int m = (seconds % 3600) / 60;
            int s = seconds % 60;
            return string.Format(CultureInfo.InvariantCulture, "{0:00}:{1:00}:{2:00}", h, m, s);
        }
    }
}
