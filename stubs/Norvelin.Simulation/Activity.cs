// Stands in for the running activity of the simulator core: it wraps the activity file's events;
// the stand-in places no failed-crossing speed posts or no-power markers.
using System.Collections.Generic;
using Norvelin.Formats.Msts;
using NORVELIN.Common;

namespace Norvelin.Simulation
{
    public class Activity
    {
        public List<EventWrapper> EventList = new List<EventWrapper>();
        public List<FailedLevelCrossingSpeedDiagnosticItem> FailedLevelCrossingSpeedDiagnostics = new List<FailedLevelCrossingSpeedDiagnosticItem>();
        public List<TempNoPowerZoneItem> TempNoPowerZoneItems = new List<TempNoPowerZoneItem>();
        /// <summary>Clock time the activity started at.</summary>
        public double? StartTimeS;

        public Activity(ActivityFile file, double startTimeS)
        {
            StartTimeS = startTimeS;
            var events = file.Tr_Activity.Tr_Activity_File.Events;
            if (events != null)
                foreach (var parsed in events.EventList)
                    EventList.Add(new EventWrapper { ParsedObject = parsed, OriginalActivationLevel = parsed.Activation_Level });
        }

        /// <summary>An invisible speed post of a failed level crossing.</summary>
        public class FailedLevelCrossingSpeedDiagnosticItem
        {
            public string GroupItemIds = "", Role = "";
            public uint TrItemId;
            public int TrackNodeIndex;
            public float? TrackNodeOffsetM;
            public int TileX, TileZ;
            public float X, Y, Z, Angle;
            public bool IsResume;
            public int SpeedInd;
        }

        /// <summary>A marker board of a temporary no-power zone.</summary>
        public class TempNoPowerZoneItem
        {
            public string Kind = "";
            public WorldPosition WorldPosition = new WorldPosition();
            public float DiagnosticTravellerRotY;
            public bool DiagnosticReverseTravel, DiagnosticWarningExtraFlip;
        }
    }

    public class EventWrapper
    {
        public Event ParsedObject;
        public int OriginalActivationLevel;
        public int TimesTriggered;
        public bool IsDisabled;
    }
}
