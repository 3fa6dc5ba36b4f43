/*
 * Holds the editable in-memory models for activity editing, built from parsed MSTS objects and
 * route folders. GetServices scans a route's SERVICES folder and keeps only services whose path
 * ActivityPathResolver finds as a player path. Events load through a FromMsts chain: an Event
 * builds its outcomes, and the outcomes build their weather, sound and AI-restart parts, each
 * returning null for a null source. Clone gives deep copies that can be edited apart from the
 * original. Fingerprint flattens a model into one string for comparison, and the DisplayName
 * properties build localized text through TrackViewer.catalog.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Resources;
using System.Text;
using NorvelinMenu = global::NORVELIN.Menu;
using MstsFormats = global::Norvelin.Formats.Msts;

namespace NORVELIN.TrackViewer.ActivityEditing
{
    /// <summary>
    /// The constructor is private, so instances come only from GetServices or TryLoad, and the
    /// private setters are filled only there.
    /// </summary>
    internal sealed class ActivityServiceInfo
    {
        private ActivityServiceInfo()
        {
        }

        public string Name { get; private set; }
        public string FilePath { get; private set; }
        public string PathId { get; private set; }
        public string ConsistName { get; private set; }

        /// <summary>
        /// Appends a path segment and a consist segment to Name, each only when its value is not
        /// blank. With untranslated catalog strings, Name "Freight1", PathId "P1" and an empty
        /// consist give "Freight1 | path: P1".
        /// </summary>
        public string DisplayName
        {
            get
            {
                var parts = Name;
                if (!string.IsNullOrWhiteSpace(PathId))
                {
                    parts += TrackViewer.catalog.GetString(" | path: ") + PathId;
                }
                if (!string.IsNullOrWhiteSpace(ConsistName))
                {
                    parts += TrackViewer.catalog.GetString(" | consist: ") + ConsistName;
                }
                return parts;
            }
        }

        /// <summary>
        /// Returns an empty list for a null route or a missing route.Path/SERVICES folder. Each
        /// *.srv file is parsed and kept only when it has a path ID that resolves to a player path.
        /// Any exception while parsing or resolving drops only that file, and the scan goes on. The
        /// result is sorted by file name, ignoring case, under the current culture.
        /// </summary>
        public static List<ActivityServiceInfo> GetServices(NorvelinMenu.Route route)
        {
            var result = new List<ActivityServiceInfo>();
            if (route == null)
            {
                return result;
            }

            var servicesPath = System.IO.Path.Combine(route.Path, "SERVICES");
            if (!Directory.Exists(servicesPath))
            {
                return result;
            }

            foreach (var file in Directory.GetFiles(servicesPath, "*.srv"))
            {
                try
                {
                    var service = new MstsFormats.ServiceFile(file);
                    // A blank path ID is skipped before resolution, because TryGetPathExact would
                    // return null for it anyway.
                    if (string.IsNullOrWhiteSpace(service.PathID))
                    {
                        continue;
                    }

                    // allowNonPlayerPath is true, so the resolver does no player filtering of its
                    // own, and the IsPlayerPath check below decides instead.
                    var path = ActivityPathResolver.TryGetPathExact(route, service.PathID, allowNonPlayerPath: true);
                    if (path == null || !path.IsPlayerPath)
                    {
                        continue;
                    }

                    // PathID is already known to be non-blank here, so the empty-string fallback
                    // matters only for ConsistName.
                    result.Add(new ActivityServiceInfo
                    {
                        Name = System.IO.Path.GetFileNameWithoutExtension(file),
                        FilePath = file,
                        PathId = service.PathID ?? string.Empty,
                        ConsistName = service.Train_Config ?? string.Empty,
                    });
                }
                catch
                {
                }
            }

            return result.OrderBy(s => s.Name, StringComparer.CurrentCultureIgnoreCase).ToList();
        }

        /// <summary>
        /// Loads one service by its name without the .srv extension. Unlike GetServices, it does
        /// not resolve the path or require a player path. A null route, a blank name, a missing
        /// file or a parse exception each give null.
        /// </summary>
        public static ActivityServiceInfo TryLoad(NorvelinMenu.Route route, string serviceName)
        {
            if (route == null || string.IsNullOrWhiteSpace(serviceName))
            {
                return null;
            }

            var servicePath = System.IO.Path.Combine(route.Path, "SERVICES", serviceName + ".srv");
            if (!File.Exists(servicePath))
            {
                return null;
            }

            try
            {
                var service = new MstsFormats.ServiceFile(servicePath);
                return new ActivityServiceInfo
                {
                    Name = System.IO.Path.GetFileNameWithoutExtension(servicePath),
                    FilePath = servicePath,
                    PathId = service.PathID ?? string.Empty,
                    ConsistName = service.Train_Config ?? string.Empty,
                };
            }
            catch
            {
                return null;
            }
        }
    }

    /// <summary>
    /// Resolves a path ID to a route path object, first by the exact file location and then through
    /// the menu's own lookup.
    /// </summary>
    internal static class ActivityPathResolver
    {
        /// <summary>
        /// Trims the ID and strips one trailing ".pat" of any case, so " Main.PAT " becomes
        /// route.Path/PATHS/Main.pat. If that file exists, it returns the enumerated path whose
        /// FilePath matches it, ignoring case. If no match is found, or the enumeration throws, it
        /// falls back to NorvelinMenu.Path.GetPath and accepts that result only when its file
        /// exists. A null route or a blank ID gives null.
        /// </summary>
        public static NorvelinMenu.Path TryGetPathExact(NorvelinMenu.Route route, string pathId, bool allowNonPlayerPath)
        {
            if (route == null || string.IsNullOrWhiteSpace(pathId))
            {
                return null;
            }

            var wanted = pathId.Trim();
            if (wanted.EndsWith(".pat", StringComparison.OrdinalIgnoreCase))
            {
                wanted = wanted.Substring(0, wanted.Length - 4);
            }

            var directPath = System.IO.Path.Combine(route.Path, "PATHS", wanted + ".pat");
            if (File.Exists(directPath))
            {
                try
                {
                    // includeInvalidPaths is true, so a path file that fails validation can still
                    // be matched by its location.
                    foreach (var path in NorvelinMenu.Path.GetPaths(route, includeInvalidPaths: true))
                    {
                        if (path == null)
                        {
                            continue;
                        }

                        // The match compares whole path strings, so FilePath must be built in the
                        // same form as the Path.Combine result above.
                        if (!string.Equals(path.FilePath, directPath, StringComparison.OrdinalIgnoreCase))
                        {
                            continue;
                        }

                        // A direct match that is not a player path ends the search with null when
                        // non-player paths are not allowed; the fallback lookup is not tried.
                        if (!allowNonPlayerPath && !path.IsPlayerPath)
                        {
                            return null;
                        }

                        return path;
                    }
                }
                catch
                {
                }
            }

            // The fallback receives the original pathId, not the trimmed and stripped one, so
            // GetPath does its own matching.
            var resolved = NorvelinMenu.Path.GetPath(route, pathId, allowNonPlayerPath);
            if (resolved == null || !File.Exists(resolved.FilePath))
            {
                return null;
            }

            return resolved;
        }
    }

    /// <summary>
    /// Describes one wagon of a work order. FromMsts stores 0 as SidingId when the source wagon has
    /// none.
    /// </summary>
    internal sealed class ActivityEventWagonReference
    {
        public uint Uid { get; set; }
        public uint SidingId { get; set; }
        public string Description { get; set; }

        /// <summary>
        /// Every member is a number or an immutable string, so copying the three values gives an
        /// independent copy.
        /// </summary>
        public ActivityEventWagonReference Clone()
        {
            return new ActivityEventWagonReference
            {
                Uid = Uid,
                SidingId = SidingId,
                Description = Description,
            };
        }
    }

    /// <summary>
    /// Holds one weather change as public fields, each value paired with a transition time in
    /// seconds. Every field starts at -1, and FromMsts overwrites all of them with the source
    /// values.
    /// </summary>
    internal sealed class ActivityWeatherChangeInfo
    {
        public float Overcast = -1.0f;
        public int OvercastTransitionTimeS = -1;
        public float Fog = -1.0f;
        public int FogTransitionTimeS = -1;
        public float PrecipitationIntensity = -1.0f;
        public int PrecipitationIntensityTransitionTimeS = -1;
        public float PrecipitationLiquidity = -1.0f;
        public int PrecipitationLiquidityTransitionTimeS = -1;
        public float FogDensity = -1.0f;
        public int FogDensityTransitionTimeS = -1;
        public float FogGroundLevel = -1.0f;
        public int FogGroundLevelTransitionTimeS = -1;

        /// <summary>
        /// Every member is a float or an int, so MemberwiseClone is enough to give a fully
        /// independent copy.
        /// </summary>
        public ActivityWeatherChangeInfo Clone()
        {
            return (ActivityWeatherChangeInfo)MemberwiseClone();
        }

        /// <summary>
        /// Copies each value and its transition time one to one; a null source gives null.
        /// </summary>
        public static ActivityWeatherChangeInfo FromMsts(MstsFormats.NORVELINWeatherChange source)
        {
            if (source == null)
            {
                return null;
            }

            return new ActivityWeatherChangeInfo
            {
                Overcast = source.NORVELINOvercast,
                OvercastTransitionTimeS = source.NORVELINOvercastTransitionTimeS,
                Fog = source.NORVELINFog,
                FogTransitionTimeS = source.NORVELINFogTransitionTimeS,
                PrecipitationIntensity = source.NORVELINPrecipitationIntensity,
                PrecipitationIntensityTransitionTimeS = source.NORVELINPrecipitationIntensityTransitionTimeS,
                PrecipitationLiquidity = source.NORVELINPrecipitationLiquidity,
                PrecipitationLiquidityTransitionTimeS = source.NORVELINPrecipitationLiquidityTransitionTimeS,
                FogDensity = source.NORVELINFogDensity,
                FogDensityTransitionTimeS = source.NORVELINFogDensityTransitionTimeS,
                FogGroundLevel = source.NORVELINFogGroundLevel,
                FogGroundLevelTransitionTimeS = source.NORVELINFogGroundLevelTransitionTimeS,
            };
        }
    }

    /// <summary>
    /// Holds a sound outcome: the file, its type, and a tile plus local X/Y/Z position.
    /// </summary>
    internal sealed class ActivitySoundInfo
    {
        public string FileName { get; set; }
        public MstsFormats.NORVELINActSoundFileTypes Type { get; set; }
        public bool HasLocation { get; set; }
        public int TileX { get; set; }
        public int TileZ { get; set; }
        public float X { get; set; }
        public float Y { get; set; }
        public float Z { get; set; }

        /// <summary>
        /// The members are numbers, an enum and an immutable string, so a shallow copy shares
        /// nothing that can change.
        /// </summary>
        public ActivitySoundInfo Clone()
        {
            return (ActivitySoundInfo)MemberwiseClone();
        }

        /// <summary>
        /// Keeps only the file-name part of the source path and drops any directories; a blank
        /// source name becomes an empty string. HasLocation is true only for the Location type, but
        /// the tile and coordinates are copied for every type.
        /// </summary>
        public static ActivitySoundInfo FromMsts(MstsFormats.ActivitySound source)
        {
            if (source == null)
            {
                return null;
            }

            return new ActivitySoundInfo
            {
                FileName = string.IsNullOrWhiteSpace(source.NORVELINActSoundFile) ? string.Empty : Path.GetFileName(source.NORVELINActSoundFile),
                Type = source.NORVELINActSoundFileType,
                HasLocation = source.NORVELINActSoundFileType == MstsFormats.NORVELINActSoundFileTypes.Location,
                TileX = source.TileX,
                TileZ = source.TileZ,
                X = source.X,
                Y = source.Y,
                Z = source.Z,
            };
        }
    }

    /// <summary>
    /// Holds the AI service to restart and its timing values, all copied from the MSTS restart
    /// block.
    /// </summary>
    internal sealed class ActivityRestartWaitingTrainInfo
    {
        public string ServiceName { get; set; }
        public int StartingTime { get; set; }
        public int DelayToRestart { get; set; }
        public int MatchingWpDelay { get; set; }

        /// <summary>
        /// The members are ints and an immutable string, so MemberwiseClone gives an independent
        /// copy.
        /// </summary>
        public ActivityRestartWaitingTrainInfo Clone()
        {
            return (ActivityRestartWaitingTrainInfo)MemberwiseClone();
        }
    }

    /// <summary>
    /// Holds everything an event does once it fires: the success or failure flags, a message, four
    /// integer link lists, an AI restart, a weather change and a sound.
    /// </summary>
    internal sealed class ActivityEventOutcomeInfo
    {
        public bool ActivitySuccess { get; set; }
        public string ActivityFail { get; set; }
        public string DisplayMessage { get; set; }
        public ActivityRestartWaitingTrainInfo RestartWaitingTrain { get; set; }
        public ActivityWeatherChangeInfo WeatherChange { get; set; }
        public ActivitySoundInfo Sound { get; set; }

        /// <summary>
        /// A false success flag, empty strings, empty lists and null objects all count as no value.
        /// A WeatherChange whose fields are all still -1 counts as set, because only its presence
        /// is tested.
        /// </summary>
        public bool HasAnyValue
        {
            get
            {
                return ActivitySuccess
                    || !string.IsNullOrEmpty(ActivityFail)
                    || !string.IsNullOrEmpty(DisplayMessage)
                    || ActivateList.Count > 0
                    || RestoreActLevelList.Count > 0
                    || DecActLevelList.Count > 0
                    || IncActLevelList.Count > 0
                    || RestartWaitingTrain != null
                    || WeatherChange != null
                    || Sound != null;
            }
        }

        /// <summary>
        /// Nested objects are cloned and not shared. The list setters are private, so the four
        /// lists are filled into the new instance's own lists; they hold ints, so AddRange fully
        /// separates them.
        /// </summary>
        public ActivityEventOutcomeInfo Clone()
        {
            var result = new ActivityEventOutcomeInfo
            {
                ActivitySuccess = ActivitySuccess,
                ActivityFail = ActivityFail,
                DisplayMessage = DisplayMessage,
                RestartWaitingTrain = RestartWaitingTrain == null ? null : RestartWaitingTrain.Clone(),
                WeatherChange = WeatherChange == null ? null : WeatherChange.Clone(),
                Sound = Sound == null ? null : Sound.Clone(),
            };
            result.ActivateList.AddRange(ActivateList);
            result.RestoreActLevelList.AddRange(RestoreActLevelList);
            result.DecActLevelList.AddRange(DecActLevelList);
            result.IncActLevelList.AddRange(IncActLevelList);
            return result;
        }

        /// <summary>
        /// Joins the fields with "|", and each list with "," in invariant culture. Success, message
        /// "Go" and ActivateList [3,5], with everything else empty, give "1||Go|3,5||||||". A
        /// weather change adds only the marker "weather", and a sound adds only its file and type.
        /// Edits to weather values or sound coordinates therefore leave the fingerprint unchanged.
        /// </summary>
        public string Fingerprint()
        {
            return string.Join("|", new[]
            {
                ActivitySuccess ? "1" : "0",
                ActivityFail ?? string.Empty,
                DisplayMessage ?? string.Empty,
                string.Join(",", ActivateList.Select(id => id.ToString(System.Globalization.CultureInfo.InvariantCulture))),
                string.Join(",", RestoreActLevelList.Select(id => id.ToString(System.Globalization.CultureInfo.InvariantCulture))),
                string.Join(",", DecActLevelList.Select(id => id.ToString(System.Globalization.CultureInfo.InvariantCulture))),
                string.Join(",", IncActLevelList.Select(id => id.ToString(System.Globalization.CultureInfo.InvariantCulture))),
                RestartWaitingTrain == null ? string.Empty : (RestartWaitingTrain.ServiceName ?? string.Empty) + ":" + RestartWaitingTrain.StartingTime.ToString(System.Globalization.CultureInfo.InvariantCulture) + ":" + RestartWaitingTrain.DelayToRestart.ToString(System.Globalization.CultureInfo.InvariantCulture) + ":" + RestartWaitingTrain.MatchingWpDelay.ToString(System.Globalization.CultureInfo.InvariantCulture),
                WeatherChange == null ? string.Empty : "weather",
                Sound == null ? string.Empty : (Sound.FileName ?? string.Empty) + ":" + Sound.Type.ToString()
            });
        }

        /// <summary>
        /// A null source gives null. A null list in the source leaves the matching list empty, and
        /// the restart block is copied field by field under the new names.
        /// </summary>
        public static ActivityEventOutcomeInfo FromMsts(MstsFormats.Outcomes source)
        {
            if (source == null)
            {
                return null;
            }

            var result = new ActivityEventOutcomeInfo
            {
                ActivitySuccess = source.ActivitySuccess,
                ActivityFail = source.ActivityFail,
                DisplayMessage = source.DisplayMessage,
                WeatherChange = ActivityWeatherChangeInfo.FromMsts(source.NORVELINWeatherChange),
                Sound = ActivitySoundInfo.FromMsts(source.ActivitySound),
            };

            if (source.ActivateList != null)
            {
                result.ActivateList.AddRange(source.ActivateList);
            }
            if (source.RestoreActLevelList != null)
            {
                result.RestoreActLevelList.AddRange(source.RestoreActLevelList);
            }
            if (source.DecActLevelList != null)
            {
                result.DecActLevelList.AddRange(source.DecActLevelList);
            }
            if (source.IncActLevelList != null)
            {
                result.IncActLevelList.AddRange(source.IncActLevelList);
            }
            if (source.RestartWaitingTrain != null)
            {
                result.RestartWaitingTrain = new ActivityRestartWaitingTrainInfo
                {
                    ServiceName = source.RestartWaitingTrain.WaitingTrainToRestart,
                    StartingTime = source.RestartWaitingTrain.WaitingTrainStartingTime,
                    DelayToRestart = source.RestartWaitingTrain.DelayToRestart,
                    MatchingWpDelay = source.RestartWaitingTrain.MatchingWPDelay,
                };
            }

            return result;
        }

        /// <summary>
        /// Each of the four lists is created per instance with a private setter, so they are never
        /// null; callers change their contents instead of replacing them.
        /// </summary>
        public List<int> ActivateList { get; private set; } = new List<int>();

        public List<int> RestoreActLevelList { get; private set; } = new List<int>();

        public List<int> DecActLevelList { get; private set; } = new List<int>();

        public List<int> IncActLevelList { get; private set; } = new List<int>();
    }

    internal sealed class ActivityEventInfo
    {
        /// <summary>
        /// Defaults for a new event: activation level 1, a 20 m radius, and -1 for the train
        /// starting time and NORVELINContinue.
        /// </summary>
        public ActivityEventInfo()
        {
            // The string members start empty, so display and fingerprint code does not meet null
            // for a newly created event.
            Name = string.Empty;
            ActivationLevel = 1;
            RadiusM = 20.0f;
            TrainService = string.Empty;
            TrainStartingTime = -1;
            ActionType = MstsFormats.EventType.AllStops;
            NORVELINContinue = -1;
            TextTriggered = string.Empty;
            TextNotTriggered = string.Empty;
            DirectSoundFile = string.Empty;
            DirectSoundType = MstsFormats.NORVELINActSoundFileTypes.None;
            // Wagons has a private setter, so this is the only list an instance ever has; Clone
            // and FromMsts add to it.
            Wagons = new List<ActivityEventWagonReference>();
        }

        public int Id { get; set; }
        public string Name { get; set; }
        public int ActivationLevel { get; set; }
        public ActivityEventCategory Category { get; set; }
        public int TimeSeconds { get; set; }
        public ActivityTrackPosition Position { get; set; }
        public float RadiusM { get; set; }
        public bool TriggerOnStop { get; set; }
        public string TrainService { get; set; }
        public int TrainStartingTime { get; set; }
        public MstsFormats.EventType ActionType { get; set; }
        public float SpeedMpS { get; set; }
        public uint? SidingId { get; set; }
        /// <summary>
        /// Entries may be null: Clone keeps null entries, and Fingerprint skips them.
        /// </summary>
        public List<ActivityEventWagonReference> Wagons { get; private set; }
        public bool Reversible { get; set; }
        public int NORVELINContinue { get; set; }
        public string TextTriggered { get; set; }
        public string TextNotTriggered { get; set; }
        public string DirectSoundFile { get; set; }
        public MstsFormats.NORVELINActSoundFileTypes DirectSoundType { get; set; }
        public ActivityWeatherChangeInfo DirectWeatherChange { get; set; }
        public ActivityEventOutcomeInfo Outcomes { get; set; }
        public bool ShunterFullTestBrake { get; set; }
        public bool ShunterSimpleTestBrake { get; set; }
        public bool Shunter { get; set; }
        public bool AutomaticShunter { get; set; }

        /// <summary>
        /// Every non-Action event counts as basic-editable. An Action event counts only for
        /// AllStops, ReachSpeed or one of the four work-order types.
        /// </summary>
        public bool IsBasicEditable
        {
            get
            {
                return Category != ActivityEventCategory.Action
                    || ActionType == MstsFormats.EventType.AllStops
                    || ActionType == MstsFormats.EventType.ReachSpeed
                    || IsSupportedWorkOrderAction(ActionType);
            }
        }

        /// <summary>
        /// Also requires the Action category, because ActionType keeps its AllStops default on
        /// events of other categories.
        /// </summary>
        public bool HasWorkOrder
        {
            get { return Category == ActivityEventCategory.Action && IsSupportedWorkOrderAction(ActionType); }
        }

        /// <summary>
        /// Only PickUpWagons, AssembleTrain, AssembleTrainAtLocation and DropOffWagonsAtLocation
        /// count as work-order actions here.
        /// </summary>
        public static bool IsSupportedWorkOrderAction(MstsFormats.EventType type)
        {
            return type == MstsFormats.EventType.PickUpWagons
                || type == MstsFormats.EventType.AssembleTrain
                || type == MstsFormats.EventType.AssembleTrainAtLocation
                || type == MstsFormats.EventType.DropOffWagonsAtLocation;
        }

        /// <summary>
        /// Every supported work-order action needs a wagon list, so this uses the same four types.
        /// </summary>
        public static bool RequiresWagons(MstsFormats.EventType type)
        {
            return IsSupportedWorkOrderAction(type);
        }

        /// <summary>
        /// Only the two location-based work orders need a siding; PickUpWagons and AssembleTrain do
        /// not.
        /// </summary>
        public static bool RequiresSiding(MstsFormats.EventType type)
        {
            return type == MstsFormats.EventType.AssembleTrainAtLocation
                || type == MstsFormats.EventType.DropOffWagonsAtLocation;
        }

        public string CategoryDisplayName
        {
            get
            {
                // Action and any other value not listed fall through to "After condition".
                switch (Category)
                {
                    case ActivityEventCategory.Time:
                        return TrackViewer.catalog.GetString("After time");
                    case ActivityEventCategory.Location:
                        return TrackViewer.catalog.GetString("At map location");
                    default:
                        return TrackViewer.catalog.GetString("After condition");
                }
            }
        }

        /// <summary>
        /// Lists the shunter flags first, even when Outcomes is null, and then each outcome that is
        /// set; AutomaticShunter is never shown. The four link lists add up to one count. Shunter
        /// with success, ActivateList [2] and IncActLevelList [4] gives "Shunter - toggle, Success,
        /// Links: 2". When nothing is set, the text is "No result".
        /// </summary>
        public string OutcomeDisplayName
        {
            get
            {
                var list = new List<string>();
                if (ShunterFullTestBrake)
                {
                    list.Add(TrackViewer.catalog.GetString("Full brake test (UZB)"));
                }
                if (ShunterSimpleTestBrake)
                {
                    list.Add(TrackViewer.catalog.GetString("Simple brake test (JZB)"));
                }
                if (Shunter)
                {
                    list.Add(TrackViewer.catalog.GetString("Shunter - toggle"));
                }
                if (Outcomes != null && Outcomes.HasAnyValue)
                {
                    if (!string.IsNullOrWhiteSpace(Outcomes.DisplayMessage))
                    {
                        list.Add(TrackViewer.catalog.GetString("Message"));
                    }
                    if (Outcomes.ActivitySuccess)
                    {
                        list.Add(TrackViewer.catalog.GetString("Success"));
                    }
                    if (!string.IsNullOrWhiteSpace(Outcomes.ActivityFail))
                    {
                        list.Add(TrackViewer.catalog.GetString("Failure"));
                    }
                    var linkCount = Outcomes.ActivateList.Count + Outcomes.RestoreActLevelList.Count + Outcomes.DecActLevelList.Count + Outcomes.IncActLevelList.Count;
                    if (linkCount > 0)
                    {
                        list.Add(TrackViewer.catalog.GetString("Links") + ": " + linkCount.ToString(System.Globalization.CultureInfo.CurrentCulture));
                    }
                    if (Outcomes.Sound != null)
                    {
                        list.Add(TrackViewer.catalog.GetString("Sound"));
                    }
                    if (Outcomes.WeatherChange != null)
                    {
                        list.Add(TrackViewer.catalog.GetString("Weather"));
                    }
                    if (Outcomes.RestartWaitingTrain != null)
                    {
                        list.Add(TrackViewer.catalog.GetString("Restart AI train"));
                    }
                }

                return list.Count == 0 ? TrackViewer.catalog.GetString("No result") : string.Join(", ", list);
            }
        }

        /// <summary>
        /// Time events show the clock offset, for example 3725 s as "01:02:05 from activity start".
        /// Location events show the trigger mode, the radius and the position. Action events show a
        /// description chosen by ActionType.
        /// </summary>
        public string ConditionDisplayName
        {
            get
            {
                switch (Category)
                {
                    case ActivityEventCategory.Time:
                        return FormatTime(TimeSeconds) + TrackViewer.catalog.GetString(" from activity start");
                    case ActivityEventCategory.Location:
                        var movement = TriggerOnStop ? TrackViewer.catalog.GetString("Stop in area") : TrackViewer.catalog.GetString("Pass through point");
                        var location = Position == null ? TrackViewer.catalog.GetString("position not set") : Position.DisplayText;
                        // The radius shows at most one decimal, so 20 becomes "20" and 7.5 stays
                        // "7.5".
                        return movement + " | " + TrackViewer.catalog.GetString("radius ") + RadiusM.ToString("0.#", System.Globalization.CultureInfo.CurrentCulture) + " m | " + location;
                    default:
                        if (ActionType == MstsFormats.EventType.ReachSpeed)
                        {
                            // Converts m/s to km/h by multiplying by 3.6, so 12.5 m/s shows as "45
                            // km/h".
                            return TrackViewer.catalog.GetString("Speed reaches ") + (SpeedMpS * 3.6f).ToString("0.#", System.Globalization.CultureInfo.CurrentCulture) + " km/h";
                        }
                        if (ActionType == MstsFormats.EventType.AllStops)
                        {
                            return TrackViewer.catalog.GetString("All scheduled stops completed");
                        }
                        if (IsSupportedWorkOrderAction(ActionType))
                        {
                            // The count is taken from the Wagons list, including any null entries.
                            var wagonCount = string.Format(System.Globalization.CultureInfo.CurrentCulture, TrackViewer.catalog.GetString("Selected wagons: {0}"), Wagons.Count);
                            if (RequiresSiding(ActionType))
                            {
                                var sidingInfo = SidingId.HasValue ? TrackViewer.catalog.GetString("siding selected") : TrackViewer.catalog.GetString("siding not selected");
                                return ActionDisplayName(ActionType) + " | " + wagonCount + " | " + sidingInfo;
                            }
                            return ActionDisplayName(ActionType) + " | " + wagonCount;
                        }
                        return ActionDisplayName(ActionType);
                }
            }
        }

        /// <summary>
        /// Types without a case of their own fall back to the enum member name, without
        /// translation.
        /// </summary>
        public static string ActionDisplayName(MstsFormats.EventType type)
        {
            switch (type)
            {
                case MstsFormats.EventType.AllStops:
                    return TrackViewer.catalog.GetString("Complete all stops");
                case MstsFormats.EventType.AssembleTrain:
                    return TrackViewer.catalog.GetString("Assemble train");
                case MstsFormats.EventType.AssembleTrainAtLocation:
                    return TrackViewer.catalog.GetString("Assemble train at siding");
                case MstsFormats.EventType.DropOffWagonsAtLocation:
                    return TrackViewer.catalog.GetString("Drop off wagons at siding");
                case MstsFormats.EventType.PickUpWagons:
                    return TrackViewer.catalog.GetString("Pick up wagons");
                case MstsFormats.EventType.ReachSpeed:
                    return TrackViewer.catalog.GetString("Reach speed");
                default:
                    return type.ToString();
            }
        }

        /// <summary>
        /// Makes a deep copy: Position, the weather change, the outcomes and each wagon are cloned,
        /// and a null wagon entry stays null in the copy.
        /// </summary>
        public ActivityEventInfo Clone()
        {
            var result = new ActivityEventInfo
            {
                Id = Id,
                Name = Name,
                ActivationLevel = ActivationLevel,
                Category = Category,
                TimeSeconds = TimeSeconds,
                Position = Position == null ? null : Position.Clone(),
                RadiusM = RadiusM,
                TriggerOnStop = TriggerOnStop,
                TrainService = TrainService,
                TrainStartingTime = TrainStartingTime,
                ActionType = ActionType,
                SpeedMpS = SpeedMpS,
                SidingId = SidingId,
                Reversible = Reversible,
                NORVELINContinue = NORVELINContinue,
                TextTriggered = TextTriggered,
                TextNotTriggered = TextNotTriggered,
                DirectSoundFile = DirectSoundFile,
                DirectSoundType = DirectSoundType,
                DirectWeatherChange = DirectWeatherChange == null ? null : DirectWeatherChange.Clone(),
                Outcomes = Outcomes == null ? null : Outcomes.Clone(),
                ShunterFullTestBrake = ShunterFullTestBrake,
                ShunterSimpleTestBrake = ShunterSimpleTestBrake,
                Shunter = Shunter,
                AutomaticShunter = AutomaticShunter,
            };

            foreach (var wagon in Wagons)
            {
                result.Wagons.Add(wagon == null ? null : wagon.Clone());
            }

            return result;
        }

        /// <summary>
        /// Floats are written with "R" so they round-trip exactly, and Position contributes only
        /// its DisplayText. DirectSoundType, DirectWeatherChange and the four shunter flags are not
        /// included, so changing only those leaves the string the same.
        /// </summary>
        public string Fingerprint()
        {
            return string.Join("|", new[]
            {
                Id.ToString(System.Globalization.CultureInfo.InvariantCulture),
                Name ?? string.Empty,
                ActivationLevel.ToString(System.Globalization.CultureInfo.InvariantCulture),
                ((int)Category).ToString(System.Globalization.CultureInfo.InvariantCulture),
                TimeSeconds.ToString(System.Globalization.CultureInfo.InvariantCulture),
                Position == null ? string.Empty : Position.DisplayText,
                RadiusM.ToString("R", System.Globalization.CultureInfo.InvariantCulture),
                TriggerOnStop ? "1" : "0",
                TrainService ?? string.Empty,
                TrainStartingTime.ToString(System.Globalization.CultureInfo.InvariantCulture),
                ((int)ActionType).ToString(System.Globalization.CultureInfo.InvariantCulture),
                SpeedMpS.ToString("R", System.Globalization.CultureInfo.InvariantCulture),
                SidingId.HasValue ? SidingId.Value.ToString(System.Globalization.CultureInfo.InvariantCulture) : string.Empty,
                string.Join(",", Wagons.Where(w => w != null).Select(w => w.Uid.ToString(System.Globalization.CultureInfo.InvariantCulture) + ":" + w.SidingId.ToString(System.Globalization.CultureInfo.InvariantCulture) + ":" + (w.Description ?? string.Empty))),
                Reversible ? "1" : "0",
                NORVELINContinue.ToString(System.Globalization.CultureInfo.InvariantCulture),
                TextTriggered ?? string.Empty,
                TextNotTriggered ?? string.Empty,
                DirectSoundFile ?? string.Empty,
                Outcomes == null ? string.Empty : Outcomes.Fingerprint()
            });
        }

        /// <summary>
        /// First copies the fields that every category shares, with null strings turned into empty
        /// ones and the sound path cut down to its file name. The category and its fields then come
        /// from the runtime type of the source: time, location or action. Any other subtype makes
        /// the whole result null.
        /// </summary>
        public static ActivityEventInfo FromMsts(MstsFormats.Event source)
        {
            if (source == null)
            {
                return null;
            }

            var result = new ActivityEventInfo
            {
                Id = source.ID,
                Name = source.Name ?? string.Empty,
                ActivationLevel = source.Activation_Level,
                Reversible = source.Reversible,
                NORVELINContinue = source.NORVELINContinue,
                TextTriggered = source.TextToDisplayOnCompletionIfTriggered ?? string.Empty,
                TextNotTriggered = source.TextToDisplayOnCompletionIfNotTriggered ?? string.Empty,
                DirectSoundFile = string.IsNullOrWhiteSpace(source.NORVELINActSoundFile) ? string.Empty : Path.GetFileName(source.NORVELINActSoundFile),
                DirectSoundType = source.NORVELINActSoundFileType,
                DirectWeatherChange = ActivityWeatherChangeInfo.FromMsts(source.NORVELINWeatherChange),
                Outcomes = ActivityEventOutcomeInfo.FromMsts(source.Outcomes),
                TrainService = source.TrainService ?? string.Empty,
                TrainStartingTime = source.TrainStartingTime,
                ShunterFullTestBrake = source.ShunterFullTestBrake,
                ShunterSimpleTestBrake = source.ShunterSimpleTestBrake,
                Shunter = source.Shunter,
                AutomaticShunter = source.AutomaticShunter,
            };

            var timeEvent = source as MstsFormats.EventCategoryTime;
            if (timeEvent != null)
            {
                result.Category = ActivityEventCategory.Time;
                result.TimeSeconds = timeEvent.Time;
                return result;
            }

            var locationEvent = source as MstsFormats.EventCategoryLocation;
            if (locationEvent != null)
            {
                result.Category = ActivityEventCategory.Location;
                result.TriggerOnStop = locationEvent.TriggerOnStop;
                // Only the tile and the X/Z coordinates form the position; no height is read.
                result.Position = new ActivityTrackPosition(locationEvent.TileX, locationEvent.TileZ, locationEvent.X, locationEvent.Z);
                result.RadiusM = locationEvent.RadiusM;
                return result;
            }

            var actionEvent = source as MstsFormats.EventCategoryAction;
            if (actionEvent != null)
            {
                result.Category = ActivityEventCategory.Action;
                result.ActionType = actionEvent.Type;
                result.SpeedMpS = actionEvent.SpeedMpS;
                result.SidingId = actionEvent.SidingId;
                // Wagons without a UID are skipped, and a missing wagon siding is stored as 0.
                if (actionEvent.WagonList != null && actionEvent.WagonList.WorkOrderWagonList != null)
                {
                    foreach (var wagon in actionEvent.WagonList.WorkOrderWagonList)
                    {
                        if (wagon == null || !wagon.UID.HasValue)
                        {
                            continue;
                        }

                        result.Wagons.Add(new ActivityEventWagonReference
                        {
                            Uid = wagon.UID.Value,
                            SidingId = wagon.SidingId.HasValue ? wagon.SidingId.Value : 0,
                            Description = wagon.Description ?? string.Empty,
                        });
                    }
                }
                return result;
            }

            return null;
        }

        /// <summary>
        /// Negative input is clamped to zero, and the hours do not wrap at 24, so 90061 seconds
        /// format as "25:01:01".
        /// </summary>
        public static string FormatTime(int seconds)
        {
            if (seconds < 0)
            {
                seconds = 0;
            }

            var hours = seconds / 3600;
            var minutes = (seconds % 3600) / 60;
            var sec = seconds % 60;
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:00}:{1:00}:{2:00}", hours, minutes, sec);
        }
    }
}
