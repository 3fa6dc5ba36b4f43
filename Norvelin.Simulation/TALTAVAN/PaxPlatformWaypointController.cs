/*
 * Decodes platform waiting-point codes and keeps the per-platform passenger state that the station
 * and passenger logic queries while trains stand at platforms. For the PLAYER train,
 * EnsurePlayerStationActivated turns a 60100-65499 code into an ActiveRule keyed by platform
 * reference. That rule sets a boarding-lock end time and picks continuing passengers for forced
 * unboarding. CompleteForcedPlayerExit and CompleteForcedPlayerReboarding then move those
 * passengers onto the platform and account for them again. For AI trains,
 * PrepareAiUncoupleStationTransfer validates an uncouple code, marks the cars to be detached and
 * passes the stop; FinalizeAiUncoupleStationTransfer must follow the split, given the train's
 * UncoupledFrom value from before it. Finalize then starts a boarding session, and repeated
 * UpdateAiDetachedBoarding calls fill the detached cars one passenger at a time.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using Norvelin.Simulation;
using Norvelin.Simulation.Physics;
using Norvelin.Simulation.RollingStocks;

namespace Norvelin.Simulation.TALTAVAN
{
    /// <summary>
    /// TALTAVAN platform PAX controller.
    ///
    /// Encoded WaitingPoint rules (code = 60000 + MM * 100 + PP):
    ///   MM = 1..54  - boarding lock in game minutes
    ///   PP = 0..98  - PLAYER forced unboarding percentage
    ///   PP = 99     - 100% PLAYER forced unboarding
    ///
    /// AI uncouple WaitingPoints (40100-48999 keep front cars, 50100-58999 keep rear cars)
    /// detach passenger cars at the platform; the detached cars then board the
    /// waiting passengers in their own session.
    /// </summary>
    public sealed class PaxPlatformWaypointController
    {
        /// <summary>
        /// Bounds of the platform rule codes: 60100 decodes to a 1-minute lock with 0% forced exit,
        /// and 65499 to a 54-minute lock with 100% forced exit.
        /// </summary>
        public const int MinimumCode = 60100;
        public const int MaximumCode = 65499;

        private readonly Simulator Simulator;
        /// <summary>
        /// Active rules keyed by platform reference, written by RegisterRuleReferences; a later
        /// activation on the same reference overwrites the earlier rule.
        /// </summary>
        private readonly ConcurrentDictionary<int, ActiveRule> ActiveRulesByPlatformReference
            = new ConcurrentDictionary<int, ActiveRule>();
        /// <summary>
        /// Passengers chosen for forced PLAYER unboarding, mapped to the station number of the
        /// activation that chose them; an entry is consumed by CompleteForcedPlayerExit only when
        /// the train is at that station number.
        /// </summary>
        private readonly Dictionary<Passenger, int> ForcedPlayerExitPending
            = new Dictionary<Passenger, int>();
        /// <summary>
        /// Passengers released by CompleteForcedPlayerExit; CompleteForcedPlayerReboarding acts
        /// only on members of this set and removes them.
        /// </summary>
        private readonly HashSet<Passenger> ForcedPlayerWaitingOnPlatform
            = new HashSet<Passenger>();
        /// <summary>
        /// Cars whose passengers are held for a transfer. They are added by
        /// PrepareAiUncoupleStationTransfer and PrepareAiTransferHold, and removed by
        /// RemoveTransferCarMarkers or when a PLAYER train adopts the car.
        /// </summary>
        private readonly HashSet<TrainCar> AiTransferCars
            = new HashSet<TrainCar>();
        /// <summary>
        /// Used as a set of AI trains holding transfer cars; the byte value is always written as 0
        /// and never read.
        /// </summary>
        private readonly ConcurrentDictionary<Train, byte> AiTransferTrains
            = new ConcurrentDictionary<Train, byte>();
        /// <summary>
        /// AI train mapped to the station number at which its ordinary boarding demand is
        /// suppressed; FinalizeAiUncoupleStationTransfer does nothing for a train without an entry
        /// here.
        /// </summary>
        private readonly ConcurrentDictionary<Train, int> AiUncoupleBoardingSuppressedAtStation
            = new ConcurrentDictionary<Train, int>();
        /// <summary>
        /// Platform name at which a detached car was marked, so that adoption does not pick that
        /// same station as a destination.
        /// </summary>
        private readonly Dictionary<TrainCar, string> AiUncoupleTransferStationByCar
            = new Dictionary<TrainCar, string>();
        /// <summary>
        /// Data carried from PrepareAiUncoupleStationTransfer to FinalizeAiUncoupleStationTransfer,
        /// one entry per AI train; a second prepare before finalize replaces the first.
        /// </summary>
        private readonly Dictionary<Train, PendingAiUncoupleTransfer> PendingAiUncoupleTransfers
            = new Dictionary<Train, PendingAiUncoupleTransfer>();
        /// <summary>
        /// Running detached boarding sessions, advanced by UpdateAiDetachedBoarding and removed
        /// there once finished or unusable.
        /// </summary>
        private readonly List<AiDetachedBoardingSession> AiDetachedBoardingSessions
            = new List<AiDetachedBoardingSession>();

        /// <summary>
        /// The simulator supplies game time, the paused flag and the random generator used by all
        /// timing and passenger selection below.
        /// </summary>
        public PaxPlatformWaypointController(Simulator simulator)
        {
            Simulator = simulator;
        }

        /// <summary>
        /// Inclusive range check only; TryDecode still validates the minutes part.
        /// </summary>
        public static bool IsPaxWaypointCode(int code)
        {
            return code >= MinimumCode && code <= MaximumCode;
        }

        /// <summary>
        /// Splits the code as 60000 + MM * 100 + PP. For example, 61230 gives 1230, so MM = 12 and
        /// PP = 30: a 12-minute lock with 30% forced exit. Because the range is 60100..65499, MM
        /// already lies in 1..54 here.
        /// </summary>
        public static bool TryDecode(int code, out RuleDefinition definition)
        {
            // Assigned first so callers get an all-zero definition whenever false is returned.
            definition = new RuleDefinition();
            if (!IsPaxWaypointCode(code))
                return false;

            int mmPs = code - 60000;
            int mm = mmPs / 100;
            int ps = mmPs % 100;
            if (mm < 1 || mm > 54)
                return false;

            definition.Code = code;
            definition.LockMinutes = mm;
            // PP 99 is widened to 100, so a 99% exit cannot be expressed and any code ending in 99
            // unboards every continuing passenger.
            definition.PlayerExitPercent = ps == 99 ? 100 : ps;
            return true;
        }

        /// <summary>
        /// Waiting points are arrays of {subroute index, track section index, code}. A waiting
        /// point applies when it belongs to the stop's subroute, carries a decodable platform code
        /// and sits on one of the platform's sections. The first such waiting point in route order
        /// wins.
        /// </summary>
        public bool TryGetRuleForStop(Train train, Train.StationStop stop, out RuleDefinition definition)
        {
            definition = new RuleDefinition();
            if (train == null || stop == null || stop.PlatformItem == null || train.TCRoute == null || train.TCRoute.WaitingPoints == null)
                return false;

            List<int> platformSections = stop.PlatformItem.TCSectionIndex;
            if (platformSections == null || platformSections.Count == 0)
                return false;

            for (int i = 0; i < train.TCRoute.WaitingPoints.Count; i++)
            {
                int[] waitingPoint = train.TCRoute.WaitingPoints[i];
                // Entries shorter than three values cannot hold a code and are skipped instead of
                // throwing.
                if (waitingPoint == null || waitingPoint.Length < 3 || waitingPoint[0] != stop.SubrouteIndex)
                    continue;

                RuleDefinition candidate;
                if (!TryDecode(waitingPoint[2], out candidate))
                    continue;

                for (int j = 0; j < platformSections.Count; j++)
                {
                    if (platformSections[j] != waitingPoint[1])
                        continue;

                    definition = candidate;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Reserves additional PLAYER capacity for forced unboarders.
        /// </summary>
        public int GetVisualPassengerCapacity(Train train, Train.StationStop stop, int normalPassengerCount)
        {
            // Negative input is treated as zero, so the result is never below the added forced
            // count.
            int normalCount = Math.Max(0, normalPassengerCount);
            // At least two remaining stops are required, matching PrepareForcedPlayerExits: with
            // no further stop there is no one to force off.
            if (train == null || !train.IsActualPlayerTrain || stop == null || train.StationStops == null || train.StationStops.Count <= 1)
                return normalCount;

            RuleDefinition rule;
            if (!TryGetRuleForStop(train, stop, out rule) || rule.PlayerExitPercent <= 0)
                return normalCount;

            // Counts passengers who do not leave at the current station; these are the ones a
            // forced-exit percentage applies to.
            int continuingPassengers = 0;
            for (int i = 0; i < train.Cars.Count; i++)
            {
                TrainCar car = train.Cars[i];
                if (car == null || car.PassengerList == null)
                    continue;

                for (int j = 0; j < car.PassengerList.Count; j++)
                {
                    Passenger passenger = car.PassengerList[j];
                    if (passenger != null && passenger.ArrivalStation != train.ActualStationNumber)
                        continuingPassengers++;
                }
            }

            // Example: 40 continuing passengers at 25% gives 10; with 12 normal exits the reserved
            // capacity is 22. The figure comes from the same formula as PrepareForcedPlayerExits
            // but is recomputed from the current car lists.
            int forcedCount = CalculatePercentageCount(continuingPassengers, rule.PlayerExitPercent);
            return normalCount + forcedCount;
        }

        /// <summary>
        /// Activates the rule for the PLAYER train's current stop, StationStops[0]. Repeat calls
        /// for the same train at the same station number return early, so forced exits are chosen
        /// and the lock timer starts only once per stop. Any other case builds a fresh rule and
        /// overwrites whatever was registered for the platform.
        /// </summary>
        public void EnsurePlayerStationActivated(Train train)
        {
            if (train == null || !train.IsActualPlayerTrain || train.StationStops == null || train.StationStops.Count == 0)
                return;

            Train.StationStop stop = train.StationStops[0];
            RuleDefinition rule;
            if (!TryGetRuleForStop(train, stop, out rule))
                return;

            ActiveRule activeRule;
            if (TryGetActiveRule(stop, out activeRule) && ReferenceEquals(activeRule.PlayerTrain, train) && activeRule.ActivationStationNumber == train.ActualStationNumber)
                return;

            // The lock end time is fixed here from the current game time; registration must
            // precede PrepareForcedPlayerExits, which reads ActivationStationNumber from this
            // rule.
            ActiveRule newRule = new ActiveRule(rule, train, stop, Simulator.GameTime);
            RegisterRuleReferences(stop, newRule);
            PrepareForcedPlayerExits(train, newRule);
            Trace.TraceInformation("[PAX-WP] Activated code {0} at {1}; lock={2} min, forced PLAYER exit={3}%.",
                rule.Code,
                string.IsNullOrEmpty(newRule.StationName) ? "<unnamed platform>" : newRule.StationName,
                rule.LockMinutes,
                rule.PlayerExitPercent);
        }

        /// <summary>
        /// True while game time is before the rule's unlock time. For example, a rule activated at
        /// 1000 s with a 12-minute lock unlocks at 1720 s. The check looks only at the platform,
        /// not at which train activated the rule.
        /// </summary>
        public bool IsBoardingLockedForCurrentStop(Train train)
        {
            if (train == null || train.StationStops == null || train.StationStops.Count == 0)
                return false;

            ActiveRule rule;
            if (!TryGetActiveRule(train.StationStops[0], out rule))
                return false;

            return Simulator.GameTime < rule.UnlockGameTime;
        }

        /// <summary>
        /// True whenever any rule is registered for the stop's platform, regardless of whether its
        /// lock time has passed or which train activated it.
        /// </summary>
        public bool ShouldPreservePlatformPassengerList(Train train, Train.StationStop stop)
        {
            ActiveRule rule;
            return train != null && stop != null && TryGetActiveRule(stop, out rule);
        }

        /// <summary>
        /// Suppression holds only while the train's station number equals the recorded one; a
        /// leftover entry from another station is discarded. The method then falls through to
        /// PrepareAiTransferHold, which may mark cars as a side effect.
        /// </summary>
        public bool ShouldSuppressAiEntryDemand(Train train)
        {
            if (train == null || train.IsActualPlayerTrain || train.StationStops == null || train.StationStops.Count == 0)
                return false;

            int suppressedAtStation;
            if (AiUncoupleBoardingSuppressedAtStation.TryGetValue(train, out suppressedAtStation))
            {
                if (suppressedAtStation == train.ActualStationNumber)
                    return true;

                AiUncoupleBoardingSuppressedAtStation.TryRemove(train, out suppressedAtStation);
            }

            return PrepareAiTransferHold(train);
        }

        /// <summary>
        /// AI trains keep the visual waiting crowd on the platform while the lock runs, or for as
        /// long as the train is registered as holding transfer cars.
        /// </summary>
        public bool ShouldKeepAiVisualPassengersWaiting(Train train, Train.StationStop stop)
        {
            if (train == null || train.IsActualPlayerTrain || stop == null)
                return false;

            ActiveRule rule;
            if (!TryGetActiveRule(stop, out rule))
                return false;

            return Simulator.GameTime < rule.UnlockGameTime || AiTransferTrains.ContainsKey(train);
        }

        /// <summary>
        /// A selected passenger counts as a forced exit only at the station where the selection was
        /// made; elsewhere the pending entry is ignored.
        /// </summary>
        public bool IsForcedPlayerExit(Train train, Passenger passenger)
        {
            if (train == null || !train.IsActualPlayerTrain || passenger == null)
                return false;

            int stationNumber;
            return ForcedPlayerExitPending.TryGetValue(passenger, out stationNumber)
                && stationNumber == train.ActualStationNumber;
        }

        public bool ShouldKeepPassengerInAiTransferCar(Train train, MSTSWagon wagon, Passenger passenger)
        {
            // Only passenger cars marked as AI transfer cars are affected.
            if (train == null || train.IsActualPlayerTrain || wagon == null || passenger == null)
                return false;

            // Cars in no-passenger mode never hold passengers back, even if marked.
            if (wagon.NoPaxsMode)
                return false;

            // Both the car and its train must be registered; FinalizeAiUncoupleStationTransfer
            // removes the train, which ends holding even though the car markers remain.
            return AiTransferCars.Contains(wagon) && AiTransferTrains.ContainsKey(train);
        }

        /// <summary>
        /// Converts a selected PLAYER passenger into a platform passenger at the current stop and
        /// returns true. Returns false if the passenger was not selected or was selected for
        /// another station, leaving everything unchanged. The passenger moves from the pending map
        /// to the released set so that a later reboarding can be recognised.
        /// </summary>
        public bool CompleteForcedPlayerExit(Train train, Passenger passenger)
        {
            if (train == null || passenger == null || train.StationStops == null || train.StationStops.Count == 0)
                return false;

            int expectedStation;
            if (!ForcedPlayerExitPending.TryGetValue(passenger, out expectedStation)
                || expectedStation != train.ActualStationNumber)
            {
                return false;
            }

            // Removing the pending entry makes IsForcedPlayerExit false for this passenger, so a
            // second call cannot release the same passenger twice.
            ForcedPlayerExitPending.Remove(passenger);
            ForcedPlayerWaitingOnPlatform.Add(passenger);
            Train.StationStop stop = train.StationStops[0];

            // The released passenger becomes an ordinary platform waiting passenger.
            passenger.Boarded = false;
            // Departure is set to the current station so the passenger appears as waiting to board
            // here.
            passenger.DepartureStation = train.ActualStationNumber;
            passenger.DepartureStationName = stop.PlatformItem != null ? stop.PlatformItem.Name : string.Empty;
            passenger.WagonIndex = -1;
            passenger.WagonName = string.Empty;
            passenger.TimeToStartBoarding = 0.0;
            passenger.TimeToStartExiting = 0.0;

            // The list check keeps the passenger and the waiting count from being added twice if
            // the passenger is already on the platform.
            if (stop.PlatformItem != null && !stop.PlatformItem.PassengerList.Contains(passenger))
            {
                stop.PlatformItem.PassengerList.Add(passenger);
                stop.PlatformItem.NumPassengersWaiting++;
            }

            // Count the released passenger once more as a passenger still to board at this station.
            if (train.StationsBoardingRestOfPaxes != null
                && train.ActualStationNumber >= 0
                && train.ActualStationNumber < train.StationsBoardingRestOfPaxes.Length)
            {
                // A negative counter is reset before counting up; for example, -1 becomes 0 and
                // then 1.
                if (train.StationsBoardingRestOfPaxes[train.ActualStationNumber] < 0)
                    train.StationsBoardingRestOfPaxes[train.ActualStationNumber] = 0;
                train.StationsBoardingRestOfPaxes[train.ActualStationNumber]++;
            }

            return true;
        }

        /// <summary>
        /// Only passengers previously released by CompleteForcedPlayerExit are handled. The
        /// platform waiting count that the release raised is lowered again, never below zero.
        /// </summary>
        public void CompleteForcedPlayerReboarding(Train train, Passenger passenger)
        {
            if (train == null || passenger == null || !ForcedPlayerWaitingOnPlatform.Remove(passenger))
                return;

            if (train.StationStops == null || train.StationStops.Count == 0)
                return;

            Train.StationStop stop = train.StationStops[0];
            if (stop.PlatformItem != null && stop.PlatformItem.NumPassengersWaiting > 0)
                stop.PlatformItem.NumPassengersWaiting--;
        }

        /// <summary>
        /// Performance tracing for AI uncoupling runs only when both general logging and AN
        /// diagnostic logging are switched on.
        /// </summary>
        private static bool IsAiUncouplePerfDiagnosticEnabled(Train train)
        {
            return train != null
                && train.Simulator != null
                && train.Simulator.Settings != null
                && train.Simulator.Settings.Logging
                && train.Simulator.Settings.ANDiagnosticLogging;
        }

        /// <summary>
        /// Produces one "index:count(carID)" item per car plus the sum, for example "passengerLists
        /// total=5 [0:0(L1), 1:5(C2)]".
        /// </summary>
        private static string BuildPassengerListDiagnostic(Train train)
        {
            if (train == null || train.Cars == null)
                return "passengerLists=<no train/cars>";

            List<string> parts = new List<string>();
            long total = 0;
            for (int i = 0; i < train.Cars.Count; i++)
            {
                TrainCar car = train.Cars[i];
                int count = car != null && car.PassengerList != null ? car.PassengerList.Count : 0;
                total += count;
                parts.Add(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}:{1}({2})", i, count, car != null ? car.CarID : "<null>"));
            }

            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "passengerLists total={0} [{1}]", total, string.Join(", ", parts.ToArray()));
        }

        /// <summary>
        /// The stage time is total elapsed minus the stage start, clamped at zero; the heap delta
        /// is the change since the stage start in MiB. Callers reset both start values after each
        /// write, so each block reports only its own stage.
        /// </summary>
        private static void WriteAiUncouplePerfDiagnostic(Train train, string title, Stopwatch watch, double stageStartMs, long stageStartMemory, params string[] details)
        {
            if (!IsAiUncouplePerfDiagnosticEnabled(train) || watch == null)
                return;

            double totalMs = watch.Elapsed.TotalMilliseconds;
            long memory = GC.GetTotalMemory(false);
            List<string> lines = new List<string>();
            if (details != null)
                lines.AddRange(details);
            // Example: stage start 12.5 ms and total 14.0 ms report stage=1.500ms total=14.000ms.
            lines.Add(string.Format(System.Globalization.CultureInfo.InvariantCulture, "timing stage={0:0.000}ms total={1:0.000}ms", Math.Max(0.0, totalMs - stageStartMs), totalMs));
            lines.Add(string.Format(System.Globalization.CultureInfo.InvariantCulture, "managed heap={0:0.0}MiB deltaStage={1:+0.0;-0.0;0.0}MiB gc={2}/{3}/{4}", memory / 1048576.0, (memory - stageStartMemory) / 1048576.0, GC.CollectionCount(0), GC.CollectionCount(1), GC.CollectionCount(2)));
            AIRuntimeDiagnosticBuffer.Write(train, "PAX-UNCOUPLE-PERF", title, lines.ToArray());
        }

        /// <summary>
        /// Sets up an AI train for a platform uncouple. All validation comes before any state
        /// change, so a false result leaves the train, stop and maps untouched. On success,
        /// passengers ending here are removed and the detached passenger coaches are marked. A
        /// pending transfer and boarding suppression are stored, and the stop is recorded as passed
        /// and dropped from StationStops. The train's station number is advanced. The split itself
        /// is left to the caller, followed by FinalizeAiUncoupleStationTransfer.
        /// </summary>
        public bool PrepareAiUncoupleStationTransfer(Train train, int encodedCode, int waypointSectionIndex, int presentTime)
        {
            if (train == null || train.IsActualPlayerTrain || train.StationStops == null || train.StationStops.Count == 0)
                return false;
            bool perfDiag = IsAiUncouplePerfDiagnosticEnabled(train);
            // The stopwatch and heap samples exist only when tracing is on; every later diagnostic
            // block is guarded by the same flag.
            Stopwatch diagWatch = perfDiag ? Stopwatch.StartNew() : null;
            double diagStage = 0.0;
            long diagMemory = perfDiag ? GC.GetTotalMemory(false) : 0L;
            if (perfDiag)
            {
                WriteAiUncouplePerfDiagnostic(train, "Prepare ENTER", diagWatch, diagStage, diagMemory,
                    string.Format(System.Globalization.CultureInfo.InvariantCulture, "clock={0:0.000}s code={1} section={2} presentTime={3} actualStation={4}", train.Simulator != null ? train.Simulator.ClockTime : 0.0, encodedCode, waypointSectionIndex, presentTime, train.ActualStationNumber),
                    BuildPassengerListDiagnostic(train));
                diagStage = diagWatch.Elapsed.TotalMilliseconds;
                diagMemory = GC.GetTotalMemory(false);
            }

            bool keepFront;
            int carsToKeep, waitSeconds;
            if (!TryDecodeUncoupleCode(encodedCode, out keepFront, out carsToKeep, out waitSeconds))
                return false;

            Train.StationStop stop = train.StationStops[0];
            // The waypoint's track section must lie within the current stop's platform, otherwise
            // the code belongs to some other place.
            if (stop == null || stop.PlatformItem == null || !IsSectionInsidePlatform(stop, waypointSectionIndex))
                return false;
            if (train.Cars == null || train.Cars.Count < 2)
                return false;
            // Keeping at least one car for detachment: with 6 cars and a code asking to keep 9,
            // only 5 are kept.
            if (carsToKeep >= train.Cars.Count)
                carsToKeep = train.Cars.Count - 1;
            if (carsToKeep <= 0)
                return false;

            // The kept part must contain a locomotive.
            if (!KeptPartContainsLocomotive(train, keepFront, carsToKeep))
                return false;

            // Example with 8 cars and 3 kept: keeping the front detaches indices 3..7; keeping the
            // rear detaches indices 0..4.
            int detachedFrom = keepFront ? carsToKeep : 0;
            int detachedViaIndex = keepFront ? train.Cars.Count - 1 : train.Cars.Count - carsToKeep - 1;
            if (detachedFrom < 0 || detachedViaIndex < detachedFrom || detachedViaIndex >= train.Cars.Count)
                return false;

            if (perfDiag)
            {
                WriteAiUncouplePerfDiagnostic(train, "Validation END", diagWatch, diagStage, diagMemory,
                    string.Format(System.Globalization.CultureInfo.InvariantCulture, "station={0} keepFront={1} keepCars={2} detachedRange={3}..{4} wait={5}s platformWaiting={6} actualPaxAtStation={7}", stop.PlatformItem.Name ?? "<unnamed>", keepFront, carsToKeep, detachedFrom, detachedViaIndex, waitSeconds, stop.PlatformItem.NumPassengersWaiting, train.ActualPassengerCountAtStation));
                diagStage = diagWatch.Elapsed.TotalMilliseconds;
                diagMemory = GC.GetTotalMemory(false);
            }

            // Passengers whose destination is this station are taken off every car before marking,
            // and are not placed on the platform; their count is logged as "terminating".
            int removedCount = RemoveArrivingPassengers(train);
            if (perfDiag)
            {
                WriteAiUncouplePerfDiagnostic(train, "RemoveArrivingPassengers END", diagWatch, diagStage, diagMemory,
                    string.Format(System.Globalization.CultureInfo.InvariantCulture, "removed={0}", removedCount),
                    BuildPassengerListDiagnostic(train));
                diagStage = diagWatch.Elapsed.TotalMilliseconds;
                diagMemory = GC.GetTotalMemory(false);
            }
            string stationName = stop.PlatformItem.Name ?? string.Empty;

            // Mark the passenger coaches that will be detached. Locomotives and
            // freight cars do not receive passengers.
            List<MSTSWagon> detachedPassengerCars = new List<MSTSWagon>();
            for (int i = detachedFrom; i <= detachedViaIndex; i++)
            {
                MSTSWagon carriage = train.Cars[i] as MSTSWagon;
                if (carriage != null && carriage.PassengerCapacity > 0 && !carriage.NoPaxsMode && !carriage.FreightDoors)
                {
                    detachedPassengerCars.Add(carriage);
                    AiTransferCars.Add(carriage);
                    // The platform name is stored per car so TryAdoptAiTransferCars can avoid
                    // sending passengers back to this same station.
                    AiUncoupleTransferStationByCar[carriage] = stationName;
                }
            }
            // The train is registered only if at least one coach qualified; otherwise
            // ShouldKeepPassengerInAiTransferCar stays false for it.
            if (detachedPassengerCars.Count > 0)
                AiTransferTrains[train] = 0;

            if (perfDiag)
            {
                WriteAiUncouplePerfDiagnostic(train, "Detached car scan END", diagWatch, diagStage, diagMemory,
                    string.Format(System.Globalization.CultureInfo.InvariantCulture, "detachedPassengerCars={0} transferCars={1} transferTrains={2}", detachedPassengerCars.Count, AiTransferCars.Count, AiTransferTrains.Count));
                diagStage = diagWatch.Elapsed.TotalMilliseconds;
                diagMemory = GC.GetTotalMemory(false);
            }

            // Use the largest waiting count: physical passengers for this station,
            // the actual PAX count at this station, and the configured NumPassengersWaiting.
            int platformPassengerCount = stop.PlatformItem.PassengerList != null ? stop.PlatformItem.PassengerList.Count : 0;
            int stationScopedWaitingCount = CountWaitingPassengersForStation(stop, train.ActualStationNumber);
            // Example: 7 physical passengers departing here, 12 from the train's station count and
            // 10 configured gives 12 waiting.
            int waitingPassengerCount = Math.Max(
                stationScopedWaitingCount,
                Math.Max(train.ActualPassengerCountAtStation, stop.PlatformItem.NumPassengersWaiting));

            if (perfDiag)
            {
                WriteAiUncouplePerfDiagnostic(train, "CountWaitingPassengers END", diagWatch, diagStage, diagMemory,
                    string.Format(System.Globalization.CultureInfo.InvariantCulture, "platformPassengerList={0} physicalWaiting={1} configuredWaiting={2} actualPaxAtStation={3} resolvedWaiting={4}", platformPassengerCount, stationScopedWaitingCount, stop.PlatformItem.NumPassengersWaiting, train.ActualPassengerCountAtStation, waitingPassengerCount));
                diagStage = diagWatch.Elapsed.TotalMilliseconds;
                diagMemory = GC.GetTotalMemory(false);
            }

            // The station number stored is the one before the increment below; detached boarding
            // and synthetic passengers are tied to it.
            PendingAiUncoupleTransfers[train] = new PendingAiUncoupleTransfer(stop, train.ActualStationNumber, stationName, detachedPassengerCars, waitingPassengerCount);
            // FinalizeAiUncoupleStationTransfer returns without doing anything unless this entry
            // is still present when it runs.
            AiUncoupleBoardingSuppressedAtStation[train] = train.ActualStationNumber;

            if (perfDiag)
            {
                WriteAiUncouplePerfDiagnostic(train, "Transfer dictionaries END", diagWatch, diagStage, diagMemory,
                    string.Format(System.Globalization.CultureInfo.InvariantCulture, "pendingTransfers={0} boardingSuppression={1}", PendingAiUncoupleTransfers.Count, AiUncoupleBoardingSuppressedAtStation.Count));
                diagStage = diagWatch.Elapsed.TotalMilliseconds;
                diagMemory = GC.GetTotalMemory(false);
            }

            int actualStationNumber = train.ActualStationNumber;
            // The ordinary station dwell is bypassed; record arrival (if not yet set)
            // and departure after the encoded wait.
            if (stop.ActualArrival < 0)
                stop.ActualArrival = presentTime;
            // The wait part of the code is 0..99 seconds; for example, present time 36000 with
            // wait 45 gives departure 36045.
            stop.ActualDepart = presentTime + waitSeconds;
            stop.Passed = true;

            // Bounds check before mirroring the times into the station task list, which may be
            // shorter than the station number.
            if (train.StationTasks != null && actualStationNumber >= 0 && actualStationNumber < train.StationTasks.Count)
            {
                train.StationTasks[actualStationNumber].ActualArrival = presentTime;
                train.StationTasks[actualStationNumber].ActualDepart = stop.ActualDepart;
            }

            if (perfDiag)
            {
                WriteAiUncouplePerfDiagnostic(train, "Station metadata END", diagWatch, diagStage, diagMemory,
                    string.Format(System.Globalization.CultureInfo.InvariantCulture, "actualArrival={0} actualDepart={1} stationTaskIndex={2} stationTasks={3}", stop.ActualArrival, stop.ActualDepart, actualStationNumber, train.StationTasks != null ? train.StationTasks.Count : 0));
                diagStage = diagWatch.Elapsed.TotalMilliseconds;
                diagMemory = GC.GetTotalMemory(false);
            }

            // Keep a copy of the passed stop as the previous stop.
            train.PreviousStop = stop.CreateCopy();
            if (perfDiag)
            {
                WriteAiUncouplePerfDiagnostic(train, "PreviousStop copy END", diagWatch, diagStage, diagMemory);
                diagStage = diagWatch.Elapsed.TotalMilliseconds;
                diagMemory = GC.GetTotalMemory(false);
            }

            // The stop is removed only if it is still the first entry, so a list changed meanwhile
            // is not trimmed by one wrong stop.
            if (train.StationStops.Count > 0 && ReferenceEquals(train.StationStops[0], stop))
                train.StationStops.RemoveAt(0);
            // After this the train's station number refers to the next stop, which later
            // comparisons against the stored suppression station depend on.
            train.ActualStationNumber++;

            train.AtStation = false;

            if (perfDiag)
            {
                WriteAiUncouplePerfDiagnostic(train, "Prepare EXIT", diagWatch, diagStage, diagMemory,
                    string.Format(System.Globalization.CultureInfo.InvariantCulture, "stationStopsNow={0} actualStationNow={1} totalOnBoard={2}", train.StationStops != null ? train.StationStops.Count : 0, train.ActualStationNumber, train.TotalOnBoard),
                    BuildPassengerListDiagnostic(train));
            }

            Trace.TraceInformation(
                "[AI-UNCOUPLE-PAX] Train {0} ({1}) platform={2}, code={3}, keepFront={4}, keepCars={5}, wait={6}s, terminating={7}, waitingForDetached={8}; ordinary station dwell bypassed, detached boarding deferred until after split.",
                train.Name, train.Number,
                string.IsNullOrEmpty(stationName) ? "<unnamed>" : stationName,
                encodedCode, keepFront, carsToKeep, waitSeconds,
                removedCount, waitingPassengerCount);

            return true;
        }

        /// <summary>
        /// Completes or abandons a prepared uncouple. The caller passes the UncoupledFrom value
        /// read before the split; an unchanged or null value means no split happened. In that case
        /// all transfer state for the train is cleared and its car markers removed. After a real
        /// split, both consists are re-indexed and a boarding session is started for the marked
        /// cars that ended up in the detached train.
        /// </summary>
        public void FinalizeAiUncoupleStationTransfer(Train train, Train previousUncoupledFrom)
        {
            if (train == null || train.IsActualPlayerTrain)
                return;

            int suppressedAtStation;
            if (!AiUncoupleBoardingSuppressedAtStation.TryGetValue(train, out suppressedAtStation))
                return;

            PendingAiUncoupleTransfer pending;
            // Pending may be missing, leaving the variable null; the code below tolerates that.
            PendingAiUncoupleTransfers.TryGetValue(train, out pending);

            // Without a new UncoupledFrom train no split took place; drop the pending transfer.
            Train detachedTrain = train.UncoupledFrom;
            if (detachedTrain == null || ReferenceEquals(detachedTrain, previousUncoupledFrom))
            {
                AiUncoupleBoardingSuppressedAtStation.TryRemove(train, out suppressedAtStation);
                byte _;
                AiTransferTrains.TryRemove(train, out _);
                PendingAiUncoupleTransfers.Remove(train);
                if (pending != null)
                    RemoveTransferCarMarkers(pending.DetachedPassengerCars);
                return;
            }

            // Car indices change with the split, so WagonIndex, WagonName and TotalOnBoard are
            // rebuilt for both trains.
            ReindexAndRecountPassengers(train);
            ReindexAndRecountPassengers(detachedTrain);

            if (pending != null)
            {
                List<MSTSWagon> detachedWagons = new List<MSTSWagon>();
                for (int i = 0; i < pending.DetachedPassengerCars.Count; i++)
                {
                    MSTSWagon wagon = pending.DetachedPassengerCars[i];
                    // Only marked coaches that now belong to the detached train and can still take
                    // passengers are used for boarding.
                    if (wagon != null && ReferenceEquals(wagon.Train, detachedTrain) && wagon.PassengerCapacity > 0 && !wagon.NoPaxsMode && !wagon.FreightDoors)
                        detachedWagons.Add(wagon);
                }

                if (detachedWagons.Count > 0)
                {
                    StartAiDetachedBoardingSession(train, pending, detachedWagons);
                }

                PendingAiUncoupleTransfers.Remove(train);
            }

            byte removedTrain;
            int removedStation;
            // Only the train-level flags are cleared; the car markers stay in AiTransferCars and
            // AiUncoupleTransferStationByCar, where TryAdoptAiTransferCars can still find the
            // detached cars.
            AiTransferTrains.TryRemove(train, out removedTrain);
            AiUncoupleBoardingSuppressedAtStation.TryRemove(train, out removedStation);

            Trace.TraceInformation(
                "[AI-UNCOUPLE-PAX] Split complete for train {0} ({1}); activeCars={2}, detachedCars={3}, activePax={4}, detachedPax={5}. Boarding of waiting passengers now runs independently in the detached consist.",
                train.Name, train.Number,
                train.Cars != null ? train.Cars.Count : 0,
                detachedTrain.Cars != null ? detachedTrain.Cars.Count : 0,
                train.TotalOnBoard, detachedTrain.TotalOnBoard);
        }

        /// <summary>
        /// Advances every session once per call and does nothing while paused. Sessions are walked
        /// from last to first so RemoveAt does not skip entries. Sessions with no platform are
        /// dropped, cars that moved away or left their train are pruned, and due passengers board
        /// in the copied order until a car is found full. A session ends when no cars remain or its
        /// visual count reaches zero.
        /// </summary>
        public void UpdateAiDetachedBoarding()
        {
            if (AiDetachedBoardingSessions.Count == 0 || Simulator == null || Simulator.Paused)
                return;

            double now = Simulator.GameTime;
            for (int sessionIndex = AiDetachedBoardingSessions.Count - 1; sessionIndex >= 0; sessionIndex--)
            {
                AiDetachedBoardingSession session = AiDetachedBoardingSessions[sessionIndex];
                if (session == null || session.Stop == null || session.Stop.PlatformItem == null)
                {
                    AiDetachedBoardingSessions.RemoveAt(sessionIndex);
                    continue;
                }

                RemoveUnavailableBoardingCars(session);
                if (session.PassengerCars.Count == 0)
                {
                    AiDetachedBoardingSessions.RemoveAt(sessionIndex);
                    continue;
                }

                if (HasFreeCapacity(session.PassengerCars) && session.BoardingTimes.Count > 0)
                {
                    // Boarding removes entries from BoardingTimes, so the loop runs over a
                    // snapshot to avoid modifying the dictionary while enumerating it.
                    List<KeyValuePair<Passenger, double>> dueCandidates = new List<KeyValuePair<Passenger, double>>(session.BoardingTimes);
                    for (int i = 0; i < dueCandidates.Count; i++)
                    {
                        Passenger passenger = dueCandidates[i].Key;
                        // Passengers whose ready time lies in the future are skipped and retried
                        // on a later call.
                        if (passenger == null || dueCandidates[i].Value > now)
                            continue;
                        // A false result means no usable car had room, so the remaining due
                        // passengers wait for a later update.
                        if (!BoardOneWaitingPassenger(session, passenger))
                            break;
                        session.BoardingTimes.Remove(passenger);
                    }
                }

                // The session ends once all waiting passengers have boarded.
                if (session.RemainingVisualPassengers <= 0)
                {
                    Trace.TraceInformation("[AI-UNCOUPLE-PAX] Detached boarding session finished at {0}; remainingWaiting=0, passengerCars={1}.", string.IsNullOrEmpty(session.StationName) ? "<unnamed>" : session.StationName, session.PassengerCars.Count);
                    AiDetachedBoardingSessions.RemoveAt(sessionIndex);
                }
            }
        }


        /// <summary>
        /// Returns the remaining visible waiting-passenger count for the detached AI
        /// boarding session at the supplied platform reference, if any, and the detached train.
        /// </summary>
        public bool TryGetAiDetachedBoardingVisualContext(int platformReference, out int passengerCount, out Train detachedTrain)
        {
            // With no matching session or pending transfer, the method returns false with a zero
            // count and no train.
            passengerCount = 0;
            detachedTrain = null;
            for (int i = 0; i < AiDetachedBoardingSessions.Count; i++)
            {
                AiDetachedBoardingSession session = AiDetachedBoardingSessions[i];
                if (session == null || !SessionMatchesPlatformReference(session, platformReference))
                    continue;

                // The detached train is taken from the first car that still has a train; it can
                // remain null even when true is returned.
                passengerCount = Math.Max(0, session.RemainingVisualPassengers);
                for (int carIndex = 0; carIndex < session.PassengerCars.Count; carIndex++)
                {
                    MSTSWagon wagon = session.PassengerCars[carIndex];
                    if (wagon != null && wagon.Train != null)
                    {
                        detachedTrain = wagon.Train;
                        break;
                    }
                }
                return true;
            }

            // Fall back to a pending transfer that has not been split yet.
            return TryGetAiDetachedBoardingVisualCount(platformReference, out passengerCount);
        }

        /// <summary>
        /// Running sessions are searched first; if none matches, a pending (not yet split) transfer
        /// reports its resolved waiting count instead.
        /// </summary>
        public bool TryGetAiDetachedBoardingVisualCount(int platformReference, out int passengerCount)
        {
            passengerCount = 0;
            for (int i = 0; i < AiDetachedBoardingSessions.Count; i++)
            {
                AiDetachedBoardingSession session = AiDetachedBoardingSessions[i];
                if (session == null || !SessionMatchesPlatformReference(session, platformReference))
                    continue;

                passengerCount = Math.Max(0, session.RemainingVisualPassengers);
                return true;
            }

            // Pending transfers are searched in dictionary order; the first match is returned.
            foreach (KeyValuePair<Train, PendingAiUncoupleTransfer> pair in PendingAiUncoupleTransfers)
            {
                PendingAiUncoupleTransfer pending = pair.Value;
                if (!PendingMatchesPlatformReference(pending, platformReference))
                    continue;

                passengerCount = Math.Max(0, pending.WaitingPassengerCount);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Matches first on the stop's own platform reference, then on any reference listed on the
        /// platform item.
        /// </summary>
        private static bool PendingMatchesPlatformReference(PendingAiUncoupleTransfer pending, int platformReference)
        {
            if (pending == null || pending.Stop == null || pending.Stop.PlatformItem == null)
                return false;
            if (pending.Stop.PlatformReference == platformReference)
                return true;

            int[] references = pending.Stop.PlatformItem.PlatformReference;
            if (references == null)
                return false;
            for (int referenceIndex = 0; referenceIndex < references.Length; referenceIndex++)
            {
                if (references[referenceIndex] == platformReference)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Same matching rule as PendingMatchesPlatformReference, applied to a running session's
        /// stop.
        /// </summary>
        private static bool SessionMatchesPlatformReference(AiDetachedBoardingSession session, int platformReference)
        {
            if (session == null || session.Stop == null || session.Stop.PlatformItem == null)
                return false;
            if (session.Stop.PlatformReference == platformReference)
                return true;

            int[] references = session.Stop.PlatformItem.PlatformReference;
            if (references == null) return false;
            for (int referenceIndex = 0; referenceIndex < references.Length; referenceIndex++)
                if (references[referenceIndex] == platformReference) return true;
            return false;
        }

        /// <summary>
        /// Builds a session only when there is a platform, at least one car and a positive waiting
        /// count. Each waiting passenger gets a ready time staggered per door; the slowest car's
        /// first-action delay shifts everyone. Example with now = 100 s, two cars and a largest
        /// delay of 1.5 s: the first door-0 passenger is ready at 101.75 and the first door-1
        /// passenger at 101.5. A door-0 passenger with TimeToEnterAndExit 4 pushes the next door-0
        /// slot by 2 s.
        /// </summary>
        private void StartAiDetachedBoardingSession(Train sourceTrain, PendingAiUncoupleTransfer pending, List<MSTSWagon> passengerCars)
        {
            if (pending == null || pending.Stop == null || pending.Stop.PlatformItem == null || passengerCars == null || passengerCars.Count == 0 || pending.WaitingPassengerCount <= 0)
                return;

            AiDetachedBoardingSession session = new AiDetachedBoardingSession(sourceTrain, pending, passengerCars);
            double gameTime = Simulator.GameTime;
            // Start shortly after the split, stagger passengers per door and let
            // the second door work in parallel.
            double nextDoor0Boarding = gameTime + 0.25;
            double nextDoor1Boarding = gameTime + 0.25;
            float maxInitialDelay = 0.0f;
            for (int carIndex = 0; carIndex < passengerCars.Count; carIndex++)
            {
                MSTSWagon wagon = passengerCars[carIndex];
                if (wagon.FirstPaxActionDelay <= 0.0f)
                    wagon.FirstPaxActionDelay = Simulator.Random.Next(50, 250) / 100.0f;
                if (wagon.FirstPaxActionDelay > maxInitialDelay)
                    maxInitialDelay = wagon.FirstPaxActionDelay;
            }

            // Prefer already visible physical passengers; create only the missing
            // part of the waiting count as synthetic passengers.
            List<Passenger> waitingList = new List<Passenger>();
            if (pending.Stop.PlatformItem.PassengerList != null)
            {
                for (int i = 0; i < pending.Stop.PlatformItem.PassengerList.Count; i++)
                {
                    Passenger candidate = pending.Stop.PlatformItem.PassengerList[i] as Passenger;
                    // Only platform passengers departing from the transfer station count as
                    // physical waiting passengers.
                    if (candidate != null && candidate.DepartureStation == pending.StationNumber)
                        waitingList.Add(candidate);
                }
            }
            // Example: a resolved count of 12 with 7 physical passengers creates 5 synthetic
            // passengers.
            int missingCount = Math.Max(0, pending.WaitingPassengerCount - waitingList.Count);
            for (int i = 0; i < missingCount; i++)
            {
                Passenger synthetic = CreateSyntheticAiWaitingPassenger(sourceTrain, pending);
                if (synthetic != null)
                {
                    waitingList.Add(synthetic);
                    session.SyntheticPassengers.Add(synthetic);
                }
            }

            // The count set from the pending transfer is replaced by the actual list length, so it
            // matches the number of scheduled passengers.
            session.RemainingVisualPassengers = waitingList.Count;
            for (int i = 0; i < waitingList.Count; i++)
            {
                Passenger passenger = waitingList[i];
                // The per-passenger gap is the passenger's enter time divided among the cars,
                // never below 0.1 s.
                double basePeriod = Math.Max(0.10, passenger.TimeToEnterAndExit / Math.Max(1, passengerCars.Count));
                double ready;
                if (passenger.DoorsToEnterAndExit == 1)
                {
                    // Door-1 passengers start 0.25 s earlier than door-0 passengers, but never
                    // before the common start.
                    ready = nextDoor1Boarding + Math.Max(0.0f, maxInitialDelay - 0.25f);
                    nextDoor1Boarding += basePeriod;
                }
                else
                {
                    ready = nextDoor0Boarding + maxInitialDelay;
                    nextDoor0Boarding += basePeriod;
                }

                passenger.TimeToStartBoarding = ready;
                session.BoardingTimes[passenger] = ready;
            }

            // With nothing scheduled, the session is not stored.
            if (session.BoardingTimes.Count == 0)
                return;

            AiDetachedBoardingSessions.Add(session);
            Trace.TraceInformation("[AI-UNCOUPLE-PAX] Detached boarding session started at {0}; waiting={1}, physical={2}, synthetic={3}, passengerCars={4}. It does not hold the active AI train.", string.IsNullOrEmpty(pending.StationName) ? "<unnamed>" : pending.StationName, session.RemainingVisualPassengers, waitingList.Count - session.SyntheticPassengers.Count, session.SyntheticPassengers.Count, passengerCars.Count);
        }

        /// <summary>
        /// Creates an anonymous waiting passenger with random attributes. Random.Next excludes its
        /// upper bound, so age is 15..89, door 0 or 1, enter time 0..9.96 s, and weight 60..99 for
        /// male or 40..89 for female. The destination is one of the source train's remaining stops.
        /// </summary>
        private Passenger CreateSyntheticAiWaitingPassenger(Train sourceTrain, PendingAiUncoupleTransfer pending)
        {
            Passenger passenger = new Passenger();
            passenger.FirstName = string.Empty;
            passenger.Surname = string.Empty;
            passenger.Age = Simulator.Random.Next(15, 90);
            passenger.Gender = Simulator.Random.Next(0, 2) == 0 ? Passenger.Genders.Male : Passenger.Genders.Female;
            passenger.DoorsToEnterAndExit = Simulator.Random.Next(0, 2);
            passenger.TimeToEnterAndExit = Simulator.Random.Next(0, 250) / 25.0f;
            passenger.Weight = passenger.Gender == Passenger.Genders.Male ? Simulator.Random.Next(60, 100) : Simulator.Random.Next(40, 90);
            passenger.Boarded = false;
            passenger.DepartureStation = pending.StationNumber;
            passenger.DepartureStationName = pending.StationName ?? string.Empty;
            passenger.WagonIndex = -1;
            passenger.WagonName = string.Empty;
            if (sourceTrain != null && sourceTrain.StationStops != null && sourceTrain.StationStops.Count > 0)
            {
                int futureStopIndex = Simulator.Random.Next(0, sourceTrain.StationStops.Count);
                Train.StationStop futureStop = sourceTrain.StationStops[futureStopIndex];
                // The source train's StationStops now starts with the stop after the transfer
                // station, so index 0 is station number + 1; for example, station 4 and index 2
                // give 7.
                int futureStationNumber = pending.StationNumber + 1 + futureStopIndex;
                passenger.ArrivalStation = futureStationNumber;
                passenger.StationOrderIndex = futureStationNumber;
                passenger.ArrivalStationName = futureStop != null && futureStop.PlatformItem != null ? futureStop.PlatformItem.Name : string.Empty;
            }
            else
            {
                // Without remaining stops the destination is simply the next station number with
                // no name.
                passenger.ArrivalStation = pending.StationNumber + 1;
                passenger.StationOrderIndex = passenger.ArrivalStation;
                passenger.ArrivalStationName = string.Empty;
            }
            return passenger;
        }

        /// <summary>
        /// Boards one scheduled passenger into the usable car with the most free places. It returns
        /// false only when the session or platform is missing, no car has room, or the chosen car
        /// cannot be found in its train. A passenger who is no longer waiting yields true without
        /// boarding, which removes them from the schedule.
        /// </summary>
        private bool BoardOneWaitingPassenger(AiDetachedBoardingSession session, Passenger passenger)
        {
            if (session == null || passenger == null || session.Stop == null || session.Stop.PlatformItem == null)
                return false;

            // Cars may be filled up to 120 percent of the rated capacity.
            MSTSWagon bestCar = null;
            // Starts below any possible value so the first car with room is taken; ties keep the
            // earlier car because the comparison is strict.
            int bestFreeSeats = int.MinValue;
            for (int i = 0; i < session.PassengerCars.Count; i++)
            {
                MSTSWagon wagon = session.PassengerCars[i];
                if (!CanUseDetachedBoardingCar(wagon))
                    continue;

                // Example: a capacity of 50 allows 60 passengers; a capacity of 1 allows 1, since
                // (int)1.2 truncates.
                int capacity = Math.Max(1, (int)(wagon.PassengerCapacity * 1.2f));
                int freeSeats = capacity - wagon.PassengerList.Count;
                if (freeSeats > 0 && freeSeats > bestFreeSeats)
                {
                    bestCar = wagon;
                    bestFreeSeats = freeSeats;
                }
            }
            if (bestCar == null || bestCar.Train == null)
                return false;

            List<object> platformList = session.Stop.PlatformItem.PassengerList;
            // Synthetic passengers are never on the platform list, so they are checked in the
            // session's own set.
            bool stillWaiting = session.SyntheticPassengers.Contains(passenger) || (platformList != null && platformList.Contains(passenger));
            if (!stillWaiting)
            {
                // The passenger is no longer waiting here.
                return true;
            }

            Train destinationTrain = bestCar.Train;
            // The index is taken in the car's current train, which after the split is the detached
            // consist.
            int carIndex = destinationTrain.Cars != null ? destinationTrain.Cars.IndexOf(bestCar) : -1;
            if (carIndex < 0)
                return false;

            if (platformList != null)
                platformList.Remove(passenger);
            if (session.SyntheticPassengers.Contains(passenger))
                session.SyntheticPassengers.Remove(passenger);

            bestCar.PassengerList.Add(passenger);
            passenger.Boarded = true;
            passenger.WagonIndex = carIndex;
            passenger.WagonName = bestCar.CarID;
            passenger.TimeToStartBoarding = 0.0;
            passenger.TimeToStartExiting = 0.0;
            // The absolute weight is added, matching the subtraction in RemoveArrivingPassengers.
            bestCar.MassKG += passenger.Weight < 0 ? -passenger.Weight : passenger.Weight;
            destinationTrain.TotalOnBoard++;

            // Each counter is lowered only while positive, so repeated boardings cannot drive them
            // negative.
            if (session.RemainingVisualPassengers > 0)
                session.RemainingVisualPassengers--;
            if (session.Stop.PlatformItem.NumPassengersWaiting > 0)
                session.Stop.PlatformItem.NumPassengersWaiting--;
            // The source train's remaining-boarding counter for the transfer station is lowered as
            // well, since the detached consist now serves those passengers.
            if (session.SourceTrain != null && session.SourceTrain.StationsBoardingRestOfPaxes != null
                && session.StationNumber >= 0 && session.StationNumber < session.SourceTrain.StationsBoardingRestOfPaxes.Length
                && session.SourceTrain.StationsBoardingRestOfPaxes[session.StationNumber] > 0)
            {
                session.SourceTrain.StationsBoardingRestOfPaxes[session.StationNumber]--;
            }

            return true;
        }

        /// <summary>
        /// A car is usable only while its train stands still (speed within 0.05 m/s either way) and
        /// it is a passenger car not in no-passenger or freight-door mode.
        /// </summary>
        private static bool CanUseDetachedBoardingCar(MSTSWagon wagon)
        {
            return wagon != null && wagon.Train != null
                && Math.Abs(wagon.Train.SpeedMpS) <= 0.05f
                && wagon.PassengerCapacity > 0
                && !wagon.NoPaxsMode
                && !wagon.FreightDoors;
        }

        /// <summary>
        /// Uses the same 120 percent limit as BoardOneWaitingPassenger, so boarding is attempted
        /// only when that method can find a place.
        /// </summary>
        private static bool HasFreeCapacity(List<MSTSWagon> cars)
        {
            if (cars == null) return false;
            for (int i = 0; i < cars.Count; i++)
            {
                MSTSWagon car = cars[i];
                if (!CanUseDetachedBoardingCar(car)) continue;
                int capacity = Math.Max(1, (int)(car.PassengerCapacity * 1.2f));
                if (car.PassengerList.Count < capacity)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Cars that lost their train or are moving are removed for good; a session whose cars all
        /// depart ends on that update.
        /// </summary>
        private static void RemoveUnavailableBoardingCars(AiDetachedBoardingSession session)
        {
            for (int i = session.PassengerCars.Count - 1; i >= 0; i--)
            {
                MSTSWagon wagon = session.PassengerCars[i];
                if (wagon == null || wagon.Train == null || Math.Abs(wagon.Train.SpeedMpS) > 0.05f)
                    session.PassengerCars.RemoveAt(i);
            }
        }

        /// <summary>
        /// Non-Passenger list entries are ignored, so the result can be below the platform list
        /// length.
        /// </summary>
        private static int CountWaitingPassengersForStation(Train.StationStop stop, int stationNumber)
        {
            if (stop == null || stop.PlatformItem == null || stop.PlatformItem.PassengerList == null)
                return 0;

            int count = 0;
            for (int i = 0; i < stop.PlatformItem.PassengerList.Count; i++)
            {
                Passenger passenger = stop.PlatformItem.PassengerList[i] as Passenger;
                if (passenger != null && passenger.DepartureStation == stationNumber)
                    count++;
            }
            return count;
        }

        /// <summary>
        /// Removes both markers for each car; null entries are skipped.
        /// </summary>
        private void RemoveTransferCarMarkers(List<MSTSWagon> cars)
        {
            if (cars == null)
                return;
            for (int i = 0; i < cars.Count; i++)
            {
                MSTSWagon wagon = cars[i];
                if (wagon == null)
                    continue;
                AiTransferCars.Remove(wagon);
                AiUncoupleTransferStationByCar.Remove(wagon);
            }
        }

        /// <summary>
        /// Holds an AI train at its terminal stop under an active platform rule by marking every
        /// car with passenger capacity as a transfer car. Unlike the uncouple scan, this check does
        /// not exclude no-passenger or freight-door cars. It returns true when at least one car was
        /// marked.
        /// </summary>
        public bool PrepareAiTransferHold(Train train)
        {
            if (train == null || train.IsActualPlayerTrain || train.StationStops == null || train.StationStops.Count == 0)
                return false;

            // Only a train at its terminal stop with an active rule is held.
            if (!IsTerminalAiTransferCandidate(train))
                return false;

            bool holdingForTransfer = false;
            for (int i = 0; i < train.Cars.Count; i++)
            {
                TrainCar car = train.Cars[i];
                MSTSWagon wagon = car as MSTSWagon;

                // Mark every passenger car as a transfer car.
                if (wagon != null && wagon.PassengerCapacity > 0)
                {
                    AiTransferCars.Add(car);
                    holdingForTransfer = true;
                }
            }

            if (holdingForTransfer)
                AiTransferTrains[train] = 0;

            return holdingForTransfer;
        }

        /// <summary>
        /// Lets the PLAYER train take over marked cars now in its consist. Each passenger on such a
        /// car gets a destination among the PLAYER's remaining stops, preferring a stop with the
        /// same name. Adopted cars are unmarked and TotalOnBoard is recomputed only if any car was
        /// adopted.
        /// </summary>
        public void TryAdoptAiTransferCars(Train train)
        {
            if (train == null || !train.IsActualPlayerTrain || AiTransferCars.Count == 0 || train.StationStops == null || train.StationStops.Count == 0)
                return;

            int firstCandidateStop = 0;
            ActiveRule rule;
            // When a rule is active at the current stop, the current stop itself is excluded as a
            // destination.
            if (TryGetActiveRule(train.StationStops[0], out rule))
                firstCandidateStop = 1;

            bool adopted = false;
            for (int carIndex = 0; carIndex < train.Cars.Count; carIndex++)
            {
                TrainCar car = train.Cars[carIndex];
                if (car == null || !AiTransferCars.Contains(car) || car.PassengerList == null)
                    continue;

                // A car marked at the current station only gets destinations
                // from the following stops.
                int firstCandidateForCar = firstCandidateStop;
                string configuredTransferStation;
                if (AiUncoupleTransferStationByCar.TryGetValue(car, out configuredTransferStation)
                    && firstCandidateForCar == 0
                    && train.StationStops.Count > 1)
                {
                    Train.StationStop currentPlayerStop = train.StationStops[0];
                    string currentStationName = currentPlayerStop != null && currentPlayerStop.PlatformItem != null
                        ? currentPlayerStop.PlatformItem.Name
                        : string.Empty;
                    if (!string.IsNullOrEmpty(configuredTransferStation)
                        && string.Equals(configuredTransferStation, currentStationName, StringComparison.OrdinalIgnoreCase))
                    {
                        firstCandidateForCar = 1;
                    }
                }

                // With no candidate stop left, the car is unmarked and its passengers keep their
                // old destinations.
                if (firstCandidateForCar >= train.StationStops.Count)
                {
                    // No destination remains reachable for this car.
                    AiTransferCars.Remove(car);
                    AiUncoupleTransferStationByCar.Remove(car);
                    continue;
                }

                for (int passengerIndex = 0; passengerIndex < car.PassengerList.Count; passengerIndex++)
                {
                    Passenger passenger = car.PassengerList[passengerIndex];
                    if (passenger == null)
                        continue;

                    int futureStop = FindFutureStopByName(train, passenger.ArrivalStationName, firstCandidateForCar);
                    if (futureStop < 0)
                        futureStop = Simulator.Random.Next(firstCandidateForCar, train.StationStops.Count);

                    Train.StationStop stop = train.StationStops[futureStop];
                    // Station numbers count from the current stop; for example, station 10 with
                    // stop index 2 gives 12.
                    int arrivalStation = train.ActualStationNumber + futureStop;
                    passenger.ArrivalStation = arrivalStation;
                    passenger.StationOrderIndex = arrivalStation;
                    passenger.ArrivalStationName = stop.PlatformItem != null ? stop.PlatformItem.Name : passenger.ArrivalStationName;
                    passenger.WagonIndex = carIndex;
                    passenger.WagonName = car.CarID;
                    passenger.Boarded = true;
                }

                AiTransferCars.Remove(car);
                AiUncoupleTransferStationByCar.Remove(car);
                adopted = true;
            }

            if (adopted)
            {
                int total = 0;
                for (int i = 0; i < train.Cars.Count; i++)
                {
                    TrainCar car = train.Cars[i];
                    if (car != null && car.PassengerList != null)
                        total += car.PassengerList.Count;
                }
                train.TotalOnBoard = total;
                Trace.TraceInformation("[PAX-WP] AI passenger cars adopted by PLAYER; destinations remapped to remaining PLAYER stops.");
            }
        }

        /// <summary>
        /// Chooses the forced-exit passengers among those not leaving at the current station. A
        /// partial shuffle swaps a random remaining passenger into each of the first forcedCount
        /// positions, so the choice is random without repeats. For example, 10 continuing
        /// passengers at 30% selects 3. Each is mapped to the rule's activation station.
        /// </summary>
        private void PrepareForcedPlayerExits(Train train, ActiveRule rule)
        {
            if (rule.Definition.PlayerExitPercent <= 0)
                return;

            // Requires a stop after the current one, the same condition GetVisualPassengerCapacity
            // uses.
            if (train.StationStops == null || train.StationStops.Count <= 1)
                return; // There is no further PLAYER stop.

            List<Passenger> continuingPassengers = new List<Passenger>();
            for (int carIndex = 0; carIndex < train.Cars.Count; carIndex++)
            {
                TrainCar car = train.Cars[carIndex];
                if (car == null || car.PassengerList == null)
                    continue;

                for (int passengerIndex = 0; passengerIndex < car.PassengerList.Count; passengerIndex++)
                {
                    Passenger passenger = car.PassengerList[passengerIndex];
                    if (passenger != null && passenger.ArrivalStation != train.ActualStationNumber)
                        continuingPassengers.Add(passenger);
                }
            }

            int forcedCount = CalculatePercentageCount(continuingPassengers.Count, rule.Definition.PlayerExitPercent);
            for (int i = 0; i < forcedCount; i++)
            {
                int swap = Simulator.Random.Next(i, continuingPassengers.Count);
                Passenger selected = continuingPassengers[i];
                continuingPassengers[i] = continuingPassengers[swap];
                continuingPassengers[swap] = selected;
                ForcedPlayerExitPending[continuingPassengers[i]] = rule.ActivationStationNumber;
            }

            Trace.TraceInformation("[PAX-WP] PLAYER forced-unboarding prepared: {0}/{1} continuing passengers.",
                forcedCount, continuingPassengers.Count);
        }

        /// <summary>
        /// True for an AI train whose current stop has an active rule, which is its last listed
        /// stop or flagged as an end station, and which has at least one car with passenger
        /// capacity.
        /// </summary>
        private bool IsTerminalAiTransferCandidate(Train train)
        {
            if (train == null || train.IsActualPlayerTrain || train.StationStops == null || train.StationStops.Count == 0)
                return false;

            ActiveRule rule;
            if (!TryGetActiveRule(train.StationStops[0], out rule))
                return false;

            // Only the last stop or an end station qualifies.
            if (train.StationStops.Count != 1 && !train.EndStation)
                return false;

            for (int i = 0; i < train.Cars.Count; i++)
            {
                MSTSWagon wagon = train.Cars[i] as MSTSWagon;
                if (wagon != null && wagon.PassengerCapacity > 0)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Codes 40100..48999 keep the front cars and 50100..58999 keep the rear cars. The
        /// remainder is read as cars * 100 + seconds. For example, 40305 keeps 3 front cars with a
        /// 5-second wait, and 51242 keeps 12 rear cars with a 42-second wait. Anything else returns
        /// false with keepFront true and zeros.
        /// </summary>
        private static bool TryDecodeUncoupleCode(int code, out bool keepFront, out int carsToKeep, out int waitSeconds)
        {
            keepFront = true;
            carsToKeep = 0;
            waitSeconds = 0;

            int body;
            if (code >= 40100 && code <= 48999)
            {
                // Keep cars 1..N with the train. Detach the remaining cars at the end.
                keepFront = true;
                body = code - 40000;
            }
            else if (code >= 50100 && code <= 58999)
            {
                // Keep the final N cars with the train. Detach the remaining cars at the front.
                keepFront = false;
                body = code - 50000;
            }
            else
            {
                return false;
            }

            carsToKeep = body / 100;
            waitSeconds = body % 100;
            return carsToKeep > 0;
        }

        /// <summary>
        /// Looks in the active subpath for an uncouple waiting point at or ahead of the train's
        /// front position whose section lies within the given platform. The route lookup starts at
        /// the current index, and a not-found result is rejected by the bounds check below.
        /// </summary>
        public bool HasUpcomingAiUncoupleOnPlatform(Train train, Train.StationStop stop)
        {
            if (train == null || train.IsActualPlayerTrain || stop == null || stop.PlatformItem == null
                || train.TCRoute == null || train.TCRoute.WaitingPoints == null
                || train.TCRoute.activeSubpath < 0 || train.TCRoute.activeSubpath >= train.TCRoute.TCRouteSubpaths.Count
                || train.PresentPosition == null || train.PresentPosition.Length == 0)
            {
                return false;
            }

            int subroute = train.TCRoute.activeSubpath;
            Train.TCSubpathRoute subpath = train.TCRoute.TCRouteSubpaths[subroute];
            int currentRouteIndex = train.PresentPosition[0].RouteListIndex;
            if (subpath == null || currentRouteIndex < 0)
                return false;

            for (int i = 0; i < train.TCRoute.WaitingPoints.Count; i++)
            {
                int[] waitingPoint = train.TCRoute.WaitingPoints[i];
                bool keepFront;
                int carsToKeep, waitSeconds;
                if (waitingPoint == null || waitingPoint.Length < 3 || waitingPoint[0] != subroute)
                    continue;
                if (!TryDecodeUncoupleCode(waitingPoint[2], out keepFront, out carsToKeep, out waitSeconds))
                    continue;

                int waypointRouteIndex = subpath.GetRouteIndex(waitingPoint[1], currentRouteIndex);
                // Only AI uncouple points at or ahead of the present position.
                if (waypointRouteIndex < currentRouteIndex || waypointRouteIndex < 0 || waypointRouteIndex >= subpath.Count)
                    continue;

                int waypointSection = subpath[waypointRouteIndex].TCSectionIndex;
                if (IsSectionInsidePlatform(stop, waypointSection))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Linear scan of the platform's track sections; negative section indices never match.
        /// </summary>
        private static bool IsSectionInsidePlatform(Train.StationStop stop, int sectionIndex)
        {
            if (stop == null || stop.PlatformItem == null || sectionIndex < 0 || stop.PlatformItem.TCSectionIndex == null)
                return false;

            for (int i = 0; i < stop.PlatformItem.TCSectionIndex.Count; i++)
            {
                if (stop.PlatformItem.TCSectionIndex[i] == sectionIndex)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Example with 8 cars and 3 rear cars kept: indices 5..7 are checked for a locomotive.
        /// </summary>
        private static bool KeptPartContainsLocomotive(Train train, bool keepFront, int carsToKeep)
        {
            if (train == null || train.Cars == null || train.Cars.Count == 0)
                return false;

            int firstKept = keepFront ? 0 : train.Cars.Count - carsToKeep;
            int lastKept = keepFront ? carsToKeep - 1 : train.Cars.Count - 1;
            if (firstKept < 0 || lastKept >= train.Cars.Count || lastKept < firstKept)
                return false;

            for (int i = firstKept; i <= lastKept; i++)
            {
                if (train.Cars[i] is MSTSLocomotive)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Moves a booked time across midnight when it lies on the other side of the day from the
        /// present time. For example, booked 3600 at present 82800 becomes 90000, and booked 82800
        /// at present 3600 becomes -3600. A negative booking falls back to the present time.
        /// </summary>
        private static int NormalizeBookedDeparture(int bookedDeparture, int presentTime)
        {
            if (bookedDeparture < 0)
                return presentTime;

            int normalized = bookedDeparture;
            if (normalized < 8 * 3600 && presentTime > 16 * 3600)
                normalized += 86400;
            else if (normalized > 16 * 3600 && presentTime < 8 * 3600)
                normalized -= 86400;
            return normalized;
        }

        /// <summary>
        /// Walks each passenger list from the end so RemoveAt does not skip the next entry. Removed
        /// passengers are detached from their car and their weight is taken off the car mass.
        /// TotalOnBoard drops by the number removed, never below zero.
        /// </summary>
        private int RemoveArrivingPassengers(Train train)
        {
            if (train == null || train.Cars == null)
                return 0;

            int removed = 0;
            for (int carIndex = 0; carIndex < train.Cars.Count; carIndex++)
            {
                MSTSWagon wagon = train.Cars[carIndex] as MSTSWagon;
                if (wagon == null || wagon.PassengerList == null)
                    continue;

                for (int passengerIndex = wagon.PassengerList.Count - 1; passengerIndex >= 0; passengerIndex--)
                {
                    Passenger passenger = wagon.PassengerList[passengerIndex];
                    if (passenger != null && passenger.ArrivalStation == train.ActualStationNumber)
                    {
                        wagon.PassengerList.RemoveAt(passengerIndex);
                        wagon.MassKG -= passenger.Weight < 0 ? -passenger.Weight : passenger.Weight;
                        passenger.Boarded = false;
                        passenger.WagonIndex = -1;
                        passenger.WagonName = string.Empty;
                        removed++;
                    }
                }
            }

            train.TotalOnBoard = Math.Max(0, train.TotalOnBoard - removed);
            return removed;
        }

        /// <summary>
        /// Rebuilds each passenger's car index and name from their car's position in this train,
        /// and sets TotalOnBoard to the counted total.
        /// </summary>
        private static void ReindexAndRecountPassengers(Train train)
        {
            if (train == null || train.Cars == null)
                return;

            int total = 0;
            for (int carIndex = 0; carIndex < train.Cars.Count; carIndex++)
            {
                TrainCar car = train.Cars[carIndex];
                if (car == null || car.PassengerList == null)
                    continue;
                for (int passengerIndex = 0; passengerIndex < car.PassengerList.Count; passengerIndex++)
                {
                    Passenger passenger = car.PassengerList[passengerIndex];
                    if (passenger == null)
                        continue;
                    passenger.WagonIndex = carIndex;
                    passenger.WagonName = car.CarID;
                    passenger.Boarded = true;
                    total++;
                }
            }
            train.TotalOnBoard = total;
        }

        /// <summary>
        /// The platform item's positive references are tried first, in array order, then the stop's
        /// own reference if non-negative. These are the same conditions RegisterRuleReferences
        /// writes under, so every registered rule can be found again.
        /// </summary>
        private bool TryGetActiveRule(Train.StationStop stop, out ActiveRule rule)
        {
            rule = null;
            if (stop == null || stop.PlatformItem == null)
                return false;

            int[] platformReferences = stop.PlatformItem.PlatformReference;
            if (platformReferences != null)
            {
                for (int i = 0; i < platformReferences.Length; i++)
                {
                    int platformReference = platformReferences[i];
                    if (platformReference <= 0)
                        continue;
                    if (ActiveRulesByPlatformReference.TryGetValue(platformReference, out rule))
                        return true;
                }
            }

            if (stop.PlatformReference >= 0 && ActiveRulesByPlatformReference.TryGetValue(stop.PlatformReference, out rule))
                return true;

            return false;
        }

        /// <summary>
        /// The same rule object is stored under every reference of the platform, replacing any
        /// earlier rule there.
        /// </summary>
        private void RegisterRuleReferences(Train.StationStop stop, ActiveRule rule)
        {
            if (stop == null || stop.PlatformItem == null)
                return;

            int[] platformReferences = stop.PlatformItem.PlatformReference;
            if (platformReferences != null)
            {
                for (int i = 0; i < platformReferences.Length; i++)
                {
                    if (platformReferences[i] > 0)
                        ActiveRulesByPlatformReference[platformReferences[i]] = rule;
                }
            }

            if (stop.PlatformReference >= 0)
                ActiveRulesByPlatformReference[stop.PlatformReference] = rule;
        }

        /// <summary>
        /// Rounds half away from zero: 7 passengers at 50% gives 3.5, which becomes 4; 100% or more
        /// returns the total.
        /// </summary>
        private static int CalculatePercentageCount(int total, int percent)
        {
            if (total <= 0 || percent <= 0)
                return 0;
            if (percent >= 100)
                return total;
            return Math.Min(total, (int)Math.Round(total * (percent / 100.0), MidpointRounding.AwayFromZero));
        }

        /// <summary>
        /// Returns the first stop at or after firstCandidateStop whose platform name matches,
        /// ignoring case, or -1 if none matches or the name is empty.
        /// </summary>
        private static int FindFutureStopByName(Train train, string stationName, int firstCandidateStop)
        {
            if (string.IsNullOrEmpty(stationName))
                return -1;
            for (int stopIndex = firstCandidateStop; stopIndex < train.StationStops.Count; stopIndex++)
            {
                Train.StationStop stop = train.StationStops[stopIndex];
                string candidateStationName = stop != null && stop.PlatformItem != null ? stop.PlatformItem.Name : null;
                if (!string.IsNullOrEmpty(candidateStationName) && string.Equals(candidateStationName, stationName, StringComparison.OrdinalIgnoreCase))
                    return stopIndex;
            }
            return -1;
        }

        /// <summary>
        /// Immutable snapshot of one activation: the decoded rule, the activating PLAYER train and
        /// its station number, and the time at which boarding unlocks.
        /// </summary>
        private sealed class ActiveRule
        {
            internal readonly RuleDefinition Definition;
            internal readonly int ActivationStationNumber;
            internal readonly string StationName;
            internal readonly double ActivatedGameTime;
            internal readonly double UnlockGameTime;
            internal readonly float ActivatedDistanceM;
            internal readonly Train PlayerTrain;

            internal ActiveRule(RuleDefinition definition, Train playerTrain, Train.StationStop stop, double gameTime)
            {
                Definition = definition;
                PlayerTrain = playerTrain;
                ActivationStationNumber = playerTrain != null ? playerTrain.ActualStationNumber : -1;
                StationName = stop != null && stop.PlatformItem != null ? stop.PlatformItem.Name : string.Empty;
                ActivatedGameTime = gameTime;
                // Example: activated at 500 s with a 10-minute lock unlocks at 1100 s.
                UnlockGameTime = gameTime + (definition.LockMinutes * 60.0);
                ActivatedDistanceM = playerTrain != null ? playerTrain.DistanceTravelledM : 0.0f;
            }
        }

        /// <summary>
        /// Carries the prepared uncouple data to finalization; the car list is copied and a
        /// negative waiting count is stored as zero.
        /// </summary>
        private sealed class PendingAiUncoupleTransfer
        {
            internal readonly Train.StationStop Stop;
            internal readonly int StationNumber;
            internal readonly string StationName;
            internal readonly List<MSTSWagon> DetachedPassengerCars;
            internal readonly int WaitingPassengerCount;

            internal PendingAiUncoupleTransfer(Train.StationStop stop, int stationNumber, string stationName, List<MSTSWagon> detachedPassengerCars, int waitingPassengerCount)
            {
                Stop = stop;
                StationNumber = stationNumber;
                StationName = stationName ?? string.Empty;
                DetachedPassengerCars = detachedPassengerCars != null ? new List<MSTSWagon>(detachedPassengerCars) : new List<MSTSWagon>();
                WaitingPassengerCount = Math.Max(0, waitingPassengerCount);
            }
        }

        /// <summary>
        /// State of one detached boarding run. PassengerCars is the caller's list and is pruned in
        /// place; BoardingTimes holds each scheduled passenger's ready time; synthetic passengers
        /// are tracked separately because they are not on the platform list.
        /// </summary>
        private sealed class AiDetachedBoardingSession
        {
            internal readonly Train SourceTrain;
            internal readonly Train.StationStop Stop;
            internal readonly int StationNumber;
            internal readonly string StationName;
            internal readonly List<MSTSWagon> PassengerCars;
            internal int RemainingVisualPassengers;
            internal readonly Dictionary<Passenger, double> BoardingTimes = new Dictionary<Passenger, double>();
            internal readonly HashSet<Passenger> SyntheticPassengers = new HashSet<Passenger>();

            internal AiDetachedBoardingSession(Train sourceTrain, PendingAiUncoupleTransfer pending, List<MSTSWagon> passengerCars)
            {
                SourceTrain = sourceTrain;
                Stop = pending.Stop;
                StationNumber = pending.StationNumber;
                StationName = pending.StationName;
                PassengerCars = passengerCars;
                RemainingVisualPassengers = pending.WaitingPassengerCount;
            }
        }

        /// <summary>
        /// Decoded platform rule; the default all-zero value is what the decode methods return on
        /// failure.
        /// </summary>
        public struct RuleDefinition
        {
            public int Code;
            public int LockMinutes;
            public int PlayerExitPercent;
        }
    }
}
