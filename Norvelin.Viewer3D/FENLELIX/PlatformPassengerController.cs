/*
 * Decides which passenger figures stand on a station platform and how many of them are drawn.
 * TrySpawnForChangedTrainStops flags trains whose next platform changed and passes matching
 * platform objects to TrySpawn. TrySpawn picks the serving train, settles a count, claims nearby
 * author-placed figures, places generated figures on measured platform surface and stores a
 * PlatformRuntimeState under the platform reference. Each frame, PrepareFrameState recomputes
 * every platform's visible count, and ShouldRender compares a figure's VisibilityIndex against it.
 * When the count falls to zero, a departure lock hides the group until the train has moved clear,
 * and then the state is released.
 */
using Microsoft.Xna.Framework;
using Norvelin.Formats.Msts;
using Norvelin.Parsers.Msts;
using Norvelin.Simulation;
using Norvelin.Simulation.Physics;
using Norvelin.Simulation.RollingStocks;
using Norvelin.Viewer3D;
using NORVELIN.Common;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace Norvelin.Viewer3D.FENLELIX
{
    internal sealed class PlatformPassengerController
    {
        /// <summary>
        /// Fallback length used when the measured span between the two platform ends is 1 m or
        /// less, even after one reversal. A 40 m platform gives placement from 2 m (5 %) to 38 m
        /// (95 %) from the first end.
        /// </summary>
        private const float DefaultPlatformLengthM = 40f;
        private const float PassengerSideOffsetM = 2.15f;
        /// <summary>
        /// Width of the default lateral band. Without a usable surface measurement, generated
        /// figures stand between 2.5 m and 3.2 m sideways from the track point.
        /// </summary>
        private const float PassengerSideRandomM = 0.70f;
        /// <summary>
        /// Lateral step between the three anchor probes in MeasurePassengerPlacementBand. It is
        /// also the distance towards the track at which TrySpawn probes a second point, to keep a
        /// figure's footprint on one surface.
        /// </summary>
        private const float PassengerPlatformEdgeClearanceM = 0.35f;
        /// <summary>
        /// Minimum horizontal distance between any two figures, compared in squared form. It
        /// applies against the author figures found near the platform and against generated figures
        /// already placed.
        /// </summary>
        private const float MinimumPassengerSpacingM = 0.75f;
        /// <summary>
        /// Positions tried for each generated figure before the figure is logged as a placement
        /// failure and skipped. Later attempts widen the spread along the platform.
        /// </summary>
        private const int PlacementAttempts = 25;
        private const float AuthorPassengerSideBandRadiusM = 4.0f;
        /// <summary>
        /// Spacing of sample points along the platform when measuring distances to author figures.
        /// A 108 m usable length gives ceil(54) + 1 = 55 samples.
        /// </summary>
        private const float AuthorPassengerSampleStepM = 2.0f;
        /// <summary>
        /// Distance the train must cover, after the platform stops reporting occupancy, before a
        /// locked group is released. The fallback release path also adds it to the train length.
        /// </summary>
        private const float DeparturePlatformClearanceM = 25.0f;

        private readonly Viewer Viewer;
        /// <summary>
        /// Supplies surface lookups (TryFindSurface) and per-model foot offsets
        /// (GetPassengerFootOffset), which stand generated figures on platform geometry.
        /// </summary>
        private readonly PlatformSurfaceGeometryCache PlatformSurfaceGeometry;
        /// <summary>
        /// Generated model files are looked up directly in this folder by file name only.
        /// </summary>
        private readonly string GeneratedPassengerRootPath;
        /// <summary>
        /// Appended after a NUL character to every generated shape key, so generated figures carry
        /// this texture folder.
        /// </summary>
        private readonly string GeneratedPassengerTexturePath;
        /// <summary>
        /// Set once the train inventory has been written, so that block appears at most once per
        /// controller.
        /// </summary>
        private bool PassengerTrainInventoryLogged;
        /// <summary>
        /// File names only, compared case-insensitively, of the figures in the static passenger
        /// list. Filled once in the constructor and used to recognise author-placed figures.
        /// </summary>
        private readonly HashSet<string> PassengerShapeNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Maps a model file name to its full path, or to an empty string when the file was not
        /// found, so a missing file is not probed twice.
        /// </summary>
        private readonly ConcurrentDictionary<string, string> ShapePathCache = new ConcurrentDictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// One runtime state per platform reference. Loader-thread methods add entries, and
        /// updater-thread methods enumerate and remove them; a concurrent dictionary allows
        /// enumeration while entries are removed.
        /// </summary>
        private readonly ConcurrentDictionary<int, PlatformRuntimeState> PlatformStates = new ConcurrentDictionary<int, PlatformRuntimeState>();
        /// <summary>
        /// Last next-stop platform reference seen per train. A different value, or a first
        /// sighting, marks the train for a rescan.
        /// </summary>
        private readonly Dictionary<Train, int> ObservedNextPlatformReferences = new Dictionary<Train, int>();
        /// <summary>
        /// Trains whose new next platform still needs a spawn attempt against the loaded platform
        /// objects.
        /// </summary>
        private readonly HashSet<Train> PendingPlatformRescans = new HashSet<Train>();
        /// <summary>
        /// Scratch lists reused by TrySpawnForChangedTrainStops and cleared at the start of each
        /// use: trains that currently have a passenger stop, and tracked trains that no longer do.
        /// </summary>
        private readonly List<Train> ActivePassengerTrainScratch = new List<Train>();
        private readonly List<Train> RemovedPassengerTrainScratch = new List<Train>();

        internal PlatformPassengerController(Viewer viewer)
        {
            Viewer = viewer;
            PlatformSurfaceGeometry = new PlatformSurfaceGeometryCache(viewer);
            // Models are resolved under Content/GeneratedPassengers next to the application base
            // directory, with textures in its TEXTURES subfolder.
            GeneratedPassengerRootPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Content", "GeneratedPassengers");
            GeneratedPassengerTexturePath = Path.Combine(GeneratedPassengerRootPath, "TEXTURES");
            // Passenger shape names are read only here, so later changes to the static list are
            // not seen by this controller.
            EnsurePassengerShapeNames();
        }

        /// <summary>
        /// True when either the generated or the static passenger list holds at least one model.
        /// Both spawn entry points return at once when this is false.
        /// </summary>
        private bool HasPassengerDefinitions()
        {
            PassengerDataFile generatedList = Viewer.Simulator.GeneratedPlatformPassengerList;
            PassengerDataFile staticList = Viewer.Simulator.StaticPlatformPassengerList;
            return (generatedList != null && generatedList.Models.Count > 0) ||
                (staticList != null && staticList.Models.Count > 0);
        }

        private string DescribePassengerTrain(Train train)
        {
            if (train == null)
                return "<null train>";
            string trainName = string.IsNullOrEmpty(train.Name) ? "<unnamed>" : train.Name;
            return string.Format(CultureInfo.InvariantCulture, "name={0} number={1} type={2} atStation={3}",
                trainName, train.Number, train.TrainType, train.AtStation);
        }

        private void LogPassengerTrainInventory()
        {
            // Returns without setting the flag when logging is off or there is no train list. A
            // later call can therefore still write the inventory once logging is on.
            if (PassengerTrainInventoryLogged || !ANDiagnosticLogger.IsEnabled || Viewer.Simulator.Trains == null)
                return;

            PassengerTrainInventoryLogged = true;
            List<string> lines = new List<string>();
            lines.Add("Trains total = " + Viewer.Simulator.Trains.Count.ToString(CultureInfo.InvariantCulture));
            foreach (Train train in Viewer.Simulator.Trains)
            {
                int stopCount = train != null && train.StationStops != null ? train.StationStops.Count : 0;
                // Uses the same next-stop rule as spawning, so the logged stop is exactly the one
                // a rescan would act on.
                Train.StationStop nextStop = GetNextPassengerStationStop(train);
                string nextStopText = nextStop == null ? "<none/unsupported>" :
                    string.Format(CultureInfo.InvariantCulture, "platform={0} station={1}",
                        nextStop.PlatformReference,
                        nextStop.PlatformItem == null ? "<null>" : (nextStop.PlatformItem.Name ?? "<unnamed>"));
                lines.Add(string.Format(CultureInfo.InvariantCulture, "{0} stationStops={1} nextPassengerStop={2}",
                    DescribePassengerTrain(train), stopCount, nextStopText));
            }
            ANDiagnosticLogger.LogBlock("PAX-TRAINS", "Passenger train inventory", lines.ToArray());
        }

        private static string FormatVector(Vector3 value)
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:0.0000}, {1:0.0000}, {2:0.0000})",
                value.X, value.Y, value.Z);
        }

        /// <summary>
        /// Writes one diagnostic block for an accepted generated figure. The spawn Y is the surface
        /// Y minus the foot offset, so spawnY plus footOffset gives back the surface Y. For
        /// example, a surface at 12.40 with a foot offset of -0.05 gives spawnY 12.45, and the
        /// logged delta is 0 apart from float rounding. Triangle corners are listed only for hits
        /// whose source kind is TRIANGLE.
        /// </summary>
        private void LogPlatformPlacement(Train train, Train.StationStop stationStop, string stationName, string shapeName,
            int passengerIndex, int generatedPassengerCount, int acceptedAttempt,
            Traveller passengerTraveller, Vector3 passengerPosition, float footOffsetY,
            PlatformSurfaceHit surfaceHit, PlatformSurfaceHit edgeProbeHit)
        {
            if (!ANDiagnosticLogger.IsEnabled || passengerTraveller == null || surfaceHit == null)
                return;

            float predictedFootY = passengerPosition.Y + footOffsetY;
            float sinkMarginM = predictedFootY - surfaceHit.SurfaceY;
            List<string> lines;
            lines = new List<string>();
            lines.Add("Train        = " + DescribePassengerTrain(train));
            lines.Add("Station      = " + (stationName ?? "<null>"));
            lines.Add("PlatformRef  = " + (stationStop == null ? "<null>" : stationStop.PlatformReference.ToString(CultureInfo.InvariantCulture)));
            lines.Add(string.Format(CultureInfo.InvariantCulture, "Passenger    = {0}/{1} model={2} attempt={3}",
                passengerIndex + 1, generatedPassengerCount, shapeName ?? "<null>", acceptedAttempt + 1));
            lines.Add(string.Format(CultureInfo.InvariantCulture, "Tile         = {0},{1}",
                passengerTraveller.TileX, passengerTraveller.TileZ));
            lines.Add(string.Format(CultureInfo.InvariantCulture, "Query/track  = X={0:0.0000} Z={1:0.0000} trackY={2:0.0000}",
                passengerPosition.X, passengerPosition.Z, passengerTraveller.Y));
            lines.Add(string.Format(CultureInfo.InvariantCulture, "Surface      = Y={0:0.0000} heightAboveTrack={1:0.0000} kind={2}",
                surfaceHit.SurfaceY, surfaceHit.HeightAboveTrack, surfaceHit.SourceKind ?? "<null>"));
            lines.Add(string.Format(CultureInfo.InvariantCulture, "Spawn/feet   = spawnY={0:0.0000} footOffset={1:0.0000} predictedFootY={2:0.0000} delta={3:+0.0000;-0.0000;0.0000}",
                passengerPosition.Y, footOffsetY, predictedFootY, sinkMarginM));
            lines.Add("Source shape = " + (surfaceHit.SourceShape ?? "<null>"));
            lines.Add(string.Format(CultureInfo.InvariantCulture, "Triangle     = index={0} normalY={1:0.000000}",
                surfaceHit.TriangleIndex, surfaceHit.NormalY));

            if (string.Equals(surfaceHit.SourceKind, "TRIANGLE", StringComparison.OrdinalIgnoreCase))
            {
                lines.Add("Tri local A  = " + FormatVector(surfaceHit.TriangleALocal));
                lines.Add("Tri local B  = " + FormatVector(surfaceHit.TriangleBLocal));
                lines.Add("Tri local C  = " + FormatVector(surfaceHit.TriangleCLocal));
                lines.Add("Tri world A  = " + FormatVector(surfaceHit.TriangleAWorld));
                lines.Add("Tri world B  = " + FormatVector(surfaceHit.TriangleBWorld));
                lines.Add("Tri world C  = " + FormatVector(surfaceHit.TriangleCWorld));
            }

            if (edgeProbeHit != null)
            {
                lines.Add(string.Format(CultureInfo.InvariantCulture, "Edge probe   = Y={0:0.0000} triangle={1} source={2}",
                    edgeProbeHit.SurfaceY, edgeProbeHit.TriangleIndex,
                    edgeProbeHit.SourceShape ?? edgeProbeHit.SourceKind ?? "<null>"));
            }
            ANDiagnosticLogger.LogBlock("PLATFORM-GEOMETRY", "Accepted passenger surface triangle", lines.ToArray());
        }

        /// <summary>
        /// Summary of one TrySpawn call. The author counts are the figures found near the platform
        /// and the figures actually claimed; the generated counts are the figures requested and the
        /// figures actually placed.
        /// </summary>
        private void LogPassengerSpawnSummary(Train train, Train.StationStop stationStop, string stationName, WorldFile worldFile,
            int requested, int authorAvailable, int authorUsed, int generatedRequested, int generatedActual, string result)
        {
            if (!ANDiagnosticLogger.IsEnabled)
                return;
            ANDiagnosticLogger.LogBlock("PAX-GENERATION", "Passenger generation result", new string[] {
                "Train        = " + DescribePassengerTrain(train),
                "Station      = " + (stationName ?? "<null>"),
                "PlatformRef  = " + (stationStop == null ? "<null>" : stationStop.PlatformReference.ToString(CultureInfo.InvariantCulture)),
                string.Format(CultureInfo.InvariantCulture, "World tile   = {0},{1}",
                    worldFile == null ? 0 : worldFile.TileX,
                    worldFile == null ? 0 : worldFile.TileZ),
                "Requested    = " + requested.ToString(CultureInfo.InvariantCulture),
                "Author found = " + authorAvailable.ToString(CultureInfo.InvariantCulture),
                "Author used  = " + authorUsed.ToString(CultureInfo.InvariantCulture),
                "Generated req= " + generatedRequested.ToString(CultureInfo.InvariantCulture),
                "Generated ok = " + generatedActual.ToString(CultureInfo.InvariantCulture),
                "Result       = " + (result ?? "<null>")
            });
        }

        /// <summary>
        /// Stores file names only, so a configured path that includes folders still matches a
        /// scenery shape named by its bare file. Empty names are skipped. A missing list leaves the
        /// set empty, and TrySpawn then skips the author-figure search.
        /// </summary>
        private void EnsurePassengerShapeNames()
        {
            PassengerDataFile passengerList = Viewer.Simulator.StaticPlatformPassengerList;
            if (passengerList == null)
                return;
            for (int i = 0; i < passengerList.Models.Count; i++)
            {
                string shapeName = passengerList.Models[i].ShapeName;
                if (string.IsNullOrEmpty(shapeName))
                    continue;
                PassengerShapeNames.Add(Path.GetFileName(shapeName));
            }
        }

        /// <summary>
        /// Compares by file name, case-insensitively; a null or empty name never matches.
        /// </summary>
        internal bool IsConfiguredPassengerShape(string shapeName)
        {
            return !string.IsNullOrEmpty(shapeName) && PassengerShapeNames.Contains(Path.GetFileName(shapeName));
        }

        /// <summary>
        /// Runs once per frame over every platform state. A state whose train is gone is released.
        /// Otherwise the visible count is recomputed and stored, and a fall from a positive count
        /// to zero starts the departure lock. Because the constructor seeds PreviousPassengerCount
        /// with the spawn count, which TrySpawn keeps above zero, a first frame that already
        /// computes zero starts the lock at once. The previous count is updated last, so the next
        /// frame compares against this frame's value.
        /// </summary>
        [CallOnThread("Updater")]
        internal void PrepareFrameState(ElapsedTime elapsedTime)
        {
            foreach (PlatformRuntimeState state in PlatformStates.Values)
            {
                Train train = state.Train;
                if (train == null)
                {
                    ReleasePlatformState(state);
                    continue;
                }

                int listPassengerCount;
                int runtimePassengerCount = GetRuntimePassengerCount(state, out listPassengerCount);
                state.CurrentPassengerCount = runtimePassengerCount;

                if (!state.DepartureLocked && state.PreviousPassengerCount > 0 && runtimePassengerCount == 0)
                    BeginDeparturePlatformLock(state);

                // Checked after the lock may have started, so the first lock update runs on the
                // same frame the lock begins.
                if (state.DepartureLocked)
                    UpdateDeparturePlatformLock(state);

                state.PreviousPassengerCount = runtimePassengerCount;
            }
        }

        /// <summary>
        /// Returns true only while the platform has a state, is not departure-locked, and the index
        /// is below the current count. With a count of 3, indices 0, 1 and 2 pass and all others
        /// fail. TrySpawn numbers indices after shuffling the whole group, so the figures still
        /// shown as the count falls are a random mix of author and generated ones.
        /// </summary>
        [CallOnThread("Updater")]
        internal bool ShouldRender(int platformReference, int visibilityIndex)
        {
            PlatformRuntimeState state;
            if (!PlatformStates.TryGetValue(platformReference, out state))
                return false;
            if (state.DepartureLocked)
                return false;
            return visibilityIndex >= 0 && visibilityIndex < state.CurrentPassengerCount;
        }

        /// <summary>
        /// Picks the visible count in priority order. First comes a detached-boarding count from
        /// the waypoint system, when it reports one. Otherwise the count is zero unless the train's
        /// first stop is this platform. For a non-player-driven train it is either the full
        /// configured count while the waypoint system keeps passengers waiting, or the boarding
        /// schedule. For a player-driven train it is the station's actual count, else the passenger
        /// list count, else zero. The list count reaches the out parameter only on the player path.
        /// </summary>
        private int GetRuntimePassengerCount(PlatformRuntimeState state, out int listPassengerCount)
        {
            listPassengerCount = 0;
            int detachedBoardingVisualCount;
            // When the waypoint system reports a count, it overrides everything below, even if the
            // train has already moved on from this platform.
            if (Viewer.Simulator.PaxPlatformWaypoints != null &&
                Viewer.Simulator.PaxPlatformWaypoints.TryGetAiDetachedBoardingVisualCount(state.PlatformReference, out detachedBoardingVisualCount))
                return detachedBoardingVisualCount;

            Train train = state.Train;
            if (train == null || train.StationStops == null || train.StationStops.Count == 0)
                return 0;

            // Only the first stop is examined. Once the train's stop list moves past this platform
            // the count becomes 0, and a positive previous count then starts the departure lock.
            Train.StationStop currentStop = train.StationStops[0];
            if (currentStop == null || currentStop.PlatformReference != state.PlatformReference)
                return 0;

            if (!train.IsPlayerDriven)
            {
                if (Viewer.Simulator.PaxPlatformWaypoints != null &&
                    Viewer.Simulator.PaxPlatformWaypoints.ShouldKeepAiVisualPassengersWaiting(train, currentStop))
                {
                    // Dropping the schedule here makes the next call build a fresh one against the
                    // departure time then in force.
                    state.AiPassengerBoardingTimes = null;
                    state.AiScheduledDepartureClockS = double.NaN;
                    return GetConfiguredPassengerCountForStop(currentStop);
                }
                return GetAiVisualPassengerCount(state, currentStop);
            }

            listPassengerCount = CountPassengersForStop(train, currentStop);
            // A positive actual count wins over the list count; an actual count of zero falls back
            // to the list.
            if (train.ActualPassengerCountAtStation > 0)
                return train.ActualPassengerCountAtStation;
            if (listPassengerCount > 0)
                return listPassengerCount;
            return 0;
        }

        /// <summary>
        /// Counts AI figures still waiting. Away from the station, all configured figures show and
        /// any schedule is dropped. At the station, a schedule is built when none exists, when the
        /// count changed, or when the departure time moved by more than 1 s. Each figure counts
        /// while its boarding time is still ahead of the clock; with times of now+5, now+12 and
        /// now+60, the count goes 3, 2, 1, 0 as the clock passes each.
        /// </summary>
        private int GetAiVisualPassengerCount(PlatformRuntimeState state, Train.StationStop currentStop)
        {
            int configuredPassengerCount = GetConfiguredPassengerCountForStop(currentStop);
            if (configuredPassengerCount <= 0)
                return 0;

            Train train = state.Train;
            if (train == null || !train.AtStation)
            {
                state.AiPassengerBoardingTimes = null;
                state.AiScheduledDepartureClockS = double.NaN;
                return configuredPassengerCount;
            }

            double now = Viewer.Simulator.ClockTime;
            double departureClock = GetAbsoluteDepartureClock(currentStop, now);
            if (state.AiPassengerBoardingTimes == null ||
                state.AiPassengerBoardingTimes.Length != configuredPassengerCount ||
                double.IsNaN(state.AiScheduledDepartureClockS) ||
                Math.Abs(state.AiScheduledDepartureClockS - departureClock) > 1.0)
                BuildAiPassengerBoardingSchedule(state, configuredPassengerCount, now, departureClock);

            int visibleCount = 0;
            foreach (double boardingTime in state.AiPassengerBoardingTimes)
            {
                if (boardingTime > now)
                    visibleCount++;
            }
            return visibleCount;
        }

        /// <summary>
        /// Prefers the actual departure when it is non-negative over the timetabled one. It then
        /// shifts the time by whole days into the 12-hour window around now, so a midnight wrap
        /// does not read as a departure almost a day away. Example: with now at 86000 s and
        /// departure at 300 s, 300 is below 86000 - 43200 = 42800, so it becomes 86700 s.
        /// </summary>
        private static double GetAbsoluteDepartureClock(Train.StationStop stop, double now)
        {
            double departureClock = stop.ActualDepart >= 0 ? stop.ActualDepart : stop.DepartTime;
            while (departureClock < now - 43200.0)
                departureClock += 86400.0;
            while (departureClock > now + 43200.0)
                departureClock -= 86400.0;
            return departureClock;
        }

        /// <summary>
        /// Cuts the span from now to the last boarding time into equal buckets, one per figure.
        /// Each figure but the last boards at a random point 20 to 80 % into its bucket, and the
        /// last figure boards exactly at the last boarding time. Example: now 1000, departure 1100,
        /// four figures give last boarding 1080 and span 80, so buckets 1000-1020, 1020-1040 and
        /// 1040-1060, with the fourth figure at 1080.
        /// </summary>
        private void BuildAiPassengerBoardingSchedule(PlatformRuntimeState state, int passengerCount, double now, double departureClock)
        {
            double[] boardingTimes = new double[passengerCount];
            // Some AI services reach the stop with only a few seconds available.
            // Keep the last boardings confined to the remaining dwell time instead
            // of delaying the train or leaving it boarding after departure.
            double lastBoarding = departureClock - 20.0;
            // With 20 s or less left, the last boarding moves to 1 s before departure, or to now
            // if that is later. Now 1095 and departure 1100 give 1099 and a 4 s span. With
            // departure already behind now, the span is 0, every time equals now, and no figure
            // counts as still waiting.
            if (lastBoarding <= now)
                lastBoarding = Math.Max(now, departureClock - 1.0);
            double span = Math.Max(0.0, lastBoarding - now);
            Random random = Simulator.Random;
            for (int i = 0; i < passengerCount; i++)
            {
                if (i == passengerCount - 1)
                {
                    boardingTimes[i] = lastBoarding;
                    continue;
                }
                double bucketStart = now + span * i / passengerCount;
                double bucketEnd = now + span * (i + 1) / passengerCount;
                double jitter = 0.20 + random.NextDouble() * 0.60;
                boardingTimes[i] = bucketStart + (bucketEnd - bucketStart) * jitter;
            }
            // Every earlier bucket ends before the last boarding time, so the times are already
            // ascending and the sort leaves their order as it is.
            Array.Sort(boardingTimes);
            state.AiPassengerBoardingTimes = boardingTimes;
            state.AiScheduledDepartureClockS = departureClock;
        }

        /// <summary>
        /// Configured waiting count from the stop's platform item. A raw value of 10000 or more has
        /// 10000 taken off, so 10012 gives 12, and negatives become 0. A stop without a platform
        /// item gives 0.
        /// </summary>
        private int GetConfiguredPassengerCountForStop(Train.StationStop stationStop)
        {
            if (stationStop == null || stationStop.PlatformItem == null)
                return 0;
            int rawCount = stationStop.PlatformItem.NumPassengersWaiting;
            if (rawCount >= 10000)
                rawCount -= 10000;
            return Math.Max(0, rawCount);
        }

        /// <summary>
        /// Counts list entries of type Passenger whose departure station equals the train's current
        /// station number. Entries of other types are ignored, and a missing list counts as 0.
        /// </summary>
        private int CountPassengersForStop(Train train, Train.StationStop stationStop)
        {
            if (train == null || stationStop == null || stationStop.PlatformItem == null || stationStop.PlatformItem.PassengerList == null)
                return 0;

            int count = 0;
            for (int i = 0; i < stationStop.PlatformItem.PassengerList.Count; i++)
            {
                Passenger passenger = stationStop.PlatformItem.PassengerList[i] as Passenger;
                if (passenger != null && passenger.DepartureStation == train.ActualStationNumber)
                    count++;
            }
            return count;
        }

        /// <summary>
        /// Records the distance travelled at lock start for the fallback release. It also clears
        /// the occupancy history, so the clearance-distance path only opens after the train has
        /// been seen on the platform.
        /// </summary>
        private void BeginDeparturePlatformLock(PlatformRuntimeState state)
        {
            state.DepartureLocked = true;
            state.PlatformWasOccupied = false;
            state.LockStartDistanceM = state.Train.DistanceTravelledM;
            state.ClearStartDistanceM = float.NaN;
        }

        /// <summary>
        /// Releases the lock in one of two ways. If the occupancy check works and the train has
        /// been seen on the platform, the first unoccupied frame records the distance travelled,
        /// and the state is released once the train has moved DeparturePlatformClearanceM further.
        /// If the check throws, or the train was never seen there, release waits until the train
        /// has moved its own length plus 25 m from the lock start; a 200 m train needs 225 m.
        /// </summary>
        private void UpdateDeparturePlatformLock(PlatformRuntimeState state)
        {
            Train train = state.Train;
            if (train == null || state.PlatformItem == null)
            {
                ReleasePlatformState(state);
                return;
            }

            bool isOccupied = false;
            bool occupancyChecked = false;
            try
            {
                isOccupied = train.CheckStationPosition(state.PlatformItem, state.Direction, state.TCSectionIndex);
                occupancyChecked = true;
            }
            catch
            {
                // Keep the non-blocking fallback below if the occupancy check fails.
            }

            // Any occupied frame clears the recorded distance, so the 25 m clearance restarts from
            // the next unoccupied frame.
            if (occupancyChecked && isOccupied)
            {
                state.PlatformWasOccupied = true;
                state.ClearStartDistanceM = float.NaN;
                return;
            }

            if (occupancyChecked && state.PlatformWasOccupied)
            {
                if (float.IsNaN(state.ClearStartDistanceM))
                {
                    state.ClearStartDistanceM = train.DistanceTravelledM;
                    return;
                }
                // The absolute difference lets the measure work whether DistanceTravelledM grows
                // or shrinks.
                if (Math.Abs(train.DistanceTravelledM - state.ClearStartDistanceM) >= DeparturePlatformClearanceM)
                    ReleasePlatformState(state);
                return;
            }

            // If occupancy cannot be evaluated, do not let the platform remain hidden forever.
            if (Math.Abs(train.DistanceTravelledM - state.LockStartDistanceM) >= Math.Max(DeparturePlatformClearanceM, train.Length + DeparturePlatformClearanceM))
                ReleasePlatformState(state);
        }

        /// <summary>
        /// Hands author figures back to normal scenery control: visible, with no platform reference
        /// and index 0. Generated figures are hidden but stay in the scenery list. The dictionary
        /// entry is removed only if it is still this instance, so releasing a stale state cannot
        /// remove a newer group that TrySpawn stored under the same reference.
        /// </summary>
        private void ReleasePlatformState(PlatformRuntimeState state)
        {
            if (state == null)
                return;

            for (int i = 0; i < state.AuthorShapes.Count; i++)
            {
                PlatformPassengerShape shape = state.AuthorShapes[i];
                if (shape == null)
                    continue;
                shape.ControlledByPassengerSystem = false;
                shape.PlatformReference = -1;
                shape.VisibilityIndex = 0;
                shape.Visible = true;
            }

            for (int i = 0; i < state.GeneratedShapes.Count; i++)
            {
                PlatformPassengerShape shape = state.GeneratedShapes[i];
                if (shape != null)
                    shape.Visible = false;
            }

            PlatformRuntimeState current;
            if (PlatformStates.TryGetValue(state.PlatformReference, out current) && ReferenceEquals(current, state))
            {
                PlatformRuntimeState removed;
                PlatformStates.TryRemove(state.PlatformReference, out removed);
            }
        }

        /// <summary>
        /// A stop matches a platform object when either of the object's track item ids equals the
        /// stop's own platform reference, or any reference held by the stop's platform item.
        /// </summary>
        private bool StopMatchesPlatformObject(Train.StationStop stop, int firstTrItemId, int secondTrItemId)
        {
            if (stop == null || stop.PlatformItem == null)
                return false;
            if (stop.PlatformReference == firstTrItemId || stop.PlatformReference == secondTrItemId)
                return true;
            int[] references = stop.PlatformItem.PlatformReference;
            if (references == null)
                return false;
            for (int i = 0; i < references.Length; i++)
            {
                int reference = references[i];
                if (reference == firstTrItemId || reference == secondTrItemId)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Considers active passenger trains whose first stop is a station stop matching this
        /// platform. A train already at the station is preferred; among equals the smaller absolute
        /// distance to the stop wins, and on a tie the train met first in the list keeps the place.
        /// A NaN or infinite distance ranks as float.MaxValue.
        /// </summary>
        private Train FindBestTrainForPlatformReferences(int firstTrItemId, int secondTrItemId, out Train.StationStop stationStop)
        {
            stationStop = null;
            Train bestTrain = null;
            bool bestAtStation = false;
            float bestDistance = float.MaxValue;
            if (Viewer.Simulator.Trains == null)
                return null;

            foreach (Train train in Viewer.Simulator.Trains)
            {
                if (!IsActivePassengerServiceTrain(train))
                    continue;
                if (train.StationStops == null || train.StationStops.Count == 0)
                    continue;

                Train.StationStop candidateStop = train.StationStops[0];
                if (candidateStop == null || candidateStop.PlatformItem == null)
                    continue;
                if (candidateStop.ActualStopType != Train.StationStop.STOPTYPE.STATION_STOP)
                    continue;
                if (!StopMatchesPlatformObject(candidateStop, firstTrItemId, secondTrItemId))
                    continue;

                bool atStation = train.AtStation;
                float candidateDistance = Math.Abs(candidateStop.DistanceToTrainM);
                if (float.IsNaN(candidateDistance) || float.IsInfinity(candidateDistance))
                    candidateDistance = float.MaxValue;

                if (bestTrain == null ||
                    (atStation && !bestAtStation) ||
                    (atStation == bestAtStation && candidateDistance < bestDistance))
                {
                    bestTrain = train;
                    stationStop = candidateStop;
                    bestAtStation = atStation;
                    bestDistance = candidateDistance;
                }
            }

            return bestTrain;
        }

        /// <summary>
        /// Only the five listed player and AI train types qualify; any other train type never gets
        /// platform passengers.
        /// </summary>
        private bool IsActivePassengerServiceTrain(Train train)
        {
            if (train == null)
                return false;
            switch (train.TrainType)
            {
                case Train.TRAINTYPE.PLAYER:
                case Train.TRAINTYPE.INTENDED_PLAYER:
                case Train.TRAINTYPE.AI:
                case Train.TRAINTYPE.AI_PLAYERDRIVEN:
                case Train.TRAINTYPE.AI_PLAYERHOSTING:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Only the first entry of the stop list is considered. A non-station stop, or a stop
        /// without a platform item, yields null even if a later stop is a station.
        /// </summary>
        private Train.StationStop GetNextPassengerStationStop(Train train)
        {
            if (!IsActivePassengerServiceTrain(train) || train.StationStops == null || train.StationStops.Count == 0)
                return null;
            Train.StationStop nextStop = train.StationStops[0];
            if (nextStop == null || nextStop.PlatformItem == null || nextStop.ActualStopType != Train.StationStop.STOPTYPE.STATION_STOP)
                return null;
            return nextStop;
        }

        /// <summary>
        /// A train with a passenger stop is marked pending when its next platform reference differs
        /// from the one last seen, or is seen for the first time. A pending train whose platform
        /// has no state yet is matched against the platform objects of the given world files and
        /// spawned through TrySpawnIntoPublishedWorldFile. At the end, trains without a passenger
        /// stop are removed from both tracking sets, so their next sighting counts as a change
        /// again.
        /// </summary>
        [CallOnThread("Loader")]
        internal void TrySpawnForChangedTrainStops(IList<WorldFile> worldFiles)
        {
            if (worldFiles == null || worldFiles.Count == 0 || Viewer.Simulator.Trains == null || !HasPassengerDefinitions())
                return;
            LogPassengerTrainInventory();

            ActivePassengerTrainScratch.Clear();
            foreach (Train train in Viewer.Simulator.Trains)
            {
                Train.StationStop nextStop = GetNextPassengerStationStop(train);
                if (nextStop == null)
                    continue;
                ActivePassengerTrainScratch.Add(train);
                int platformReference = nextStop.PlatformReference;
                // A negative reference still keeps the train listed as active, so its tracking
                // survives, but it never triggers a scan.
                if (platformReference < 0)
                    continue;

                int previousPlatformReference;
                if (!ObservedNextPlatformReferences.TryGetValue(train, out previousPlatformReference) ||
                    previousPlatformReference != platformReference)
                {
                    ObservedNextPlatformReferences[train] = platformReference;
                    PendingPlatformRescans.Add(train);
                    ANDiagnosticLogger.LogBlock("PAX-GENERATION", "Next passenger stop changed", new string[] {
                        "Train        = " + DescribePassengerTrain(train),
                        "Station      = " + (nextStop.PlatformItem == null ? "<null>" : (nextStop.PlatformItem.Name ?? "<unnamed>")),
                        "PlatformRef  = " + platformReference.ToString(CultureInfo.InvariantCulture),
                        "World files  = " + worldFiles.Count.ToString(CultureInfo.InvariantCulture),
                        "Action       = pending platform rescan"
                    });
                }

                PlatformRuntimeState existingState;
                // An existing state clears the pending mark only when it belongs to this train. A
                // state held by another train leaves the mark set, so later calls try again once
                // that state is gone.
                if (PlatformStates.TryGetValue(platformReference, out existingState))
                {
                    if (ReferenceEquals(existingState.Train, train))
                        PendingPlatformRescans.Remove(train);
                    continue;
                }
                if (!PendingPlatformRescans.Contains(train))
                    continue;

                bool foundPlatform = false;
                int foundTileX = 0;
                int foundTileZ = 0;
                for (int worldIndex = 0; worldIndex < worldFiles.Count; worldIndex++)
                {
                    WorldFile worldFile = worldFiles[worldIndex];
                    if (worldFile == null || worldFile.PassengerPlatforms == null || worldFile.PassengerPlatforms.Count == 0)
                        continue;
                    for (int platformIndex = 0; platformIndex < worldFile.PassengerPlatforms.Count; platformIndex++)
                    {
                        PlatformObj platformObj = worldFile.PassengerPlatforms[platformIndex];
                        // Both track item ids of the platform object are tried against the stop.
                        if (platformObj == null || !StopMatchesPlatformObject(nextStop, platformObj.getTrItemID(0), platformObj.getTrItemID(1)))
                            continue;
                        foundPlatform = true;
                        foundTileX = worldFile.TileX;
                        foundTileZ = worldFile.TileZ;
                        TrySpawnIntoPublishedWorldFile(worldFile, platformObj);
                        // Stops at the first platform object that produced a state; further
                        // matches would only reach the existing-state checks in TrySpawn.
                        if (PlatformStates.ContainsKey(platformReference))
                            break;
                    }
                    if (PlatformStates.ContainsKey(platformReference))
                        break;
                }

                PlatformRuntimeState spawnedState;
                bool spawnOccurred = PlatformStates.TryGetValue(platformReference, out spawnedState);
                ANDiagnosticLogger.LogBlock("PAX-GENERATION", "Platform rescan result", new string[] {
                    "Train        = " + DescribePassengerTrain(train),
                    "PlatformRef  = " + platformReference.ToString(CultureInfo.InvariantCulture),
                    "Platform obj = " + (foundPlatform ? "FOUND" : "NOT FOUND IN LOADED WORLD"),
                    string.Format(CultureInfo.InvariantCulture, "Matched tile = {0},{1}", foundTileX, foundTileZ),
                    "Runtime state= " + (spawnOccurred ? "PRESENT" : "MISSING"),
                    "Result       = " + (spawnOccurred && ReferenceEquals(spawnedState.Train, train)
                        ? "SUCCESS"
                        : (foundPlatform ? "NO GROUP CREATED - see PAX-GENERATION details" : "WAITING FOR PLATFORM TILE"))});
                // The pending mark survives only when a state exists but belongs to another train.
                // After a successful spawn, or a scan that created nothing, the mark is cleared,
                // and this method does not scan for the train again until its next platform
                // changes.
                if (!spawnOccurred || ReferenceEquals(spawnedState.Train, train))
                    PendingPlatformRescans.Remove(train);
            }

            RemovedPassengerTrainScratch.Clear();
            // Removals are collected first because the dictionary cannot be changed while it is
            // being enumerated.
            foreach (KeyValuePair<Train, int> entry in ObservedNextPlatformReferences)
            {
                if (!ActivePassengerTrainScratch.Contains(entry.Key))
                    RemovedPassengerTrainScratch.Add(entry.Key);
            }
            for (int i = 0; i < RemovedPassengerTrainScratch.Count; i++)
            {
                Train train = RemovedPassengerTrainScratch[i];
                ObservedNextPlatformReferences.Remove(train);
                PendingPlatformRescans.Remove(train);
            }
        }

        /// <summary>
        /// Drops every state owned by the unloading world file. Shape flags are left as they are,
        /// and generated shapes stay in that file's scenery list.
        /// </summary>
        [CallOnThread("Loader")]
        internal void OnWorldFileUnloading(WorldFile worldFile)
        {
            if (worldFile == null)
                return;

            foreach (KeyValuePair<int, PlatformRuntimeState> entry in PlatformStates)
            {
                PlatformRuntimeState state = entry.Value;
                if (state == null || !ReferenceEquals(state.OwnerWorldFile, worldFile))
                    continue;
                PlatformRuntimeState removed;
                PlatformStates.TryRemove(entry.Key, out removed);
            }
        }

        /// <summary>
        /// Rebinds a group to a reloaded world file of the same tile. Author figures are matched to
        /// their reloaded counterparts, and any without a counterpart leave the group. Generated
        /// figures are rebuilt from the old shape's file path and reference path, keeping location,
        /// flags, visibility and index, and are added to the new scenery list. The state then
        /// points at the new file and tile.
        /// </summary>
        [CallOnThread("Loader")]
        private void ReattachExistingStateToWorldFile(PlatformRuntimeState state, WorldFile worldFile, List<StaticShape> sceneryObjects)
        {
            if (state == null || worldFile == null || sceneryObjects == null)
                return;

            List<PlatformPassengerShape> reboundAuthorShapes = new List<PlatformPassengerShape>(state.AuthorShapes.Count);
            List<PlatformPassengerShape> reboundGeneratedShapes = new List<PlatformPassengerShape>(state.GeneratedShapes.Count);

            for (int i = 0; i < state.AuthorShapes.Count; i++)
            {
                PlatformPassengerShape oldShape = state.AuthorShapes[i];
                if (oldShape == null)
                    continue;

                PlatformPassengerShape replacement = FindReloadedAuthorPassenger(oldShape, sceneryObjects);
                if (replacement == null)
                    continue;

                // Carrying over visibility and index keeps the subset chosen by ShouldRender the
                // same across the reload.
                replacement.Visible = oldShape.Visible;
                replacement.PlatformReference = state.PlatformReference;
                replacement.VisibilityIndex = oldShape.VisibilityIndex;
                replacement.ControlledByPassengerSystem = true;
                reboundAuthorShapes.Add(replacement);
            }

            for (int i = 0; i < state.GeneratedShapes.Count; i++)
            {
                PlatformPassengerShape oldGenerated = state.GeneratedShapes[i];
                if (oldGenerated == null || oldGenerated.SharedShape == null)
                    continue;

                string shapePath = oldGenerated.SharedShape.FilePath;
                if (string.IsNullOrEmpty(shapePath))
                    continue;

                string key = shapePath;
                // Same NUL-separated key form that TrySpawn uses for generated shapes, so the
                // rebuilt shape resolves the same model and texture folder.
                if (!string.IsNullOrEmpty(oldGenerated.SharedShape.ReferencePath))
                    key += "\0" + oldGenerated.SharedShape.ReferencePath;

                PlatformPassengerShape replacement = new PlatformPassengerShape(Viewer, key, new NORVELIN.Common.WorldPosition(oldGenerated.Location), oldGenerated.Flags);
                replacement.Visible = oldGenerated.Visible;
                replacement.PlatformReference = state.PlatformReference;
                replacement.VisibilityIndex = oldGenerated.VisibilityIndex;
                replacement.ControlledByPassengerSystem = true;
                replacement.IsAuthorPlacedPassenger = false;
                replacement.SourceShapeName = oldGenerated.SourceShapeName;

                int beforeCount = sceneryObjects.Count;
                sceneryObjects.Add(replacement);
                ANDiagnosticLogger.Log("PAX-GENERATION", string.Format(CultureInfo.InvariantCulture,
                    "sceneryObjects ADD rebind tile={0},{1} platform={2} count={3}->{4} shape={5}",
                    worldFile.TileX, worldFile.TileZ, state.PlatformReference, beforeCount, sceneryObjects.Count, shapePath));
                reboundGeneratedShapes.Add(replacement);
            }

            state.OwnerWorldFile = worldFile;
            state.OwnerTileX = worldFile.TileX;
            state.OwnerTileZ = worldFile.TileZ;
            state.AuthorShapes = reboundAuthorShapes;
            state.GeneratedShapes = reboundGeneratedShapes;
        }

        /// <summary>
        /// A reloaded figure matches when it is an uncontrolled author figure with the same source
        /// shape name (case-insensitive), on the same tile, and within 0.1 m of the old position,
        /// since the squared-length limit is 0.01. The first match in list order is returned.
        /// </summary>
        private PlatformPassengerShape FindReloadedAuthorPassenger(PlatformPassengerShape oldShape, List<StaticShape> sceneryObjects)
        {
            if (oldShape == null || sceneryObjects == null)
                return null;

            NORVELIN.Common.WorldPosition oldLocation = oldShape.Location;
            for (int i = 0; i < sceneryObjects.Count; i++)
            {
                PlatformPassengerShape candidate = sceneryObjects[i] as PlatformPassengerShape;
                if (candidate == null || !candidate.IsAuthorPlacedPassenger || candidate.ControlledByPassengerSystem)
                    continue;
                if (!string.Equals(candidate.SourceShapeName, oldShape.SourceShapeName, StringComparison.OrdinalIgnoreCase))
                    continue;

                NORVELIN.Common.WorldPosition candidateLocation = candidate.Location;
                if (candidateLocation.TileX != oldLocation.TileX || candidateLocation.TileZ != oldLocation.TileZ)
                    continue;

                Vector3 delta = candidateLocation.Location - oldLocation.Location;
                if (delta.LengthSquared() <= 0.01f)
                    return candidate;
            }
            return null;
        }

        /// <summary>
        /// Spawns into a copy of the scenery list and replaces the world file's list reference only
        /// when the copy grew, so code still holding the previous list never sees it change.
        /// Claimed author figures are the same objects in both lists, so their flag changes take
        /// effect even when nothing was added and the original list stays in place.
        /// </summary>
        [CallOnThread("Loader")]
        private void TrySpawnIntoPublishedWorldFile(WorldFile worldFile, PlatformObj platformObj)
        {
            if (worldFile == null || platformObj == null)
                return;
            List<StaticShape> currentObjects = worldFile.sceneryObjects;
            if (currentObjects == null)
                return;

            int originalCount = currentObjects.Count;
            List<StaticShape> replacementObjects = new List<StaticShape>(currentObjects);
            TrySpawn(worldFile, platformObj, replacementObjects, worldFile.PassengerPlatforms);
            if (replacementObjects.Count == originalCount)
                return;

            worldFile.sceneryObjects = replacementObjects;
            ANDiagnosticLogger.LogBlock("PAX-GENERATION", "Published safe scenery snapshot", new string[] {
                string.Format(CultureInfo.InvariantCulture, "Tile         = {0},{1}", worldFile.TileX, worldFile.TileZ),
                string.Format(CultureInfo.InvariantCulture, "Objects      = {0} -> {1}", originalCount, replacementObjects.Count),
                "Reason       = dynamic passenger update"
            });
        }

        /// <summary>
        /// Builds one passenger group for the stop served by this platform object. The steps run in
        /// this order: check the track items and find the serving train; handle an existing group
        /// for the reference; settle the count; measure the platform span and side; claim author
        /// figures; place generated figures. Finally the group is shuffled, its visibility indices
        /// are numbered, and the state is stored.
        /// </summary>
        [CallOnThread("Loader")]
        internal void TrySpawn(WorldFile worldFile, PlatformObj platformObj, List<StaticShape> sceneryObjects,
            IList<PlatformObj> loadedPlatformObjects)
        {
            if (worldFile == null || platformObj == null || sceneryObjects == null || !HasPassengerDefinitions())
                return;

            int firstTrItemId = platformObj.getTrItemID(0);
            int secondTrItemId = platformObj.getTrItemID(1);
            // A platform object without a first track item id is ignored. The second id is
            // optional, and when it is absent the first item's location stands in for the far end.
            if (firstTrItemId < 0)
                return;
            if (Viewer.Simulator.TDB == null || Viewer.Simulator.TDB.TrackDB == null || Viewer.Simulator.TDB.TrackDB.TrItemTable == null)
                return;

            TrItem[] trItems = Viewer.Simulator.TDB.TrackDB.TrItemTable;
            // The first id must index a platform item in the track item table.
            if (firstTrItemId >= trItems.Length || !(trItems[firstTrItemId] is PlatformItem))
                return;

            PlatformItem platformItem = (PlatformItem)trItems[firstTrItemId];
            PlatformItem secondPlatformItem = secondTrItemId >= 0 && secondTrItemId < trItems.Length ? trItems[secondTrItemId] as PlatformItem : null;

            Train.StationStop stationStop;
            Train train = FindBestTrainForPlatformReferences(firstTrItemId, secondTrItemId, out stationStop);
            if (train == null || stationStop == null || stationStop.PlatformItem == null)
                return;

            // The station name is the item's station, else its item name, else the stop's platform
            // name, else empty.
            string stationName = !string.IsNullOrEmpty(platformItem.Station)
                ? platformItem.Station
                : platformItem.ItemName;
            if (string.IsNullOrEmpty(stationName))
                stationName = stationStop.PlatformItem.Name ?? string.Empty;
            ANDiagnosticLogger.LogBlock("PAX-GENERATION", "Matched platform object", new string[] {
                "Train        = " + DescribePassengerTrain(train),
                "Station      = " + (stationName ?? "<null>"),
                "PlatformRef  = " + stationStop.PlatformReference.ToString(CultureInfo.InvariantCulture),
                string.Format(CultureInfo.InvariantCulture, "TrItem IDs   = {0}, {1}", firstTrItemId, secondTrItemId),
                string.Format(CultureInfo.InvariantCulture, "World tile   = {0},{1}", worldFile.TileX, worldFile.TileZ)
            });

            WorldLocation platformLocation = new WorldLocation(platformItem.TileX, platformItem.TileZ, platformItem.X, platformItem.Y, platformItem.Z);
            TrackNode[] trackNodes = Viewer.Simulator.TDB.TrackDB.TrackNodes;
            if (trackNodes == null)
                return;

            Traveller platformTraveller = new Traveller(Viewer.Simulator.TSectionDat, trackNodes, platformLocation.TileX, platformLocation.TileZ, platformLocation.Location.X, platformLocation.Location.Z);

            PlatformRuntimeState existingState;
            // An existing group for this reference is never duplicated. The same world file skips;
            // another world file on the same tile, as after a reload, gets the group rebound into
            // it; a different tile leaves the group with its current owner.
            if (PlatformStates.TryGetValue(stationStop.PlatformReference, out existingState))
            {
                if (ReferenceEquals(existingState.OwnerWorldFile, worldFile))
                {
                    ANDiagnosticLogger.LogBlock("PAX-GENERATION", "Spawn skipped", new string[] {
                        "Train        = " + DescribePassengerTrain(train),
                        "PlatformRef  = " + stationStop.PlatformReference.ToString(CultureInfo.InvariantCulture),
                        "Reason       = group already exists in this WorldFile"
                    });
                    return;
                }
                if (existingState.OwnerTileX == worldFile.TileX && existingState.OwnerTileZ == worldFile.TileZ)
                {
                    ReattachExistingStateToWorldFile(existingState, worldFile, sceneryObjects);
                    ANDiagnosticLogger.LogBlock("PAX-GENERATION", "Existing passenger group rebound", new string[] {
                        "Train        = " + DescribePassengerTrain(train),
                        "PlatformRef  = " + stationStop.PlatformReference.ToString(CultureInfo.InvariantCulture),
                        string.Format(CultureInfo.InvariantCulture, "World tile   = {0},{1}", worldFile.TileX, worldFile.TileZ),
                        "Result       = REBOUND AFTER WORLD REFRESH"
                    });
                    return;
                }
                ANDiagnosticLogger.LogBlock("PAX-GENERATION", "Spawn skipped", new string[] {
                    "Train        = " + DescribePassengerTrain(train),
                    "PlatformRef  = " + stationStop.PlatformReference.ToString(CultureInfo.InvariantCulture),
                    "Reason       = same PlatformReference already owned by another loaded tile"
                });
                return;
            }

            // Each step only raises the count or fills it in. It starts from the train's actual
            // station count, takes the passenger list count if larger while the train is not yet
            // at the station, and takes the configured count for a non-player-driven train that
            // still has none. The waypoint capacity then applies if larger. Example: an AI train
            // approaching with actual 0 and list 0 takes a configured 12, and a waypoint capacity
            // of 16 raises that to 16.
            int passengerCount = Math.Max(0, train.ActualPassengerCountAtStation);
            string countSource = "ActualPassengerCountAtStation";
            if (!train.AtStation)
            {
                int listCount = CountPassengersForStop(train, stationStop);
                if (listCount > passengerCount)
                {
                    passengerCount = listCount;
                    countSource = "PassengerList";
                }
            }
            if (passengerCount <= 0 && !train.IsPlayerDriven)
            {
                passengerCount = GetConfiguredPassengerCountForStop(stationStop);
                countSource = "PlatformItem.NumPassengersWaiting (.act/.tdb)";
            }
            if (Viewer.Simulator.PaxPlatformWaypoints != null)
                passengerCount = Math.Max(passengerCount,
                    Viewer.Simulator.PaxPlatformWaypoints.GetVisualPassengerCapacity(train, stationStop, passengerCount));
            if (passengerCount <= 0)
            {
                ANDiagnosticLogger.LogBlock("PAX-GENERATION", "Spawn skipped", new string[] {
                    "Train        = " + DescribePassengerTrain(train),
                    "Station      = " + (stationName ?? "<null>"),
                    "PlatformRef  = " + stationStop.PlatformReference.ToString(CultureInfo.InvariantCulture),
                    "Configured   = " + GetConfiguredPassengerCountForStop(stationStop).ToString(CultureInfo.InvariantCulture),
                    "Reason       = passenger count is zero"});
                return;
            }

            if (!train.IsPlayerDriven)
            {
                ANDiagnosticLogger.LogBlock("PAX-GENERATION", "AI/Traffic passenger count resolved", new string[] {
                    "Train        = " + DescribePassengerTrain(train),
                    "Station      = " + (stationName ?? "<null>"),
                    "PlatformRef  = " + stationStop.PlatformReference.ToString(CultureInfo.InvariantCulture),
                    "Count        = " + passengerCount.ToString(CultureInfo.InvariantCulture),
                    "Source       = " + countSource
                });
            }

            WorldLocation secondPlatformLocation = secondPlatformItem != null
                ? new WorldLocation(secondPlatformItem.TileX, secondPlatformItem.TileZ, secondPlatformItem.X, secondPlatformItem.Y, secondPlatformItem.Z)
                : platformLocation;

            bool reversedDirection = false;
            // Distance along the track from the first end to the second. A result of zero or less
            // triggers one reversal and a second measurement, and reversedDirection records the
            // reversal for the side choice below.
            float platformSpan = platformTraveller.DistanceTo(secondPlatformLocation.TileX, secondPlatformLocation.TileZ, secondPlatformLocation.Location.X, secondPlatformLocation.Location.Y, secondPlatformLocation.Location.Z);
            if (platformSpan <= 0f)
            {
                platformTraveller.ReverseDirection();
                reversedDirection = true;
                platformSpan = platformTraveller.DistanceTo(secondPlatformLocation.TileX, secondPlatformLocation.TileZ, secondPlatformLocation.Location.X, secondPlatformLocation.Location.Y, secondPlatformLocation.Location.Z);
            }
            if (platformSpan <= 1f)
                platformSpan = DefaultPlatformLengthM;

            // Placement covers 5 % to 95 % of the span, measured from the traveller's start. A 120
            // m span gives a centre of 60 m, a start of 6 m and an end of 114 m.
            float centerOffset = platformSpan * 0.5f;
            float placementStart = centerOffset * 0.10f;
            float placementEnd = centerOffset + centerOffset * 0.9f;

            // The authored side is PlatformSide[0] when the array has at least two entries, else
            // forward. It is flipped once for a timetable train whose stop direction is non-zero
            // and once if the traveller was reversed, so the two flips together cancel. The result
            // is only the fallback for DetectPhysicalPlatformSide.
            bool stopPointsTrackForward = true;
            if (stationStop.PlatformItem.PlatformSide != null && stationStop.PlatformItem.PlatformSide.Length >= 2)
                stopPointsTrackForward = stationStop.PlatformItem.PlatformSide[0];
            if (train is Norvelin.Simulation.Timetables.TTTrain && stationStop.Direction != 0)
                reversedDirection = !reversedDirection;
            if (reversedDirection)
                stopPointsTrackForward = !stopPointsTrackForward;

            float fallbackSideSign = stopPointsTrackForward ? 1f : -1f;
            float sideSign = DetectPhysicalPlatformSide(worldFile, sceneryObjects, platformTraveller, placementStart, placementEnd, fallbackSideSign,
                stationStop, stationName);

            float generatedBandInnerM;
            float generatedBandOuterM;
            MeasurePassengerPlacementBand(sceneryObjects, platformTraveller, placementStart, placementEnd, sideSign,
                out generatedBandInnerM, out generatedBandOuterM);

            Random random = Simulator.Random;

            // Author figures are searched only when static passenger shapes are configured. Their
            // distance is measured to the band's mid-line on the chosen side.
            List<PlatformPassengerShape> authorShapes = PassengerShapeNames.Count == 0
                ? new List<PlatformPassengerShape>(0)
                : FindAuthorPassengersOnPlatform(sceneryObjects, platformObj, loadedPlatformObjects, platformTraveller,
                    placementStart, placementEnd, sideSign, (generatedBandInnerM + generatedBandOuterM) * 0.5f);

            // If several platform objects overlap, no author-placed passenger is
            // assigned to more than this generated WPAS group. Only the remaining
            // pool capacity is filled with generated passengers.
            Shuffle(authorShapes, random);
            // A count of 10 with 4 author figures found claims all 4 and generates 6. With 14
            // found, 10 are claimed, none are generated, and the other 4 keep their flags
            // untouched.
            int usedAuthorCount = Math.Min(passengerCount, authorShapes.Count);
            int generatedCount = Math.Max(0, passengerCount - usedAuthorCount);

            List<PlatformPassengerShape> passengerGroup = new List<PlatformPassengerShape>(passengerCount);
            List<PlatformPassengerShape> authorGroup = new List<PlatformPassengerShape>(usedAuthorCount);
            List<PlatformPassengerShape> generatedGroup = new List<PlatformPassengerShape>(generatedCount);
            List<Vector2> acceptedPassengerXZ = new List<Vector2>(passengerCount);
            float minimumPassengerSpacingSq = MinimumPassengerSpacingM * MinimumPassengerSpacingM;

            // Every found author figure, claimed or not, seeds the spacing list, so generated
            // figures keep clear of all static figures near the platform.
            for (int i = 0; i < authorShapes.Count; i++)
            {
                NORVELIN.Common.WorldLocation existingLocation = authorShapes[i].Location.WorldLocation;
                acceptedPassengerXZ.Add(new Vector2(existingLocation.Location.X, existingLocation.Location.Z));
            }

            for (int i = 0; i < usedAuthorCount; i++)
            {
                PlatformPassengerShape shape = authorShapes[i];
                shape.ControlledByPassengerSystem = true;
                shape.PlatformReference = stationStop.PlatformReference;
                shape.Visible = true;
                passengerGroup.Add(shape);
                authorGroup.Add(shape);
            }

            // Generated figures come from the generated list, while the author search above relies
            // on names from the static list.
            PassengerDataFile generatedPassengerList = Viewer.Simulator.GeneratedPlatformPassengerList;
            for (int i = 0; i < generatedCount; i++)
            {
                if (generatedPassengerList == null || generatedPassengerList.Models.Count == 0)
                    break;

                // The winter flag follows the simulator season, so the list can return
                // season-specific models.
                string shapeName = generatedPassengerList.GetRandomShape(random, Viewer.Simulator.Season == SeasonType.Winter);

                string shapePath = ResolveGeneratedShapePath(shapeName);
                // A model missing from the generated-passenger folder is skipped. The group then
                // ends smaller than requested, and the summary reports PARTIAL.
                if (string.IsNullOrEmpty(shapePath))
                    continue;

                float passengerFootOffsetY = PlatformSurfaceGeometry.GetPassengerFootOffset(shapePath);

                Vector3 passengerPosition = Vector3.Zero;
                Traveller passengerTraveller = null;
                Vector3 passengerTangent = Vector3.Zero;
                bool positionAccepted = false;
                int acceptedAttempt = -1;
                PlatformSurfaceHit groundHit = null;
                PlatformSurfaceHit edgeProbeHit = null;
                // Each attempt draws a position along the platform from a normal distribution
                // around the centre. The spread grows by 6 % of its base per attempt: for a 120 m
                // span, 19.2 m on the first attempt and 46.8 m on the 25th. Up to eight draws look
                // for a value inside the placement range before the value is clamped to it.
                for (int attempt = 0; attempt < PlacementAttempts; attempt++)
                {
                    float attemptSpread = platformSpan * 0.16f * (1f + attempt * 0.06f);
                    float distanceAlongPlatform = centerOffset;
                    for (int normalAttempt = 0; normalAttempt < 8; normalAttempt++)
                    {
                        // Box–Muller transform. u1 is taken as 1 minus NextDouble so it lies in
                        // (0, 1] and Math.Log never receives zero.
                        double u1 = 1.0 - random.NextDouble();
                        double u2 = random.NextDouble();
                        double normalSample = Math.Sqrt(-2.0 * Math.Log(u1)) * Math.Cos(2.0 * Math.PI * u2);
                        distanceAlongPlatform = centerOffset + attemptSpread * (float)normalSample;
                        if (distanceAlongPlatform >= placementStart && distanceAlongPlatform <= placementEnd)
                            break;
                    }
                    distanceAlongPlatform = Math.Max(placementStart, Math.Min(placementEnd, distanceAlongPlatform));
                    Traveller candidateTraveller = new Traveller(platformTraveller);
                    candidateTraveller.Move(distanceAlongPlatform);
                    // The heading's right vector gives the lateral direction. Its Z component is
                    // subtracted, matching the negated Z in the world matrix built below.
                    Vector3 candidateTangent = Matrix.CreateRotationY(-candidateTraveller.RotY).Right;
                    // Bias generated models towards the inner edge of the band.
                    double lateralBiasSample = random.NextDouble();
                    float minimumSideOffset = generatedBandInnerM;
                    float maximumSideOffset = generatedBandOuterM;
                    float lateralRange = maximumSideOffset - minimumSideOffset;
                    // Squaring a uniform sample pushes most offsets inward. In a 2.5 to 3.2 m
                    // band, a sample of 0.5 gives 2.5 + 0.25 × 0.7 = 2.675 m, and the side sign
                    // then puts it on the platform side.
                    float sideOffset = (minimumSideOffset + (float)(lateralBiasSample * lateralBiasSample) * lateralRange) * sideSign;
                    float x = candidateTraveller.X + candidateTangent.X * sideOffset;
                    float z = candidateTraveller.Z - candidateTangent.Z * sideOffset;
                    PlatformSurfaceHit acceptedSurface;
                    // An attempt with no surface under the figure's origin is rejected.
                    if (!PlatformSurfaceGeometry.TryFindSurface(sceneryObjects, candidateTraveller.TileX, candidateTraveller.TileZ, x, z, candidateTraveller.Y, out acceptedSurface))
                        continue;

                    // Keep the whole model footprint on the same platform surface.
                    // Probe a point towards the track from the model origin; if
                    // that point is beyond the curb/slope/ballast, reject the spot.
                    float footprintClearance = sideOffset - PassengerPlatformEdgeClearanceM * sideSign;
                    float footprintX = candidateTraveller.X + candidateTangent.X * footprintClearance;
                    float footprintZ = candidateTraveller.Z - candidateTangent.Z * footprintClearance;
                    PlatformSurfaceHit edgeSurface;
                    if (!PlatformSurfaceGeometry.TryFindSurface(sceneryObjects, candidateTraveller.TileX, candidateTraveller.TileZ, footprintX, footprintZ, candidateTraveller.Y, out edgeSurface))
                        continue;
                    if (Math.Abs(edgeSurface.SurfaceY - acceptedSurface.SurfaceY) > 0.12f)
                        continue;

                    // The origin is set so the model's feet land on the surface: surface Y minus
                    // the model's foot offset.
                    float candidateFootY = acceptedSurface.SurfaceY - passengerFootOffsetY;
                    Vector3 candidatePosition = new Vector3(x, candidateFootY, z);
                    Vector2 candidateXZ = new Vector2(candidatePosition.X, candidatePosition.Z);
                    bool tooCloseToAccepted = false;
                    // A spot within 0.75 m of any author figure or already placed generated figure
                    // is rejected.
                    for (int acceptedIndex = 0; acceptedIndex < acceptedPassengerXZ.Count; acceptedIndex++)
                    {
                        if (Vector2.DistanceSquared(acceptedPassengerXZ[acceptedIndex], candidateXZ) < minimumPassengerSpacingSq)
                        {
                            tooCloseToAccepted = true;
                            break;
                        }
                    }
                    if (tooCloseToAccepted)
                        continue;

                    passengerPosition = candidatePosition;
                    passengerTraveller = candidateTraveller;
                    passengerTangent = candidateTangent;
                    // Added at once, so later figures in this group keep their spacing from this
                    // one.
                    acceptedPassengerXZ.Add(candidateXZ);
                    acceptedAttempt = attempt;
                    groundHit = acceptedSurface;
                    edgeProbeHit = edgeSurface;
                    positionAccepted = true;
                    break;
                }

                // After every attempt fails, the figure is logged and skipped, and the group is
                // left smaller.
                if (!positionAccepted || passengerTraveller == null)
                {
                    ANDiagnosticLogger.LogBlock("PLATFORM-GEOMETRY", "Passenger placement failed", new string[] {
                        "Train        = " + DescribePassengerTrain(train),
                        "Station      = " + (stationName ?? "<null>"),
                        "PlatformRef  = " + stationStop.PlatformReference.ToString(CultureInfo.InvariantCulture),
                        string.Format(CultureInfo.InvariantCulture, "Passenger    = {0}/{1} model={2}", i + 1, generatedCount, shapeName ?? "<null>"),
                        "Attempts     = " + PlacementAttempts.ToString(CultureInfo.InvariantCulture),
                        "Result       = no valid platform surface/spacing position"});
                    continue;
                }

                LogPlatformPlacement(train, stationStop, stationName, shapeName, i, generatedCount, acceptedAttempt,
                    passengerTraveller, passengerPosition, passengerFootOffsetY, groundHit, edgeProbeHit);

                // The base heading comes from the lateral direction scaled by the side sign,
                // turned into a yaw with Atan2(X, Z).
                Vector3 passengerFacing = passengerTangent * sideSign;
                float passengerYaw = (float)Math.Atan2(passengerFacing.X, passengerFacing.Z);

                // Most passengers wait looking towards the auto-detected platform
                // edge, with a moderate lateral scatter. The others face any
                // direction for variety.
                float passengerFinalYaw;
                double headingSample = random.NextDouble();
                // 70 % of figures get the base yaw plus up to ±0.25 rad of scatter; the other 30 %
                // get a uniform heading over the full circle.
                if (headingSample < 0.70)
                {
                    float headingScatterRangeRadians = 0.5f;
                    double headingOffsetSample = random.NextDouble();
                    float headingOffset = ((float)headingOffsetSample - 0.5f) * headingScatterRangeRadians;
                    passengerFinalYaw = passengerYaw + headingOffset;
                }
                else
                {
                    double randomHeadingSample = random.NextDouble();
                    passengerFinalYaw = (float)(randomHeadingSample * Math.PI * 2.0);
                }

                // The translation uses the position with Z negated, the same convention as the
                // lateral offsets above.
                Matrix passengerMatrix = Matrix.CreateRotationY(passengerFinalYaw);
                passengerMatrix.M41 = passengerPosition.X;
                passengerMatrix.M42 = passengerPosition.Y;
                passengerMatrix.M43 = -passengerPosition.Z;

                NORVELIN.Common.WorldPosition passengerLocation = new NORVELIN.Common.WorldPosition();
                passengerLocation.TileX = passengerTraveller.TileX;
                passengerLocation.TileZ = passengerTraveller.TileZ;
                passengerLocation.XNAMatrix = passengerMatrix;

                // The key is the model path, a NUL character and the generated texture folder.
                // ReattachExistingStateToWorldFile rebuilds keys in the same form from FilePath
                // and ReferencePath.
                string generatedShapeKey = shapePath + "\0" + GeneratedPassengerTexturePath;
                PlatformPassengerShape shape = new PlatformPassengerShape(Viewer, generatedShapeKey, passengerLocation);
                shape.Visible = true;
                shape.PlatformReference = stationStop.PlatformReference;
                shape.ControlledByPassengerSystem = true;
                shape.IsAuthorPlacedPassenger = false;
                shape.SourceShapeName = shapeName;
                int generatedBeforeCount = sceneryObjects.Count;
                sceneryObjects.Add(shape);
                ANDiagnosticLogger.Log("PAX-GENERATION", string.Format(CultureInfo.InvariantCulture,
                    "sceneryObjects ADD generated tile={0},{1} platform={2} count={3}->{4} shape={5}",
                    worldFile.TileX, worldFile.TileZ, stationStop.PlatformReference, generatedBeforeCount, sceneryObjects.Count, shapePath));

                passengerGroup.Add(shape);
                generatedGroup.Add(shape);
            }

            // PARTIAL whenever fewer generated figures were placed than requested, whether the
            // model was missing or no position passed.
            LogPassengerSpawnSummary(train, stationStop, stationName, worldFile, passengerCount,
                authorShapes.Count, usedAuthorCount, generatedCount, generatedGroup.Count,
                generatedGroup.Count == generatedCount ? "SUCCESS" : "PARTIAL - some generated passengers could not be placed/loaded");

            // Shuffling the combined group before numbering means a falling count hides figures in
            // random order, author and generated alike.
            Shuffle(passengerGroup, random);
            for (int i = 0; i < passengerGroup.Count; i++)
                passengerGroup[i].VisibilityIndex = i;

            // The stored count is the resolved count, which can exceed the figures actually
            // placed. The first PrepareFrameState overwrites it with the runtime count.
            PlatformRuntimeState removed;
            PlatformStates.TryRemove(stationStop.PlatformReference, out removed);
            PlatformStates[stationStop.PlatformReference] = new PlatformRuntimeState(
                stationStop.PlatformReference,
                stationStop.PlatformItem,
                stationStop.Direction,
                stationStop.TCSectionIndex,
                train,
                worldFile,
                passengerCount,
                authorGroup,
                generatedGroup);
        }

        /// <summary>
        /// Samples five points at 0, 25, 50, 75 and 100 % of the placement range. At each point it
        /// looks for an anchor surface at 2.5, 2.85 or 3.2 m. From the anchor it walks inward in
        /// 0.4 m steps down to 1.3 m, and outward up to 8 m, while the surface stays within 0.12 m
        /// of the anchor height. Samples narrower than 1.2 m are dropped, and fewer than three kept
        /// samples leave the 2.5 to 3.2 m default.
        /// </summary>
        private void MeasurePassengerPlacementBand(List<StaticShape> sceneryObjects, Traveller platformTraveller,
            float placementStart, float placementEnd, float sideSign, out float innerM, out float outerM)
        {
            innerM = 2.5f;
            outerM = innerM + PassengerSideRandomM;
            float[] sampleInner = new float[5];
            float[] sampleOuter = new float[5];
            int measured = 0;
            float usableLength = Math.Max(1f, placementEnd - placementStart);

            for (int sample = 0; sample < 5; sample++)
            {
                Traveller wayPoint = new Traveller(platformTraveller);
                wayPoint.Move(placementStart + usableLength * sample / 4f);
                Vector3 sideNormal = Matrix.CreateRotationY(-wayPoint.RotY).Right;

                float anchorM = 0f;
                float anchorY = 0f;
                for (int probe = 0; probe < 3; probe++)
                {
                    float probeM = 2.5f + probe * PassengerPlatformEdgeClearanceM;
                    PlatformSurfaceHit hit;
                    if (!PlatformSurfaceGeometry.TryFindSurface(sceneryObjects, wayPoint.TileX, wayPoint.TileZ,
                        wayPoint.X + sideNormal.X * probeM * sideSign,
                        wayPoint.Z - sideNormal.Z * probeM * sideSign, wayPoint.Y, out hit))
                        continue;
                    anchorM = probeM;
                    anchorY = hit.SurfaceY;
                    break;
                }
                // Anchor probes start at 2.5 m, so zero means no probe found a surface at this
                // point.
                if (anchorM == 0f)
                    continue;

                float innerSample = anchorM;
                for (float probeM = anchorM - 0.4f; probeM >= 1.3f; probeM -= 0.4f)
                {
                    PlatformSurfaceHit hit;
                    if (!PlatformSurfaceGeometry.TryFindSurface(sceneryObjects, wayPoint.TileX, wayPoint.TileZ,
                        wayPoint.X + sideNormal.X * probeM * sideSign,
                        wayPoint.Z - sideNormal.Z * probeM * sideSign, wayPoint.Y, out hit))
                        break;
                    if (Math.Abs(hit.SurfaceY - anchorY) > 0.12f)
                        break;
                    innerSample = probeM;
                }

                float outerSample = anchorM;
                for (float probeM = anchorM + 0.4f; probeM <= 8f; probeM += 0.4f)
                {
                    PlatformSurfaceHit hit;
                    if (!PlatformSurfaceGeometry.TryFindSurface(sceneryObjects, wayPoint.TileX, wayPoint.TileZ,
                        wayPoint.X + sideNormal.X * probeM * sideSign,
                        wayPoint.Z - sideNormal.Z * probeM * sideSign, wayPoint.Y, out hit))
                        break;
                    if (Math.Abs(hit.SurfaceY - anchorY) > 0.12f)
                        break;
                    outerSample = probeM;
                }

                if (outerSample - innerSample < 1.2f)
                    continue;

                sampleInner[measured] = innerSample;
                sampleOuter[measured] = outerSample;
                measured++;
            }

            if (measured < 3)
                return;

            // Inner and outer samples are sorted separately, so the two edges may come from
            // different points. The inner edge is the median plus 0.65 m, at least 1.7 m; the
            // outer edge is the lower-quartile outer sample minus 0.65 m, at most 7.5 m. With
            // inner samples 1.3, 1.3, 1.7, 2.1, index 2 gives 2.35 m; with outer samples 5.3, 5.7,
            // 6.1, 7.7, index 1 gives 5.05 m.
            Array.Sort(sampleInner, 0, measured);
            Array.Sort(sampleOuter, 0, measured);
            float measuredInner = Math.Max(1.7f, sampleInner[measured / 2] + 0.65f);
            float measuredOuter = Math.Min(7.5f, sampleOuter[measured / 4] - 0.65f);
            // A measured band narrower than 0.4 m keeps the default instead.
            if (measuredOuter < measuredInner + 0.40f)
                return;

            innerM = measuredInner;
            outerM = measuredOuter;
        }

        private float DetectPhysicalPlatformSide(WorldFile worldFile, List<StaticShape> sceneryObjects,
            Traveller platformTraveller, float placementStart, float placementEnd, float fallbackSideSign,
            Train.StationStop stationStop, string stationName)
        {
            // MSTS stop flags are not always sufficient for some .act/.pat/.tdb
            // combinations.  Detect the side that really has scenery surfaces,
            // and only fall back to the authored stop flags if both or neither
            // side is decisive.
            float[] lateralProbes = new float[] { 2.2f, 2.5f, 2.8f };
            // Seven evenly spaced points, three lateral distances and both sides give at most 21
            // surface hits per side.
            const int sideProbeSampleCount = 7;
            int positiveSideScore = 0;
            int negativeSideScore = 0;
            float usableLength = Math.Max(1f, placementEnd - placementStart);

            for (int sample = 0; sample < sideProbeSampleCount; sample++)
            {
                // With seven samples the fractions run 0, 1/6, 2/6 and so on up to 1, covering
                // both ends of the placement range.
                float fraction = sideProbeSampleCount == 1 ? 0f : (float)sample / (float)(sideProbeSampleCount - 1);
                Traveller wayPoint = new Traveller(platformTraveller);
                wayPoint.Move(placementStart + usableLength * fraction);
                Vector3 sideNormal = Matrix.CreateRotationY(-wayPoint.RotY).Right;

                for (int probe = 0; probe < lateralProbes.Length; probe++)
                {
                    float lateralProbe = lateralProbes[probe];
                    for (int direction = 0; direction < 2; direction++)
                    {
                        float testedSide = direction == 0 ? 1f : -1f;
                        float testX = wayPoint.X + sideNormal.X * lateralProbe * testedSide;
                        float testZ = wayPoint.Z - sideNormal.Z * lateralProbe * testedSide;
                        PlatformSurfaceHit ignored;
                        if (!PlatformSurfaceGeometry.TryFindSurface(sceneryObjects, wayPoint.TileX,
                            wayPoint.TileZ, testX, testZ, wayPoint.Y, out ignored))
                            continue;

                        if (testedSide > 0f)
                            positiveSideScore++;
                        else
                            negativeSideScore++;
                    }
                }
            }

            // The side with more hits wins. A tie, including no hits on either side, keeps the
            // authored fallback sign.
            float resolvedSideSign = fallbackSideSign;
            if (positiveSideScore > negativeSideScore)
                resolvedSideSign = 1f;
            else if (negativeSideScore > positiveSideScore)
                resolvedSideSign = -1f;
            return resolvedSideSign;
        }

        /// <summary>
        /// Finds author/static .s passengers that really belong to the current
        /// platform, so one physical passenger is never repeated by overlapping
        /// or multi-stop platform objects.
        /// </summary>
        private List<PlatformPassengerShape> FindAuthorPassengersOnPlatform(List<StaticShape> sceneryObjects,
            PlatformObj activePlatformObj, IList<PlatformObj> loadedPlatformObjects,
            Traveller platformTraveller, float placementStart, float placementEnd, float sideSign, float sideCenterM)
        {
            List<PlatformPassengerShape> assignedObjects = new List<PlatformPassengerShape>();
            if (sceneryObjects == null)
                return assignedObjects;

            const float ExplicitPlatformRadiusSq = 16.0f;
            float usableLength = Math.Max(1f, placementEnd - placementStart);
            // At least two samples, so both ends of the range are always measured.
            int sampleCount = Math.Max(2, (int)Math.Ceiling(usableLength / AuthorPassengerSampleStepM) + 1);

            // Neighbouring overlapping platform objects may both own a generated passenger.
            // Build searchable geometry from every currently loaded platform object while
            // excluding the active stop platform; a static passenger is rejected when any
            // configured pedestrian side is closer to another platform.
            List<PlatformSearchGeometry> loadedPlatforms = new List<PlatformSearchGeometry>();
            if (loadedPlatformObjects != null)
            {
                for (int platformIndex = 0; platformIndex < loadedPlatformObjects.Count; platformIndex++)
                {
                    PlatformObj candidatePlatform = loadedPlatformObjects[platformIndex];
                    if (candidatePlatform == null || ReferenceEquals(candidatePlatform, activePlatformObj))
                        continue;
                    PlatformSearchGeometry geometry;
                    if (TryCreatePlatformSearchGeometry(candidatePlatform, out geometry))
                        loadedPlatforms.Add(geometry);
                }
            }

            for (int i = 0; i < sceneryObjects.Count; i++)
            {
                PlatformPassengerShape candidate = sceneryObjects[i] as PlatformPassengerShape;
                // Only uncontrolled author figures whose shape is in the configured static list
                // are candidates, so figures already claimed by another group are skipped.
                if (candidate == null || !candidate.IsAuthorPlacedPassenger || candidate.ControlledByPassengerSystem)
                    continue;
                if (!IsConfiguredPassengerShape(candidate.SourceShapeName))
                    continue;

                NORVELIN.Common.WorldLocation passengerLocation = candidate.Location.WorldLocation;
                float nearestDistanceSq = float.MaxValue;
                float nearestOppositeDistanceSq = float.MaxValue;
                // For each candidate, the nearest squared 2D distance is taken over all samples,
                // both to this side's band mid-line and to the mirrored line across the track.
                for (int sample = 0; sample < sampleCount; sample++)
                {
                    float fraction = sampleCount == 1 ? 0f : (float)sample / (float)(sampleCount - 1);
                    float alongM = placementStart + usableLength * fraction;
                    Traveller platformPoint = new Traveller(platformTraveller);
                    platformPoint.Move(alongM);
                    Vector3 sideNormal = Matrix.CreateRotationY(-platformPoint.RotY).Right;

                    float sideOffset = sideCenterM * sideSign;
                    WorldLocation centerLine = new WorldLocation(
                        platformPoint.TileX,
                        platformPoint.TileZ,
                        platformPoint.X + sideNormal.X * sideOffset,
                        platformPoint.Y,
                        platformPoint.Z - sideNormal.Z * sideOffset);
                    float distanceSq = WorldLocation.GetDistanceSquared2D(ref passengerLocation, ref centerLine);
                    if (distanceSq < nearestDistanceSq)
                        nearestDistanceSq = distanceSq;

                    float oppositeOffset = -sideOffset;
                    WorldLocation oppositeSide = new WorldLocation(
                        platformPoint.TileX,
                        platformPoint.TileZ,
                        platformPoint.X + sideNormal.X * oppositeOffset,
                        platformPoint.Y,
                        platformPoint.Z - sideNormal.Z * oppositeOffset);
                    float oppositeDistanceSq = WorldLocation.GetDistanceSquared2D(ref passengerLocation, ref oppositeSide);
                    if (oppositeDistanceSq < nearestOppositeDistanceSq)
                        nearestOppositeDistanceSq = oppositeDistanceSq;
                }

                // For other loaded platform objects, either side counts, because their platform
                // side is not determined here.
                float nearestForeignPlatformDistanceSq = float.MaxValue;
                for (int platformIndex = 0; platformIndex < loadedPlatforms.Count; platformIndex++)
                {
                    float foreignDistanceSq = GetNearestAnySideDistanceSquared(
                        passengerLocation, loadedPlatforms[platformIndex], sideCenterM);
                    if (foreignDistanceSq < nearestForeignPlatformDistanceSq)
                        nearestForeignPlatformDistanceSq = foreignDistanceSq;
                }

                // ExplicitPlatformRadiusSq is compared with a squared distance here, so the cut-off
                // is 4 m from the band centre line and not 16 m. A passenger is taken only if it
                // is nearer this side's centre line than the mirrored line on the other side of
                // the track, and nearer than any side line of another loaded platform object. This
                // keeps one static figure from being claimed by two overlapping platform groups.
                if (nearestDistanceSq <= ExplicitPlatformRadiusSq &&
                    nearestDistanceSq < nearestOppositeDistanceSq &&
                    nearestDistanceSq < nearestForeignPlatformDistanceSq)
                    assignedObjects.Add(candidate);
            }

            return assignedObjects;
        }

        /// <summary>
        /// Rebuilds the span and placement range the same way TrySpawn does for another platform
        /// object, without any side choice or timetable flip. If the first id is not a platform
        /// item, the track nodes are missing, or Traveller construction throws, the method returns
        /// false and the platform is left out of the comparison.
        /// </summary>
        private bool TryCreatePlatformSearchGeometry(PlatformObj platformObj, out PlatformSearchGeometry geometry)
        {
            geometry = null;
            if (platformObj == null || Viewer.Simulator.TDB == null || Viewer.Simulator.TDB.TrackDB == null || Viewer.Simulator.TDB.TrackDB.TrItemTable == null)
                return false;

            int firstTrItemId = platformObj.getTrItemID(0);
            int secondTrItemId = platformObj.getTrItemID(1);
            TrItem[] trItems = Viewer.Simulator.TDB.TrackDB.TrItemTable;
            if (firstTrItemId < 0 || firstTrItemId >= trItems.Length)
                return false;

            PlatformItem platformItem = trItems[firstTrItemId] as PlatformItem;
            PlatformItem secondPlatformItem = secondTrItemId >= 0 && secondTrItemId < trItems.Length
                ? trItems[secondTrItemId] as PlatformItem
                : null;
            if (platformItem == null)
                return false;

            TrackNode[] trackNodes = Viewer.Simulator.TDB.TrackDB.TrackNodes;
            if (trackNodes == null)
                return false;

            WorldLocation platformLocation = new WorldLocation(platformItem.TileX, platformItem.TileZ, platformItem.X, platformItem.Y, platformItem.Z);
            WorldLocation secondPlatformLocation = secondPlatformItem != null
                ? new WorldLocation(secondPlatformItem.TileX, secondPlatformItem.TileZ, secondPlatformItem.X, secondPlatformItem.Y, secondPlatformItem.Z)
                : platformLocation;

            Traveller platformTraveller;
            try
            {
                platformTraveller = new Traveller(Viewer.Simulator.TSectionDat, trackNodes,
                    platformLocation.TileX, platformLocation.TileZ,
                    platformLocation.Location.X, platformLocation.Location.Z);
            }
            catch
            {
                return false;
            }

            float platformSpan = platformTraveller.DistanceTo(secondPlatformLocation.TileX, secondPlatformLocation.TileZ,
                secondPlatformLocation.Location.X, secondPlatformLocation.Location.Y, secondPlatformLocation.Location.Z);
            if (platformSpan <= 0f)
            {
                platformTraveller.ReverseDirection();
                platformSpan = platformTraveller.DistanceTo(secondPlatformLocation.TileX, secondPlatformLocation.TileZ,
                    secondPlatformLocation.Location.X, secondPlatformLocation.Location.Y, secondPlatformLocation.Location.Z);
            }
            if (platformSpan <= 1f)
                platformSpan = DefaultPlatformLengthM;

            float centerOffset = platformSpan * 0.5f;
            float placementStart = centerOffset * 0.10f;
            float placementEnd = centerOffset + centerOffset * 0.9f;
            geometry = new PlatformSearchGeometry(platformObj, platformTraveller, placementStart, placementEnd);
            return true;
        }

        /// <summary>
        /// Nearest squared 2D distance from a figure to either side line of the given platform,
        /// using the same sample spacing and band offset as the active platform. At least two
        /// samples are taken, so the result is always a measured distance.
        /// </summary>
        private float GetNearestAnySideDistanceSquared(WorldLocation passengerLocation,
            PlatformSearchGeometry geometry, float sideCenterM)
        {
            float nearestDistanceSq = float.MaxValue;
            float usableLength = Math.Max(1f, geometry.PlacementEnd - geometry.PlacementStart);
            int sampleCount = Math.Max(2, (int)Math.Ceiling(usableLength / AuthorPassengerSampleStepM) + 1);

            for (int sample = 0; sample < sampleCount; sample++)
            {
                float fraction = sampleCount == 1 ? 0f : (float)sample / (float)(sampleCount - 1);
                float alongM = geometry.PlacementStart + usableLength * fraction;
                Traveller platformPoint = new Traveller(geometry.Traveller);
                platformPoint.Move(alongM);
                Vector3 sideNormal = Matrix.CreateRotationY(-platformPoint.RotY).Right;

                for (int side = 0; side < 2; side++)
                {
                    float sideOffset = side == 0 ? sideCenterM : -sideCenterM;
                    WorldLocation centerLine = new WorldLocation(
                        platformPoint.TileX,
                        platformPoint.TileZ,
                        platformPoint.X + sideNormal.X * sideOffset,
                        platformPoint.Y,
                        platformPoint.Z - sideNormal.Z * sideOffset);
                    float distanceSq = WorldLocation.GetDistanceSquared2D(ref passengerLocation, ref centerLine);
                    if (distanceSq < nearestDistanceSq)
                        nearestDistanceSq = distanceSq;
                }
            }
            return nearestDistanceSq;
        }

        /// <summary>
        /// Fisher–Yates shuffle in place. A null list or random source leaves the order unchanged.
        /// </summary>
        private static void Shuffle<T>(List<T> list, Random random)
        {
            if (list == null || random == null)
                return;

            for (int i = list.Count - 1; i > 0; i--)
            {
                int swapIndex = random.Next(i + 1);
                T tmp = list[i];
                list[i] = list[swapIndex];
                list[swapIndex] = tmp;
            }
        }

        /// <summary>
        /// Only the file-name part is used, looked up in the generated-passenger folder. Misses are
        /// cached as empty strings, so a model added after the first miss is not found by this
        /// controller.
        /// </summary>
        private string ResolveGeneratedShapePath(string shapeName)
        {
            if (string.IsNullOrEmpty(shapeName))
                return null;

            string shapeFileName = Path.GetFileName(shapeName);
            if (string.IsNullOrEmpty(shapeFileName))
                return null;
            string cachedPath;
            if (ShapePathCache.TryGetValue(shapeFileName, out cachedPath))
                return cachedPath.Length == 0 ? null : cachedPath;

            string modelFile = Path.Combine(GeneratedPassengerRootPath, shapeFileName);
            if (!File.Exists(modelFile))
                modelFile = string.Empty;
            ShapePathCache.TryAdd(shapeFileName, modelFile);
            return modelFile.Length == 0 ? null : modelFile;
        }
        /// <summary>
        /// Per-platform group state. Identity fields are fixed at spawn, and the owner fields and
        /// shape lists change only on rebind. The count, lock and boarding-schedule fields are
        /// updated each frame by PrepareFrameState. CurrentPassengerCount and DepartureLocked are
        /// volatile and are read by ShouldRender.
        /// </summary>
        private sealed class PlatformRuntimeState
        {
            internal readonly int PlatformReference;
            internal readonly Norvelin.Simulation.Signalling.PlatformDetails PlatformItem;
            internal readonly int Direction;
            internal readonly int TCSectionIndex;
            internal readonly Train Train;
            internal WorldFile OwnerWorldFile;
            internal int OwnerTileX;
            internal int OwnerTileZ;
            internal List<PlatformPassengerShape> AuthorShapes;
            internal List<PlatformPassengerShape> GeneratedShapes;
            internal volatile int CurrentPassengerCount;
            internal int PreviousPassengerCount;
            internal volatile bool DepartureLocked;
            internal bool PlatformWasOccupied;
            internal float LockStartDistanceM;
            /// <summary>
            /// NaN means no clearance distance has been recorded since the platform was last seen
            /// occupied.
            /// </summary>
            internal float ClearStartDistanceM = float.NaN;
            internal double[] AiPassengerBoardingTimes;
            /// <summary>
            /// NaN means no boarding schedule exists, which forces a rebuild on the next AI count.
            /// </summary>
            internal double AiScheduledDepartureClockS = double.NaN;

            internal PlatformRuntimeState(int platformReference, Norvelin.Simulation.Signalling.PlatformDetails platformItem, int direction, int tcSectionIndex,
                Train train, WorldFile ownerWorldFile, int passengerCount, List<PlatformPassengerShape> authorShapes, List<PlatformPassengerShape> generatedShapes)
            {
                PlatformReference = platformReference;
                PlatformItem = platformItem;
                Direction = direction;
                TCSectionIndex = tcSectionIndex;
                Train = train;
                OwnerWorldFile = ownerWorldFile;
                OwnerTileX = ownerWorldFile != null ? ownerWorldFile.TileX : 0;
                OwnerTileZ = ownerWorldFile != null ? ownerWorldFile.TileZ : 0;
                // Both counts start at the spawn count, so a first frame that computes zero starts
                // the departure lock at once.
                CurrentPassengerCount = passengerCount;
                PreviousPassengerCount = passengerCount;
                AuthorShapes = authorShapes != null ? authorShapes : new List<PlatformPassengerShape>();
                GeneratedShapes = generatedShapes != null ? generatedShapes : new List<PlatformPassengerShape>();
            }
        }

        /// <summary>
        /// Span geometry of another loaded platform object, kept only to measure how close an
        /// author figure stands to that platform.
        /// </summary>
        private sealed class PlatformSearchGeometry
        {
            internal readonly PlatformObj Source;
            internal readonly Traveller Traveller;
            internal readonly float PlacementStart;
            internal readonly float PlacementEnd;

            internal PlatformSearchGeometry(PlatformObj source, Traveller traveller, float placementStart, float placementEnd)
            {
                Source = source;
                Traveller = traveller;
                PlacementStart = placementStart;
                PlacementEnd = placementEnd;
            }
        }
    }
}
