/*
 * Holds the editable state of one activity for the track viewer's activity editor. A document is
 * built either from defaults by CreateNew or from an activity file by Load. Load parses the file,
 * copies the header values and fills the document's lists: player stops, traffic services, static
 * consists, restricted-speed and no-power zones, failed signals, failed level crossings and
 * events. It resolves service, path and consist details against the route as it goes, and keeps
 * the file's raw text and encoding alongside the parsed values. EditableFingerprint flattens the
 * edited values into one string, so two fingerprints taken at different times differ whenever one
 * of those values differs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using NORVELIN.Menu;
using Norvelin.Formats.Msts;

namespace NORVELIN.TrackViewer.ActivityEditing
{
    /// <summary>
    /// The constructor is private, so instances come only from CreateNew or Load, and every list is
    /// non-null from the start.
    /// </summary>
    internal sealed class ActivityDocument
    {
        /// <summary>
        /// Null for a document from CreateNew. DisplayName falls back to this file name when Name
        /// is blank.
        /// </summary>
        public string FilePath { get; set; }

        /// <summary>
        /// Set only by Load, from MstsActivityWriter.ReadTextSnapshot. It stays null for a document
        /// from CreateNew.
        /// </summary>
        public string OriginalText { get; set; }

        /// <summary>
        /// Load copies this from the text snapshot; CreateNew uses Encoding.Unicode, which is
        /// UTF-16 little-endian.
        /// </summary>
        public Encoding OriginalEncoding { get; set; }

        /// <summary>
        /// True only for documents from CreateNew.
        /// </summary>
        public bool IsNew { get; set; }

        /// <summary>
        /// CreateNew sets this to true and Load sets it to false; nothing else in this class
        /// changes it.
        /// </summary>
        public bool IsDirty { get; set; }

        /// <summary>
        /// CreateNew sets this to true. Load sets it to true only when the player service loads and
        /// its path resolves exactly on the route.
        /// </summary>
        public bool OwnsPlayerFiles { get; set; }

        /// <summary>
        /// Both factories start this at false, and nothing in this class sets it to true.
        /// </summary>
        public bool EventsDirty { get; set; }

        public string RouteId { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public string Briefing { get; set; }

        /// <summary>
        /// Empty when the loaded file has no player service definition.
        /// </summary>
        public string PlayerServiceName { get; set; }

        /// <summary>
        /// Load first takes this from the header, then replaces it with the player service's path
        /// when that service loads.
        /// </summary>
        public string PathId { get; set; }

        /// <summary>
        /// Load sets this only when the player service loads, so it can stay null;
        /// EditableFingerprint treats null as empty.
        /// </summary>
        public string ConsistName { get; set; }

        /// <summary>
        /// Load keeps these stops in the same order as the player traffic list in the file.
        /// </summary>
        public List<ActivityStationStop> PlayerStops { get; private set; }

        public List<ActivityRestrictedSpeedZoneInfo> RestrictedSpeedZones { get; private set; }

        public List<ActivityNoPowerZoneInfo> NoPowerZones { get; private set; }

        /// <summary>
        /// After Load, this holds distinct non-negative ids in file order, and it also contains
        /// every interlocking failed id.
        /// </summary>
        public List<int> FailedSignalIds { get; private set; }

        /// <summary>
        /// After Load, this set is a subset of FailedSignalIds, because each interlocking id is
        /// also added to that list.
        /// </summary>
        public HashSet<int> InterlockingFailedSignalIds { get; private set; }

        /// <summary>
        /// After Load, this holds distinct non-negative ids.
        /// </summary>
        public List<int> FailedLevelCrossingIds { get; private set; }

        /// <summary>
        /// Empty when the file has no traffic definition; the constructor keeps it from ever
        /// starting as null.
        /// </summary>
        public string TrafficName { get; set; }

        public List<ActivityTrafficService> TrafficServices { get; private set; }

        public List<ActivityStaticConsistInfo> StaticConsists { get; private set; }

        public List<ActivityEventInfo> Events { get; private set; }

        /// <summary>
        /// Starts at 32768. Load raises it above the highest static consist id it reads.
        /// </summary>
        public int NextActivityObjectUid { get; set; }

        /// <summary>
        /// After Load, this is one more than the highest event id, and never less than 1.
        /// </summary>
        public int NextEventId { get; set; }

        public int StartHour { get; set; }

        public int StartMinute { get; set; }

        public int StartSecond { get; set; }

        /// <summary>
        /// Defaults to 1 hour 0 minutes both for new documents and when the file's duration can't
        /// be parsed.
        /// </summary>
        public int DurationHours { get; set; }

        public int DurationMinutes { get; set; }

        /// <summary>
        /// Season, Weather and Difficulty hold the integer values of the header's enums.
        /// </summary>
        public int Season { get; set; }

        public int Weather { get; set; }

        public int WeatherAdv { get; set; }

        public int Difficulty { get; set; }

        public int StartingSpeed { get; set; }

        /// <summary>
        /// CreateNew sets this and the three fuel values to 100, and Workers to 0.
        /// </summary>
        public int Animals { get; set; }

        public int Workers { get; set; }

        public int FuelWater { get; set; }

        public int FuelCoal { get; set; }

        public int FuelDiesel { get; set; }

        /// <summary>
        /// Picks the first usable label: a non-blank Name, then the file name without its
        /// extension, then the localized "New activity".
        /// </summary>
        public string DisplayName
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(Name))
                {
                    return Name;
                }
                if (!string.IsNullOrWhiteSpace(FilePath))
                {
                    return System.IO.Path.GetFileNameWithoutExtension(FilePath);
                }
                return TrackViewer.catalog.GetString("New activity");
            }
        }

        /// <summary>
        /// Folds the three start fields into seconds after midnight. For 10:05:30 this gives 36000
        /// + 300 + 30 = 36330.
        /// </summary>
        public int StartTimeSeconds
        {
            get { return StartHour * 3600 + StartMinute * 60 + StartSecond; }
        }

        private ActivityDocument()
        {
            PlayerStops = new List<ActivityStationStop>();
            RestrictedSpeedZones = new List<ActivityRestrictedSpeedZoneInfo>();
            NoPowerZones = new List<ActivityNoPowerZoneInfo>();
            FailedSignalIds = new List<int>();
            InterlockingFailedSignalIds = new HashSet<int>();
            FailedLevelCrossingIds = new List<int>();
            TrafficServices = new List<ActivityTrafficService>();
            StaticConsists = new List<ActivityStaticConsistInfo>();
            Events = new List<ActivityEventInfo>();
            TrafficName = string.Empty;
            // Uses the same starting values that CreateNew assigns again.
            NextActivityObjectUid = 32768;
            NextEventId = 1;
        }

        /// <summary>
        /// Builds an unsaved document for the given route with default settings: start at 10:00:00,
        /// duration 1:00 and season 1. Throws ArgumentNullException when the route is null.
        /// </summary>
        public static ActivityDocument CreateNew(Route route)
        {
            if (route == null) throw new ArgumentNullException("route");
            var document = new ActivityDocument();
            document.IsNew = true;
            document.IsDirty = true;
            document.OwnsPlayerFiles = true;
            document.EventsDirty = false;
            document.RouteId = route.RouteID;
            document.Name = TrackViewer.catalog.GetString("New activity");
            // Description and Briefing default to a single space rather than an empty string; Load
            // uses the same fallback when the header values are null.
            document.Description = " ";
            document.Briefing = " ";
            document.PlayerServiceName = string.Empty;
            document.PathId = string.Empty;
            document.ConsistName = string.Empty;
            document.TrafficName = string.Empty;
            document.NextActivityObjectUid = 32768;
            document.NextEventId = 1;
            document.StartHour = 10;
            document.StartMinute = 0;
            document.StartSecond = 0;
            document.DurationHours = 1;
            document.DurationMinutes = 0;
            document.Season = 1;
            document.Weather = 0;
            document.WeatherAdv = 0;
            document.Difficulty = 0;
            document.StartingSpeed = 0;
            document.Animals = 100;
            document.Workers = 0;
            document.FuelWater = 100;
            document.FuelCoal = 100;
            document.FuelDiesel = 100;
            document.OriginalEncoding = Encoding.Unicode;
            return document;
        }

        /// <summary>
        /// Reads an activity file into a new clean document. Throws ArgumentNullException for a
        /// blank path or a null route, and InvalidDataException when the header or the file section
        /// is missing. Each section after the header is optional: a missing section leaves its list
        /// empty.
        /// </summary>
        public static ActivityDocument Load(string filePath, Route route, Folder installFolder)
        {
            if (string.IsNullOrWhiteSpace(filePath)) throw new ArgumentNullException("filePath");
            if (route == null) throw new ArgumentNullException("route");

            // The file is read twice: once as raw text and encoding, and once as a parsed
            // ActivityFile.
            MstsTextSnapshot textSnapshot = MstsActivityWriter.ReadTextSnapshot(filePath);
            ActivityFile file = new ActivityFile(filePath);
            if (file.Tr_Activity == null || file.Tr_Activity.Tr_Activity_Header == null || file.Tr_Activity.Tr_Activity_File == null)
            {
                throw new InvalidDataException(TrackViewer.catalog.GetString("The file does not contain a complete activity definition."));
            }

            Tr_Activity_Header header = file.Tr_Activity.Tr_Activity_Header;
            var document = new ActivityDocument();
            document.FilePath = filePath;
            document.OriginalText = textSnapshot.Text;
            document.OriginalEncoding = textSnapshot.Encoding;
            document.IsNew = false;
            document.IsDirty = false;
            document.OwnsPlayerFiles = false;
            document.EventsDirty = false;
            document.RouteId = header.RouteID;
            document.Name = header.Name ?? string.Empty;
            document.Description = header.Description ?? " ";
            document.Briefing = header.Briefing ?? " ";
            // A missing player service definition gives an empty name, and TryLoad below is then
            // called with that empty name.
            document.PlayerServiceName = (file.Tr_Activity.Tr_Activity_File.Player_Service_Definition == null) ? string.Empty : file.Tr_Activity.Tr_Activity_File.Player_Service_Definition.Name;
            document.PathId = header.PathID ?? string.Empty;
            // A null StartTime falls back to 10:00:00, the same start time that CreateNew uses.
            document.StartHour = (header.StartTime == null) ? 10 : header.StartTime.Hour;
            document.StartMinute = (header.StartTime == null) ? 0 : header.StartTime.Minute;
            document.StartSecond = (header.StartTime == null) ? 0 : header.StartTime.Second;
            document.Season = (int)header.Season;
            document.Weather = (int)header.Weather;
            document.WeatherAdv = header.ORTSANWeatherAdv;
            document.Difficulty = (int)header.Difficulty;
            document.StartingSpeed = header.StartingSpeed;
            document.Animals = header.Animals;
            document.Workers = header.Workers;
            document.FuelWater = header.FuelWater;
            document.FuelCoal = header.FuelCoal;
            document.FuelDiesel = header.FuelDiesel;
            document.NextActivityObjectUid = file.Tr_Activity.Tr_Activity_File.NextActivityObjectUID;

            int durationHours;
            int durationMinutes;
            // ParseDuration leaves 1 hour 0 minutes in place for whatever part of the duration it
            // can't read.
            ParseDuration(header.Duration, out durationHours, out durationMinutes);
            document.DurationHours = durationHours;
            document.DurationMinutes = durationMinutes;

            // When the named service loads, its path and consist replace the header's PathID.
            ActivityServiceInfo service = ActivityServiceInfo.TryLoad(route, document.PlayerServiceName);
            if (service != null)
            {
                document.PathId = service.PathId;
                document.ConsistName = service.ConsistName;
            }

            // Player stops take their passenger counts from the file's platform data, so the whole
            // activity file section is passed in.
            LoadPlayerStops(document, file.Tr_Activity.Tr_Activity_File, file.Tr_Activity.Tr_Activity_File.Player_Service_Definition);

            Traffic_Definition activityTraffic = file.Tr_Activity.Tr_Activity_File.Traffic_Definition;
            if (activityTraffic != null)
            {
                document.TrafficName = activityTraffic.Name ?? string.Empty;
                // Traffic services are loaded only when the activity names a traffic definition;
                // otherwise TrafficName stays empty and the list stays empty.
                LoadTrafficServices(document, route, file.Tr_Activity.Tr_Activity_File, activityTraffic);
            }

            // This needs PathId to be final, which is why it runs after the service lookup above.
            // A missing service makes it false without checking the path.
            document.OwnsPlayerFiles = service != null && ActivityPathResolver.TryGetPathExact(route, document.PathId, true) != null;

            ActivityObjects activityObjects = file.Tr_Activity.Tr_Activity_File.ActivityObjects;
            if (activityObjects != null && activityObjects.ActivityObjectList != null)
            {
                foreach (ActivityObject activityObject in activityObjects.ActivityObjectList)
                {
                    // FromActivityObject returns null for objects it doesn't turn into a static
                    // consist, and those objects are dropped.
                    ActivityStaticConsistInfo staticConsist = ActivityStaticConsistInfo.FromActivityObject(installFolder, activityObject);
                    if (staticConsist != null)
                    {
                        document.StaticConsists.Add(staticConsist);
                    }
                }
                if (document.StaticConsists.Count > 0)
                {
                    // Keeps new ids from colliding with loaded ones. For example, with 32768 in
                    // the file and static ids 32768 and 32770, the counter becomes 32771.
                    var maxStaticId = document.StaticConsists.Max(item => item.Id);
                    if (document.NextActivityObjectUid <= maxStaticId)
                    {
                        document.NextActivityObjectUid = maxStaticId + 1;
                    }
                }
            }

            ActivityRestrictedSpeedZones restrictedZones = file.Tr_Activity.Tr_Activity_File.ActivityRestrictedSpeedZones;
            if (restrictedZones != null && restrictedZones.ActivityRestrictedSpeedZoneList != null)
            {
                foreach (ActivityRestrictedSpeedZone zone in restrictedZones.ActivityRestrictedSpeedZoneList)
                {
                    // Zones without both positions are skipped rather than given default
                    // positions.
                    if (zone == null || zone.StartPosition == null || zone.EndPosition == null) continue;
                    // The speed is multiplied by 3.6 (metres per second to kilometres per hour)
                    // and rounded, so 25 becomes 90; zero or negative speeds give 0. A
                    // non-positive warning position defaults to 700 m, and a blank location
                    // defaults to "default".
                    document.RestrictedSpeedZones.Add(new ActivityRestrictedSpeedZoneInfo
                    {
                        Start = new ActivityTrackPosition(zone.StartPosition.TileX, zone.StartPosition.TileZ, zone.StartPosition.X, zone.StartPosition.Z),
                        End = new ActivityTrackPosition(zone.EndPosition.TileX, zone.EndPosition.TileZ, zone.EndPosition.X, zone.EndPosition.Z),
                        SpeedKph = zone.RestrictedZoneSpeed > 0 ? (int)Math.Round(zone.RestrictedZoneSpeed * 3.6f) : 0,
                        WarningDistanceM = zone.RestrictedZoneWarningPosition > 0 ? (int)Math.Round(zone.RestrictedZoneWarningPosition) : 700,
                        Location = string.IsNullOrWhiteSpace(zone.RestrictedZoneLocation) ? "default" : zone.RestrictedZoneLocation
                    });
                }
            }

            ActivityNoPowerZones noPowerZones = file.Tr_Activity.Tr_Activity_File.ActivityNoPowerZones;
            if (noPowerZones != null && noPowerZones.ActivityNoPowerZoneList != null)
            {
                foreach (ActivityNoPowerZone zone in noPowerZones.ActivityNoPowerZoneList)
                {
                    if (zone == null || zone.StartPosition == null || zone.EndPosition == null) continue;
                    // A positive warning position turns the warning on and becomes its distance.
                    // Otherwise the warning is off and the distance is stored as 500 m.
                    document.NoPowerZones.Add(new ActivityNoPowerZoneInfo
                    {
                        Start = new ActivityTrackPosition(zone.StartPosition.TileX, zone.StartPosition.TileZ, zone.StartPosition.X, zone.StartPosition.Z),
                        End = new ActivityTrackPosition(zone.EndPosition.TileX, zone.EndPosition.TileZ, zone.EndPosition.X, zone.EndPosition.Z),
                        WarningEnabled = zone.WarningPosition > 0,
                        WarningDistanceM = zone.WarningPosition > 0 ? (int)Math.Round(zone.WarningPosition) : 500,
                        Bidirectional = zone.Bidirectional
                    });
                }
            }

            ActivityFailedSignals failedSignals = file.Tr_Activity.Tr_Activity_File.ActivityFailedSignals;
            if (failedSignals != null && failedSignals.FailedSignalList != null)
            {
                foreach (int id in failedSignals.FailedSignalList)
                {
                    // Negative ids and repeated ids are dropped, and the first occurrence keeps
                    // its place.
                    if (id >= 0 && !document.FailedSignalIds.Contains(id)) document.FailedSignalIds.Add(id);
                }
                if (failedSignals.InterlockingFailedSignalList != null)
                {
                    foreach (int id in failedSignals.InterlockingFailedSignalList)
                    {
                        // Each non-negative interlocking id goes into both collections, and the
                        // HashSet ignores repeats.
                        if (id < 0) continue;
                        if (!document.FailedSignalIds.Contains(id)) document.FailedSignalIds.Add(id);
                        document.InterlockingFailedSignalIds.Add(id);
                    }
                }
            }

            ActivityFailedLevelCrossings failedCrossings = file.Tr_Activity.Tr_Activity_File.ActivityFailedLevelCrossings;
            if (failedCrossings != null && failedCrossings.FailedLevelCrossingList != null)
            {
                foreach (int id in failedCrossings.FailedLevelCrossingList)
                {
                    // Negative and duplicate crossing ids are dropped.
                    if (id >= 0 && !document.FailedLevelCrossingIds.Contains(id)) document.FailedLevelCrossingIds.Add(id);
                }
            }

            Events events = file.Tr_Activity.Tr_Activity_File.Events;
            if (events != null && events.EventList != null)
            {
                foreach (Event eventItem in events.EventList)
                {
                    // Events that FromMsts can't convert come back null and are skipped.
                    ActivityEventInfo info = ActivityEventInfo.FromMsts(eventItem);
                    if (info == null) continue;
                    document.Events.Add(info);
                }
                if (document.Events.Count > 0)
                {
                    // With event ids 3 and 7 the counter becomes 8; if every id is 0 or negative
                    // it becomes 1.
                    document.NextEventId = Math.Max(1, document.Events.Max(item => item == null ? 0 : item.Id) + 1);
                }
            }

            return document;
        }

        /// <summary>
        /// Turns the player service's traffic list into PlayerStops. It does nothing when the
        /// player service or its traffic definition is missing.
        /// </summary>
        private static void LoadPlayerStops(ActivityDocument document, Tr_Activity_File activityFile, Player_Service_Definition player)
        {
            if (document == null || player == null || player.Player_Traffic_Definition == null) return;

            // Maps each platform id to its waiting-passenger count. When a platform id repeats,
            // the later entry wins.
            var passengerCountByPlatform = new Dictionary<int, int>();
            if (activityFile != null && activityFile.PlatformNumPassengersWaiting != null && activityFile.PlatformNumPassengersWaiting.PlatformDataList != null)
            {
                foreach (PlatformData item in activityFile.PlatformNumPassengersWaiting.PlatformDataList)
                {
                    if (item != null) passengerCountByPlatform[item.Id] = item.PassengerCount;
                }
            }

            foreach (Player_Traffic_Item traffic in player.Player_Traffic_Definition.Player_Traffic_List)
            {
                if (traffic == null) continue;
                int passengerCount;
                // A platform with no passenger data gets a count of 0.
                if (!passengerCountByPlatform.TryGetValue(traffic.PlatformStartID, out passengerCount)) passengerCount = 0;
                // Player stops always get a SkipCount of 0. Times keep only the time of day,
                // rounded to whole seconds, so 08:15:30 becomes 29730.
                document.PlayerStops.Add(new ActivityStationStop
                {
                    PlatformStartId = traffic.PlatformStartID,
                    DistanceDownPathM = traffic.DistanceDownPath,
                    SkipCount = 0,
                    ArrivalTimeSeconds = (int)Math.Round(traffic.ArrivalTime.TimeOfDay.TotalSeconds),
                    DepartureTimeSeconds = (int)Math.Round(traffic.DepartTime.TimeOfDay.TotalSeconds),
                    PassengerCount = passengerCount
                });
            }
        }

        /// <summary>
        /// Builds one ActivityTrafficService for each named service in the activity's traffic
        /// definition. Details come from the route's .srv file, the resolved path and the matching
        /// entry in the traffic file. Entries that are null or have a blank name are skipped.
        /// </summary>
        private static void LoadTrafficServices(ActivityDocument document, Route route, Tr_Activity_File activityFile, Traffic_Definition activityTraffic)
        {
            if (document == null || route == null || activityTraffic == null || activityTraffic.ServiceDefinitionList == null) return;

            // This is the same platform-to-passenger map that LoadPlayerStops builds, read from
            // the same file section.
            var passengerCountByPlatform = new Dictionary<int, int>();
            if (activityFile != null && activityFile.PlatformNumPassengersWaiting != null && activityFile.PlatformNumPassengersWaiting.PlatformDataList != null)
            {
                foreach (PlatformData item in activityFile.PlatformNumPassengersWaiting.PlatformDataList)
                {
                    if (item != null) passengerCountByPlatform[item.Id] = item.PassengerCount;
                }
            }

            // Stays null when the traffic file or its definition wasn't loaded; stops then come
            // only from the activity's service list.
            List<Traffic_Service_Definition> trafficItems = null;
            if (activityTraffic.TrafficFile != null && activityTraffic.TrafficFile.TrafficDefinition != null)
            {
                trafficItems = activityTraffic.TrafficFile.TrafficDefinition.TrafficItems;
            }

            foreach (Service_Definition actService in activityTraffic.ServiceDefinitionList)
            {
                if (actService == null || string.IsNullOrWhiteSpace(actService.Name)) continue;

                // The service file is looked up as <route path>/SERVICES/<service name>.srv.
                var serviceFilePath = System.IO.Path.Combine(route.Path, "SERVICES", actService.Name + ".srv");
                ServiceFile serviceFile = null;
                // A missing file, or any exception while parsing it, leaves serviceFile null. The
                // service is still added, using only the activity's own values.
                try
                {
                    if (File.Exists(serviceFilePath)) serviceFile = new ServiceFile(serviceFilePath);
                }
                catch
                {
                }

                NORVELIN.Menu.Path path = null;
                if (serviceFile != null && !string.IsNullOrWhiteSpace(serviceFile.PathID))
                {
                    path = ActivityPathResolver.TryGetPathExact(route, serviceFile.PathID, true);
                }

                Traffic_Service_Definition trafficDefinition = null;
                if (trafficItems != null)
                {
                    // The preferred match has the same name (ignoring case) and the same start
                    // time; if none exists, the first entry with that name is used whatever its
                    // time.
                    trafficDefinition = trafficItems.FirstOrDefault(item => item != null && string.Equals(item.Service_Definition, actService.Name, StringComparison.OrdinalIgnoreCase) && item.Time == actService.Time);
                    if (trafficDefinition == null)
                    {
                        trafficDefinition = trafficItems.FirstOrDefault(item => item != null && string.Equals(item.Service_Definition, actService.Name, StringComparison.OrdinalIgnoreCase));
                    }
                }

                // The first entry in the activity's service list sets the efficiency when present.
                // Otherwise the service file's value is used, and 0.75 when there is no service
                // file either.
                float efficiency = serviceFile != null ? serviceFile.Efficiency : 0.75f;
                if (actService.ServiceList != null && actService.ServiceList.Count > 0)
                {
                    efficiency = actService.ServiceList[0].Efficiency;
                }

                // Each text field falls back to an empty string. DisplayName prefers the service
                // file's name over the activity's service name.
                var service = new ActivityTrafficService
                {
                    Uid = actService.UiD,
                    ServiceId = actService.Name ?? string.Empty,
                    DisplayName = serviceFile == null ? (actService.Name ?? string.Empty) : (serviceFile.Name ?? actService.Name ?? string.Empty),
                    PathId = serviceFile == null ? string.Empty : (serviceFile.PathID ?? string.Empty),
                    PathName = path == null ? string.Empty : (path.Name ?? string.Empty),
                    PathStart = path == null ? string.Empty : (path.Start ?? string.Empty),
                    PathEnd = path == null ? string.Empty : (path.End ?? string.Empty),
                    ConsistName = serviceFile == null ? string.Empty : (serviceFile.Train_Config ?? string.Empty),
                    StartTimeSeconds = actService.Time,
                    StartingSpeed = serviceFile == null || serviceFile.TimeTable == null ? 0 : (int)Math.Round(serviceFile.TimeTable.InitialSpeed),
                    Efficiency = efficiency
                };

                // Stops from the traffic file are preferred because they carry real arrival and
                // departure times. The fallback service-list stops get the service start time as
                // both their arrival and departure.
                if (trafficDefinition != null && trafficDefinition.TrafficDetails != null && trafficDefinition.TrafficDetails.Count > 0)
                {
                    foreach (Traffic_Traffic_Item item in trafficDefinition.TrafficDetails)
                    {
                        if (item == null) continue;
                        int passengerCount;
                        if (!passengerCountByPlatform.TryGetValue(item.PlatformStartID, out passengerCount)) passengerCount = 0;
                        service.Stops.Add(new ActivityStationStop
                        {
                            PlatformStartId = item.PlatformStartID,
                            DistanceDownPathM = item.DistanceDownPath,
                            SkipCount = item.SkipCount,
                            ArrivalTimeSeconds = item.ArrivalTime,
                            DepartureTimeSeconds = item.DepartTime,
                            PassengerCount = passengerCount
                        });
                    }
                }
                else if (actService.ServiceList != null)
                {
                    foreach (Service_Item item in actService.ServiceList)
                    {
                        if (item == null) continue;
                        int passengerCount;
                        if (!passengerCountByPlatform.TryGetValue(item.PlatformStartID, out passengerCount)) passengerCount = 0;
                        service.Stops.Add(new ActivityStationStop
                        {
                            PlatformStartId = item.PlatformStartID,
                            DistanceDownPathM = item.DistanceDownPath,
                            SkipCount = item.SkipCount,
                            ArrivalTimeSeconds = actService.Time,
                            DepartureTimeSeconds = actService.Time,
                            PassengerCount = passengerCount
                        });
                    }
                }

                // The service is added even when neither its file nor its path could be resolved.
                document.TrafficServices.Add(service);
            }
        }

        /// <summary>
        /// Copies the chosen service's name, path and consist into the document. A null service
        /// changes nothing, and neither OwnsPlayerFiles nor IsDirty is touched.
        /// </summary>
        public void ApplyService(ActivityServiceInfo service)
        {
            if (service == null) return;
            PlayerServiceName = service.Name;
            PathId = service.PathId;
            ConsistName = service.ConsistName;
        }

        /// <summary>
        /// Joins the edited values into one string. Top-level fields are separated by U+001F, list
        /// items by U+001E, fields inside an item by "|", and ids by ",". Numbers use the invariant
        /// culture, and floats use the "R" round-trip format, so the text doesn't depend on locale
        /// and any float change shows. Interlocking and crossing ids are sorted, so their order
        /// doesn't matter, but FailedSignalIds keeps list order. Null static consists, no-power
        /// zones and events give empty segments. FilePath, the original text and encoding, and the
        /// state flags are not included.
        /// </summary>
        public string EditableFingerprint()
        {
            return string.Join("\u001F", new string[]
            {
                RouteId ?? string.Empty,
                Name ?? string.Empty,
                Description ?? string.Empty,
                Briefing ?? string.Empty,
                PlayerServiceName ?? string.Empty,
                PathId ?? string.Empty,
                ConsistName ?? string.Empty,
                StartHour.ToString(System.Globalization.CultureInfo.InvariantCulture),
                StartMinute.ToString(System.Globalization.CultureInfo.InvariantCulture),
                StartSecond.ToString(System.Globalization.CultureInfo.InvariantCulture),
                DurationHours.ToString(System.Globalization.CultureInfo.InvariantCulture),
                DurationMinutes.ToString(System.Globalization.CultureInfo.InvariantCulture),
                Season.ToString(System.Globalization.CultureInfo.InvariantCulture),
                Weather.ToString(System.Globalization.CultureInfo.InvariantCulture),
                Difficulty.ToString(System.Globalization.CultureInfo.InvariantCulture),
                StartingSpeed.ToString(System.Globalization.CultureInfo.InvariantCulture),
                Animals.ToString(System.Globalization.CultureInfo.InvariantCulture),
                Workers.ToString(System.Globalization.CultureInfo.InvariantCulture),
                FuelWater.ToString(System.Globalization.CultureInfo.InvariantCulture),
                FuelCoal.ToString(System.Globalization.CultureInfo.InvariantCulture),
                FuelDiesel.ToString(System.Globalization.CultureInfo.InvariantCulture),
                string.Join("\u001E", PlayerStops.Select(stop => string.Join("|",
                    stop.PlatformStartId.ToString(System.Globalization.CultureInfo.InvariantCulture),
                    stop.DistanceDownPathM.ToString("R", System.Globalization.CultureInfo.InvariantCulture),
                    stop.SkipCount.ToString(System.Globalization.CultureInfo.InvariantCulture),
                    stop.ArrivalTimeSeconds.ToString(System.Globalization.CultureInfo.InvariantCulture),
                    stop.DepartureTimeSeconds.ToString(System.Globalization.CultureInfo.InvariantCulture),
                    stop.PassengerCount.ToString(System.Globalization.CultureInfo.InvariantCulture)))),
                TrafficName ?? string.Empty,
                string.Join("\u001E", TrafficServices.Select(service => service.Fingerprint())),
                NextActivityObjectUid.ToString(System.Globalization.CultureInfo.InvariantCulture),
                string.Join("\u001E", StaticConsists.Select(item => item == null ? string.Empty : string.Join("|",
                    item.Id.ToString(System.Globalization.CultureInfo.InvariantCulture),
                    item.Direction.ToString(System.Globalization.CultureInfo.InvariantCulture),
                    item.Position == null ? string.Empty : item.Position.TileX.ToString(System.Globalization.CultureInfo.InvariantCulture),
                    item.Position == null ? string.Empty : item.Position.TileZ.ToString(System.Globalization.CultureInfo.InvariantCulture),
                    item.Position == null ? string.Empty : item.Position.X.ToString("R", System.Globalization.CultureInfo.InvariantCulture),
                    item.Position == null ? string.Empty : item.Position.Z.ToString("R", System.Globalization.CultureInfo.InvariantCulture),
                    item.Consist == null ? string.Empty : item.Consist.Name
                ))),
                string.Join("\u001E", RestrictedSpeedZones.Select(zone => string.Join("|",
                    zone.Start.TileX.ToString(System.Globalization.CultureInfo.InvariantCulture),
                    zone.Start.TileZ.ToString(System.Globalization.CultureInfo.InvariantCulture),
                    zone.Start.X.ToString("R", System.Globalization.CultureInfo.InvariantCulture),
                    zone.Start.Z.ToString("R", System.Globalization.CultureInfo.InvariantCulture),
                    zone.End.TileX.ToString(System.Globalization.CultureInfo.InvariantCulture),
                    zone.End.TileZ.ToString(System.Globalization.CultureInfo.InvariantCulture),
                    zone.End.X.ToString("R", System.Globalization.CultureInfo.InvariantCulture),
                    zone.End.Z.ToString("R", System.Globalization.CultureInfo.InvariantCulture),
                    zone.SpeedKph.ToString(System.Globalization.CultureInfo.InvariantCulture),
                    zone.WarningDistanceM.ToString(System.Globalization.CultureInfo.InvariantCulture),
                    zone.Location ?? string.Empty))),
                string.Join("\u001E", NoPowerZones.Select(zone => zone == null || zone.Start == null || zone.End == null ? string.Empty : string.Join("|",
                    zone.Start.TileX.ToString(System.Globalization.CultureInfo.InvariantCulture),
                    zone.Start.TileZ.ToString(System.Globalization.CultureInfo.InvariantCulture),
                    zone.Start.X.ToString("R", System.Globalization.CultureInfo.InvariantCulture),
                    zone.Start.Z.ToString("R", System.Globalization.CultureInfo.InvariantCulture),
                    zone.End.TileX.ToString(System.Globalization.CultureInfo.InvariantCulture),
                    zone.End.TileZ.ToString(System.Globalization.CultureInfo.InvariantCulture),
                    zone.End.X.ToString("R", System.Globalization.CultureInfo.InvariantCulture),
                    zone.End.Z.ToString("R", System.Globalization.CultureInfo.InvariantCulture),
                    zone.WarningEnabled ? "1" : "0",
                    zone.WarningDistanceM.ToString(System.Globalization.CultureInfo.InvariantCulture)))),
                string.Join(",", FailedSignalIds.Select(id => id.ToString(System.Globalization.CultureInfo.InvariantCulture))),
                string.Join(",", InterlockingFailedSignalIds.OrderBy(id => id).Select(id => id.ToString(System.Globalization.CultureInfo.InvariantCulture))),
                string.Join(",", FailedLevelCrossingIds.OrderBy(id => id).Select(id => id.ToString(System.Globalization.CultureInfo.InvariantCulture))),
                NextEventId.ToString(System.Globalization.CultureInfo.InvariantCulture),
                string.Join("\u001E", Events.Select(item => item == null ? string.Empty : item.Fingerprint()))
            });
        }

        /// <summary>
        /// Starts from 1 hour 0 minutes, then overwrites each part that parses from the duration's
        /// formatted text split on ':'. "02:30" gives 2 and 30. A part that doesn't parse keeps its
        /// default, and text with fewer than two parts keeps both defaults.
        /// </summary>
        private static void ParseDuration(Duration duration, out int hours, out int minutes)
        {
            hours = 1;
            minutes = 0;
            if (duration == null) return;
            string[] split = duration.FormattedDurationTime().Split(':');
            if (split.Length >= 2)
            {
                int parsed;
                if (int.TryParse(split[0], System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out parsed))
                {
                    hours = parsed;
                }
                if (int.TryParse(split[1], System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out parsed))
                {
                    minutes = parsed;
                }
            }
        }
    }
}
