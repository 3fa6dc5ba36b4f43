/*
 * Sets up and releases forced AI routes between paired start (60004) and target (60005) waypoints
 * on an AI train's path. InitializeFromRoute builds the pairs from the train's waiting points and
 * finds the NORMAL signal between each start and its target. On each Update, the first unfinished
 * pair on the active subpath is armed within range of its start: the sections after the signal are
 * reserved and the signal is set to grant this train permission. After arming, sections the
 * train's rear has left are released and junction settings are restored step by step.
 * CompleteAtTarget and ClearAllSignalOverrides do the final release, and DiagnosticTick writes
 * diagnostic snapshots when logging is on.
 */
using Norvelin.Formats.Msts;
using Norvelin.Simulation.AIs;
using Norvelin.Simulation.Physics;
using Norvelin.Simulation.RollingStocks;
using Norvelin.Simulation.Signalling;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;

namespace Norvelin.Simulation.TALTAVAN
{
    /// <summary>
    /// Synthetic travel waypoints embedded in MSTS .pat files.
    /// 60004 = signal where a forced AI route to 60005 starts;
    /// 60005 = forced route end.
    /// </summary>
    public sealed class AIForcedRouteWaypointController
    {
        /// <summary>
        /// Waypoint code that marks the start of a pair; InitializeFromRoute looks for it in the
        /// third slot of a waiting-point entry.
        /// </summary>
        public const int StartCode = 60004;
        /// <summary>
        /// Waypoint code that closes the nearest open start on the same subpath.
        /// </summary>
        public const int TargetCode = 60005;
        /// <summary>
        /// Update only tries to arm a pair when the start point is at most this many metres ahead
        /// of the train's front.
        /// </summary>
        private const float ArmDistanceM = 800.0f;

        /// <summary>
        /// Switch state for one junction section inside a forced corridor. CleanupForcedRouteState
        /// uses it to put the switch back once the junction is free.
        /// </summary>
        private sealed class ForcedJunctionState
        {
            /// <summary>
            /// Track-circuit section index of the junction, used to find the section again and to
            /// skip duplicates while arming.
            /// </summary>
            internal int SectionIndex;
            /// <summary>
            /// Absolute index of the junction in ValidRoute[0]. Non-final cleanup compares it with
            /// the rear's route index.
            /// </summary>
            internal int RouteIndex;
            /// <summary>
            /// Set once the junction has been checked while free. It is set whether or not the
            /// switch had to be moved, so each junction is handled at most once.
            /// </summary>
            internal bool Restored;
            /// <summary>
            /// Switch selection read before the corridor was reserved; -1 until TryArm records it.
            /// It is restored only if it is not negative.
            /// </summary>
            internal int PreviousSelectedRoute = -1;
            /// <summary>
            /// Switch selection read right after the corridor was reserved. The junction is
            /// restored only while the live setting still equals this value, so a switch changed
            /// since then is left alone.
            /// </summary>
            internal int ForcedSelectedRoute = -1;
        }

        /// <summary>
        /// Runtime state of one start/target pair on one subpath, from path parsing through arming
        /// to completion.
        /// </summary>
        private sealed class ForcedRoutePair
        {
            /// <summary>
            /// Subpath index of both waypoints. A pair is only acted on while this matches
            /// TCRoute.activeSubpath.
            /// </summary>
            internal int SubrouteIndex;
            internal int StartSectionIndex;
            /// <summary>
            /// Offset in metres of the start waypoint in its section, taken from the sixth slot of
            /// its waiting-point entry.
            /// </summary>
            internal int StartOffsetM;
            internal int TargetSectionIndex;
            internal int TargetOffsetM;
            /// <summary>
            /// First NORMAL signal found between start and target at init, or the train's next
            /// signal if none was found and TryArm falls back to it.
            /// </summary>
            internal SignalObject Signal;
            internal bool Armed;
            internal bool Completed;
            internal bool SignalOverrideCleared;
            /// <summary>
            /// Section index of Signal; -1 means no signal is mapped, and TryArm then refuses to
            /// arm.
            /// </summary>
            internal int SignalSectionIndex = -1;
            /// <summary>
            /// Route index of the signal section in ValidRoute[0] at arming. Once the front's route
            /// index is past it, the signal's forced-clear hold is removed.
            /// </summary>
            internal int ArmedSignalRouteIndex = -1;
            /// <summary>
            /// Copy of the ValidRoute[0] elements from the one after the signal up to the target;
            /// null until armed, and cleanup does nothing while it is null.
            /// </summary>
            internal Train.TCSubpathRoute ForcedRoute;
            /// <summary>
            /// Absolute ValidRoute[0] index of the corridor's first element, so corridor position k
            /// maps to route index ForcedRouteStartIndex + k.
            /// </summary>
            internal int ForcedRouteStartIndex = -1;
            /// <summary>
            /// Cursor into ForcedRoute for releasing reservations. It only moves forward, so a
            /// section is looked at for release once.
            /// </summary>
            internal int NextReservationCleanupIndex;
            internal readonly List<ForcedJunctionState> Junctions = new List<ForcedJunctionState>();
            /// <summary>
            /// Signature of the last logged arm failure. ArmBlocked logs again only when it changes
            /// or the 5 s throttle has run out.
            /// </summary>
            internal string LastArmDiagnostic = String.Empty;
            internal double NextArmDiagnosticTime;
            internal double NextApproachDiagnosticTime;
        }

        /// <summary>
        /// Train whose path, position and reservations this controller works on.
        /// </summary>
        private readonly AITrain Owner;
        private readonly List<ForcedRoutePair> Pairs = new List<ForcedRoutePair>();
        /// <summary>
        /// Set by InitializeFromRoute. Update, CompleteAtTarget and DiagnosticTick call that method
        /// lazily if it has not run yet.
        /// </summary>
        private bool Initialized;
        /// <summary>
        /// Simulation clock time before which an unchanged runtime snapshot is not written again,
        /// giving a one-second heartbeat.
        /// </summary>
        private double NextRuntimeDiagnosticTime;
        private string LastRuntimeDiagnosticKey = String.Empty;
        /// <summary>
        /// Last horn state logged by DiagnosticTick. The flag that follows makes the first tick
        /// always log it.
        /// </summary>
        private bool LastHornState;
        private bool LastHornStateInitialized;

        public AIForcedRouteWaypointController(AITrain train)
        {
            Owner = train;
        }

        /// <summary>
        /// Lets callers recognise either waypoint code of a pair.
        /// </summary>
        public static bool IsForcedRouteCode(int code)
        {
            return code == StartCode || code == TargetCode;
        }

        /// <summary>
        /// Rebuilds Pairs from TCRoute.WaitingPoints. Each entry is read as an int array: slot 0 is
        /// the subpath, slot 1 the section, slot 2 the code and slot 5 the offset; entries with
        /// fewer than six slots are skipped. If the train or its route data is missing, Pairs stays
        /// empty but Initialized is still set, so later calls do nothing.
        /// </summary>
        public void InitializeFromRoute()
        {
            Pairs.Clear();
            Initialized = true;
            if (Owner == null || Owner.TCRoute == null || Owner.TCRoute.WaitingPoints == null || Owner.TCRoute.TCRouteSubpaths == null)
                return;

            for (int i = 0; i < Owner.TCRoute.WaitingPoints.Count; i++)
            {
                int[] start = Owner.TCRoute.WaitingPoints[i];
                if (start == null || start.Length < 6 || start[2] != StartCode)
                    continue;

                int targetIndex = -1;
                // Looks for the matching target after the start. Entries on an earlier subpath are
                // skipped. The search stops at the first entry on a later subpath, so waiting
                // points are expected in ascending subpath order.
                for (int j = i + 1; j < Owner.TCRoute.WaitingPoints.Count; j++)
                {
                    int[] candidate = Owner.TCRoute.WaitingPoints[j];
                    if (candidate == null || candidate.Length < 6)
                        continue;
                    if (candidate[0] != start[0])
                    {
                        if (candidate[0] > start[0])
                            break;
                        continue;
                    }
                    if (candidate[2] == StartCode)
                        break; // Nested/unfinished pair: ignore it deterministically.
                    if (candidate[2] == TargetCode)
                    {
                        targetIndex = j;
                        break;
                    }
                }

                // A start without a target on its subpath is logged and dropped; no pair is
                // created for it.
                if (targetIndex < 0)
                {
                    Trace.TraceWarning("[AI-FORCED-ROUTE] Train {0} ({1}): WP 60004 has no following WP 60005 on the same subpath.", Owner.Name, Owner.Number);
                    continue;
                }
                int[] end = Owner.TCRoute.WaitingPoints[targetIndex];
                int subrouteIndex = start[0];
                // A subpath index outside TCRouteSubpaths drops the pair without a warning.
                if (subrouteIndex < 0 || subrouteIndex >= Owner.TCRoute.TCRouteSubpaths.Count)
                    continue;
                Train.TCSubpathRoute route = Owner.TCRoute.TCRouteSubpaths[subrouteIndex];
                // Finds the start section from the beginning of the subpath, then the target from
                // the start's index onward. A target that is not found gives -1, which fails the
                // ordering check. A target in the same section as the start is accepted (end index
                // equals start index).
                int startRouteIndex = route.GetRouteIndex(start[1], 0);
                int endRouteIndex = startRouteIndex >= 0 ? route.GetRouteIndex(end[1], startRouteIndex) : -1;
                if (startRouteIndex < 0 || endRouteIndex < startRouteIndex)
                {
                    Trace.TraceWarning("[AI-FORCED-ROUTE] Train {0} ({1}): invalid 60004/60005 ordering on the .pat route.", Owner.Name, Owner.Number);
                    continue;
                }
                ForcedRoutePair pair = new ForcedRoutePair
                {
                    SubrouteIndex = subrouteIndex,
                    StartSectionIndex = start[1],
                    StartOffsetM = start[5],
                    TargetSectionIndex = end[1],
                    TargetOffsetM = end[5],
                };
                // Scans the subpath from start to target, both included, for the first section
                // whose end signal in the element's travel direction is a NORMAL signal. Sections
                // missing from the track-circuit list are skipped.
                for (int r = startRouteIndex; r <= endRouteIndex; r++)
                {
                    Train.TCRouteElement element = route[r];
                    TrackCircuitSection section = Owner.signalRef.TrackCircuitList[element.TCSectionIndex];
                    if (section == null)
                        continue;
                    SignalObject signal = section.EndSignals[element.Direction];
                    if (signal != null && signal.isSignalNormal())
                    {
                        pair.SignalSectionIndex = element.TCSectionIndex;
                        pair.Signal = signal;
                        break;
                    }
                }
                // A pair without a signal is still kept; TryArm may adopt the train's next signal
                // later.
                if (pair.Signal == null)
                    Trace.TraceWarning("[AI-FORCED-ROUTE] Train {0} ({1}): no NORMAL signal found between WP 60004 and WP 60005.", Owner.Name, Owner.Number);
                Pairs.Add(pair);
                // Moves the outer loop to the matched target so its i++ resumes the search after
                // it; a target is never reused by a later start.
                i = targetIndex;
            }
        }

        /// <summary>
        /// Per-tick driver. Only the first unfinished pair on the active subpath is handled, and
        /// each call does one thing with it: tries to arm it, or maintains and releases an armed
        /// pair. Nothing happens for player-driven trains, the actual player train, or a train
        /// whose front is not on its valid route.
        /// </summary>
        public void Update()
        {
            if (!Initialized)
                InitializeFromRoute();
            if (Pairs.Count == 0 || Owner == null || Owner.ValidRoute == null || Owner.ValidRoute[0] == null || Owner.PresentPosition == null ||
                Owner.PresentPosition[0].RouteListIndex < 0 || Owner.TrainType == Train.TRAINTYPE.AI_PLAYERDRIVEN || Owner.IsActualPlayerTrain)
                return;

            int activeSubpath = Owner.TCRoute != null ? Owner.TCRoute.activeSubpath : -1;
            for (int i = 0; i < Pairs.Count; i++)
            {
                ForcedRoutePair pair = Pairs[i];
                if (pair.Completed || pair.SubrouteIndex != activeSubpath)
                    continue;

                if (!pair.Armed)
                {
                    float distanceToStart = DistanceToPoint(pair.StartSectionIndex, pair.StartOffsetM);
                    float distanceToTarget = DistanceToPoint(pair.TargetSectionIndex, pair.TargetOffsetM);
                    // Arming window for the start: from 800 m ahead to the train length (at least
                    // 20 m) behind. For a 150 m train, start distances from 800 down to -150
                    // qualify.
                    bool startClose = distanceToStart <= ArmDistanceM && distanceToStart >= -Math.Max(Owner.Length, 20.0f);
                    // Also arms if the start is no longer on the remaining route (distance is
                    // float.MaxValue) while the target is still ahead, for example when the train
                    // began its run past the start.
                    bool startPassedCurrentRouteSegment = distanceToStart == float.MaxValue && distanceToTarget != float.MaxValue && distanceToTarget >= 0.0f;
                    // Later pairs come after this one on the subpath, so none of them can be in
                    // range either.
                    if (!startClose && !startPassedCurrentRouteSegment)
                        break; // Pairs are deterministic and sequential on one subpath.
                    TraceApproachState(pair, distanceToStart, distanceToTarget);
                    // TryArm runs again on every tick inside the window until it succeeds; each
                    // failure goes through the throttled ArmBlocked log.
                    TryArm(pair);
                    return; // Start 60004 no earlier than 800 m before it.
                }

                // Each AI owns its temporary hold/prereserve on the shared signal object. Clear it once
                // the train reaches the signal; the temporary corridor reservation remains armed until
                // 60005 and the signal itself still obeys normal blocking rules.
                if (!pair.SignalOverrideCleared && pair.Signal != null)
                {
                    // The signal section is still at or ahead of the front, so the forced clear is
                    // set again on each tick to keep the signal held for this train.
                    if (Owner.ValidRoute[0].GetRouteIndex(pair.SignalSectionIndex, Math.Max(0, Owner.PresentPosition[0].RouteListIndex)) >= 0)
                    {
                        // A negative index means the signal section is not found ahead of the
                        // front; the hold is removed only after the front's route index has moved
                        // beyond the index recorded at arming.
                        pair.Signal.SetActivityForcedClear(Owner.Number);
                    }
                    else if (Owner.PresentPosition[0].RouteListIndex > pair.ArmedSignalRouteIndex)
                    {
                        // The train has already passed the signal section; normal clearing grace may keep the
                        // temporary state a little longer. Do not let it block a following normal signal release.
                        pair.Signal.ClearActivityForcedClear(Owner.Number);
                        pair.SignalOverrideCleared = true;
                    }
                }
                // Non-final cleanup on every armed tick releases corridor sections and junctions
                // that the rear has already left.
                CleanupForcedRouteState(pair, false);
                return;
            }
        }

        /// <summary>
        /// Called when the train reaches a target. It completes the first unfinished pair on the
        /// active subpath that is armed, or whose target lies no more than the train length
        /// (minimum 20 m) ahead. A target behind the train also counts. A target off the route
        /// gives float.MaxValue and does not. The call does a final release of the pair's state and
        /// returns true, or returns false if no pair qualified.
        /// </summary>
        public bool CompleteAtTarget()
        {
            if (!Initialized)
                InitializeFromRoute();
            int activeSubpath = Owner.TCRoute != null ? Owner.TCRoute.activeSubpath : -1;
            for (int i = 0; i < Pairs.Count; i++)
            {
                ForcedRoutePair pair = Pairs[i];
                if (pair.Completed || pair.SubrouteIndex != activeSubpath)
                    continue;
                if (pair.Armed || DistanceToPoint(pair.TargetSectionIndex, pair.TargetOffsetM) <= Math.Max(Owner.Length, 20.0f))
                {
                    // Final cleanup ignores the rear position. It tries every remaining corridor
                    // section and every junction not yet restored.
                    CleanupForcedRouteState(pair, true);
                    pair.Completed = true;
                    if (pair.Signal != null)
                        pair.Signal.ClearActivityForcedClear(Owner.Number);
                    DiagnosticEvent(
                        "WP 60005 reached - forced route completed",
                        String.Format(CultureInfo.InvariantCulture,
                            "clock={0:0.000}s state={1} speed={2:0.00}m/s section={3} routeIndex={4}",
                            Owner.Simulator != null ? Owner.Simulator.ClockTime : 0,
                            Owner.MovementState, Owner.SpeedMpS,
                            Owner.PresentPosition[0].TCSectionIndex, Owner.PresentPosition[0].RouteListIndex),
                        "signal=" + DescribeSignal(pair.Signal));
                    Trace.TraceInformation("[AI-FORCED-ROUTE] Train {0} ({1}) reached WP 60005; forced route ended and temporary route state was released.", Owner.Name, Owner.Number);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Runs final cleanup and removes the signal hold for every pair, whatever its subpath or
        /// completion state, so all reservations and holds this train made are released.
        /// </summary>
        public void ClearAllSignalOverrides()
        {
            for (int i = 0; i < Pairs.Count; i++)
            {
                CleanupForcedRouteState(Pairs[i], true);
                if (Pairs[i].Signal != null)
                    Pairs[i].Signal.ClearActivityForcedClear(Owner.Number);
            }
        }

        /// <summary>
        /// Distance along ValidRoute[0] from the train's front to a section/offset point, as
        /// computed by GetDistanceAlongRoute. It returns float.MaxValue when the route or position
        /// is missing, or when the section is not found at or after the front's route index.
        /// Callers treat negative results as a point already passed.
        /// </summary>
        private float DistanceToPoint(int sectionIndex, int offsetM)
        {
            if (Owner.ValidRoute == null || Owner.ValidRoute[0] == null || Owner.PresentPosition[0].RouteListIndex < 0)
                return float.MaxValue;
            int routeIndex = Owner.PresentPosition[0].RouteListIndex;
            int pointRouteIndex = Owner.ValidRoute[0].GetRouteIndex(sectionIndex, routeIndex);
            if (pointRouteIndex < 0)
                return float.MaxValue;
            TrackCircuitSection current = Owner.signalRef.TrackCircuitList[Owner.PresentPosition[0].TCSectionIndex];
            if (current == null)
                return float.MaxValue;
            // The front's position is passed as the part of its current section beyond TCOffset,
            // together with the train's direction flag.
            float offset = current.Length - Owner.PresentPosition[0].TCOffset;
            return Owner.ValidRoute[0].GetDistanceAlongRoute(routeIndex, offset, pointRouteIndex, offsetM,
                Owner.AITrainDirectionForward, Owner.signalRef);
        }

        /// <summary>
        /// Releases forced-corridor state. Normally it releases only what lies before the rear's
        /// route index (PresentPosition[1]). With finalCleanup it releases everything, except
        /// sections the train still occupies and junctions that are not yet free. Without a rear
        /// position, non-final cleanup releases nothing.
        /// </summary>
        private void CleanupForcedRouteState(ForcedRoutePair pair, bool finalCleanup)
        {
            if (pair == null || pair.ForcedRoute == null || Owner == null || Owner.signalRef == null)
                return;
            int trainRouteIndex = -1;
            if (Owner.PresentPosition != null && Owner.PresentPosition.Length > 1 && Owner.PresentPosition[1] != null)
                trainRouteIndex = Owner.PresentPosition[1].RouteListIndex;

            // Release only sections once the train's rear/occupation state has left them behind.
            // Sections this train still occupies are kept.
            while (pair.NextReservationCleanupIndex < pair.ForcedRoute.Count)
            {
                // Example: if the corridor starts at route index 21 and the rear is at 24,
                // elements 0 to 2 (indices 21 to 23) are processed and the loop stops at index 24.
                int absoluteRouteIndex = pair.ForcedRouteStartIndex + pair.NextReservationCleanupIndex;
                if (!finalCleanup && (trainRouteIndex < 0 || absoluteRouteIndex >= trainRouteIndex))
                    break;
                TrackCircuitSection section = Owner.signalRef.TrackCircuitList[pair.ForcedRoute[pair.NextReservationCleanupIndex].TCSectionIndex];
                // A section is unreserved only if this train, in its forward route direction,
                // still holds the reservation and does not occupy it. The cursor moves on either
                // way, so a section held by someone else is not checked again.
                if (section != null && section.CircuitState != null && section.CircuitState.TrainReserved != null &&
                    section.CircuitState.TrainReserved.Train == Owner &&
                    section.CircuitState.TrainReserved.TrainRouteDirectionIndex == Owner.routedForward.TrainRouteDirectionIndex &&
                    !section.CircuitState.ThisTrainOccupying(Owner))
                    section.UnreserveTrain();
                pair.NextReservationCleanupIndex++;
            }

            for (int i = 0; i < pair.Junctions.Count; i++)
            {
                ForcedJunctionState junction = pair.Junctions[i];
                // Restored junctions are skipped. In non-final cleanup, so are junctions the rear
                // has not yet passed.
                if (junction.Restored || (!finalCleanup && (trainRouteIndex < 0 || junction.RouteIndex >= trainRouteIndex)))
                    continue;
                TrackCircuitSection section = Owner.signalRef.TrackCircuitList[junction.SectionIndex];
                if (section == null || section.CircuitState == null || section.CircuitType != TrackCircuitSection.TrackCircuitType.Junction)
                    continue;
                // Do not steal a junction from another train, and do not disturb post-train manual/MU
                // switch handling. This routine only restores a route selection that still matches the
                // temporary forced-route choice.
                bool occupied = section.CircuitState.HasTrainsOccupying();
                // The switch is only touched when the junction is fully free: no occupancy, train
                // or signal reservation, pre-reservation or claim, and no forced state. A busy
                // junction stays unrestored and is tried again on the next call.
                if (!occupied && section.CircuitState.TrainReserved == null && section.CircuitState.SignalReserved < 0 &&
                    section.CircuitState.TrainPreReserved.Count <= 0 && section.CircuitState.TrainClaimed.Count <= 0 && !section.CircuitState.Forced)
                {
                    int currentRoute = Owner.signalRef.trackDB.TrackNodes[section.OriginalIndex].TrJunctionNode.SelectedRoute;
                    // If the live selection no longer equals the one set by the reservation,
                    // something else has changed the switch since arming, and it is left as it is.
                    if (currentRoute == junction.ForcedSelectedRoute)
                    {
                        if (junction.PreviousSelectedRoute >= 0 && junction.PreviousSelectedRoute != currentRoute)
                        {
                            Owner.signalRef.setSwitch(section.OriginalIndex, junction.PreviousSelectedRoute, section);
                            DiagnosticEvent("Forced-route junction restored",
                                String.Format(CultureInfo.InvariantCulture,
                                    "section={0} forcedRoute={1} previousRoute={2}",
                                    section.Index, currentRoute, junction.PreviousSelectedRoute));
                            Trace.TraceInformation("[AI-FORCED-ROUTE] Train {0} ({1}) released junction section {2}: forced route {3} -> previous route {4}.", Owner.Name, Owner.Number, section.Index, currentRoute, junction.PreviousSelectedRoute);
                        }
                    }
                    junction.Restored = true;
                }
            }
        }

        /// <summary>
        /// Logs approach state for a pair at most once every 5 s of simulation clock, both to the
        /// diagnostic buffer and to the trace.
        /// </summary>
        private void TraceApproachState(ForcedRoutePair pair, float distanceToStart, float distanceToTarget)
        {
            double clock = Owner != null && Owner.Simulator != null ? Owner.Simulator.ClockTime : 0.0;
            if (clock < pair.NextApproachDiagnosticTime)
                return;
            pair.NextApproachDiagnosticTime = clock + 5.0;
            int nextSignalRef = Owner.NextSignalObject != null && Owner.NextSignalObject.Length > 0 && Owner.NextSignalObject[0] != null ? Owner.NextSignalObject[0].thisRef : -1;
            string nextAction = Owner.nextActionInfo != null ? Owner.nextActionInfo.GetType().Name : "none";
            int randomization = Owner.Simulator != null && Owner.Simulator.Settings != null ? Owner.Simulator.Settings.ActRandomizationLevel : -1;
            DiagnosticEvent(
                "Approaching WP 60004",
                String.Format(CultureInfo.InvariantCulture,
                    "clock={0:0.000}s state={1} speed={2:0.00}m/s section={3} routeIndex={4}",
                    clock, Owner.MovementState, Owner.SpeedMpS, Owner.PresentPosition[0].TCSectionIndex,
                    Owner.PresentPosition[0].RouteListIndex),
                String.Format(CultureInfo.InvariantCulture,
                    "distance60004={0}m distance60005={1}m nextSignal={2} nextAction={3} randomization={4}",
                    distanceToStart, distanceToTarget, nextSignalRef, nextAction, randomization));
            Trace.TraceInformation(
                "[AI-FORCED-DIAG] Train {0} ({1}) approaching WP 60004: clock={2:0.0}s, state={3}, speed={4:0.00}m/s, section={5}, routeIndex={6}, dist60004={7:0.0}m, dist60005={8:0.0}m, nextSignal={9}, nextAction={10}, randomization={11}.",
                Owner.Name,
                Owner.Number,
                clock,
                Owner.MovementState,
                Owner.SpeedMpS,
                Owner.PresentPosition[0].TCSectionIndex,
                Owner.PresentPosition[0].RouteListIndex,
                distanceToStart,
                distanceToTarget,
                nextSignalRef,
                nextAction,
                randomization);
        }

        /// <summary>
        /// Logs why arming failed, with the state of the blocking section if one is given, and
        /// always returns false so TryArm can return its result. A repeated identical failure is
        /// logged at most once every 5 s, but any change in reason or section state is logged at
        /// once.
        /// </summary>
        private bool ArmBlocked(ForcedRoutePair pair, string reason, TrackCircuitSection section = null)
        {
            double clock = Owner != null && Owner.Simulator != null ? Owner.Simulator.ClockTime : 0.0;
            string reservedBy = "none";
            int occupied = 0;
            int signalReserved = -1;
            int preReserved = 0;
            int claimed = 0;
            bool forced = false;
            int virtualOccupation = 0;
            int sectionIndex = -1;
            if (section != null)
            {
                sectionIndex = section.Index;
                if (section.CircuitState != null)
                {
                    if (section.CircuitState.TrainReserved != null && section.CircuitState.TrainReserved.Train != null)
                        reservedBy = section.CircuitState.TrainReserved.Train.Name + "(" + section.CircuitState.TrainReserved.Train.Number.ToString() + ")";
                    occupied = section.CircuitState.TrainOccupy != null ? section.CircuitState.TrainOccupy.Count : 0;
                    signalReserved = section.CircuitState.SignalReserved;
                    preReserved = section.CircuitState.TrainPreReserved != null ? section.CircuitState.TrainPreReserved.Count : 0;
                    claimed = section.CircuitState.TrainClaimed != null ? section.CircuitState.TrainClaimed.Count : 0;
                    forced = section.CircuitState.Forced;
                    virtualOccupation = section.CircuitState.ActivityVirtualOccupancyOwners != null ? section.CircuitState.ActivityVirtualOccupancyOwners.Count : 0;
                }
            }
            // The signature leaves the clock out, so only a real change in the blocking state
            // counts as new.
            string signature = reason + "|" + sectionIndex.ToString() + "|" + reservedBy + "|" + occupied.ToString() + "|" + signalReserved.ToString() + "|" + preReserved.ToString() + "|" + claimed.ToString() + "|" + forced.ToString() + "|" + virtualOccupation.ToString();
            if (signature != pair.LastArmDiagnostic || clock >= pair.NextArmDiagnosticTime)
            {
                pair.LastArmDiagnostic = signature;
                pair.NextArmDiagnosticTime = clock + 5.0;
                DiagnosticEvent(
                    "WP 60004 arm BLOCKED",
                    "reason=" + reason,
                    String.Format(CultureInfo.InvariantCulture,
                        "clock={0:0.000}s state={1} speed={2:0.00}m/s section={3}",
                        clock, Owner.MovementState, Owner.SpeedMpS, sectionIndex),
                    String.Format(CultureInfo.InvariantCulture,
                        "reservedBy={0} occupied={1} signalReserved={2} preReserved={3} claimed={4} forced={5} virtualOccupation={6}",
                        reservedBy, occupied, signalReserved, preReserved, claimed, forced, virtualOccupation));
                Trace.TraceInformation(
                    "[AI-FORCED-DIAG] Train {0} ({1}) WP 60004 arm BLOCKED: {2}; clock={3:0.0}s, state={4}, speed={5:0.00}m/s, section={6}, reservedBy={7}, occupied={8}, signalReserved={9}, preReserved={10}, claimed={11}, forced={12}, virtualOccupation={13}.",
                    Owner.Name, Owner.Number, reason, clock, Owner.MovementState, Owner.SpeedMpS,
                    sectionIndex, reservedBy, occupied, signalReserved, preReserved, claimed, forced, virtualOccupation);
            }
            return false;
        }

        /// <summary>
        /// Writes runtime snapshots of the train's AI state while it is near or inside a forced
        /// route. It does nothing unless both Logging and ANDiagnosticLogging are set.
        /// </summary>
        public void DiagnosticTick()
        {
            if (Owner == null || Owner.Simulator == null || Owner.Simulator.Settings == null || !Owner.Simulator.Settings.Logging || !Owner.Simulator.Settings.ANDiagnosticLogging)
                return;
            if (!Initialized)
                InitializeFromRoute();
            if (Pairs.Count == 0 || Owner.PresentPosition == null || Owner.PresentPosition[0] == null)
                return;

            int activeSubpath = Owner.TCRoute != null ? Owner.TCRoute.activeSubpath : -1;
            ForcedRoutePair pair = null;
            for (int i = 0; i < Pairs.Count; i++)
            {
                if (Pairs[i].SubrouteIndex != activeSubpath || Pairs[i].Completed)
                    continue;
                pair = Pairs[i];
                break;
            }
            // When every pair on the active subpath is completed, the fallback finds a completed
            // pair and the completion check below ends the tick without logging.
            if (pair == null)
            {
                for (int i = Pairs.Count - 1; i >= 0; i--)
                {
                    if (Pairs[i].SubrouteIndex == activeSubpath)
                    {
                        pair = Pairs[i];
                        break;
                    }
                }
            }
            if (pair == null || pair.Completed)
                return;

            float startDistance = DistanceToPoint(pair.StartSectionIndex, pair.StartOffsetM);
            float targetDistance = DistanceToPoint(pair.TargetSectionIndex, pair.TargetOffsetM);
            // Logging window: an armed pair always qualifies. An unarmed pair qualifies with its
            // start up to 1200 m ahead, or its target up to 1600 m ahead, and either one up to the
            // train length plus 300 m (at least 350 m) behind. For a 100 m train that limit is 400
            // m behind.
            bool inWindow =
                (!pair.Armed && (
                    (startDistance != float.MaxValue && startDistance <= 1200.0f && startDistance >= -Math.Max(Owner.Length + 300.0f, 350.0f)) ||
                    (targetDistance != float.MaxValue && targetDistance <= 1600.0f && targetDistance >= -Math.Max(Owner.Length + 300.0f, 350.0f))))
                || pair.Armed;
            if (!inWindow)
                return;

            double clock = Owner.Simulator.ClockTime;
            // Whole seconds of simulation clock, used for the remaining-time figures in action
            // descriptions. For a clock of 3595.7 s this gives 3595.
            int presentTime = Convert.ToInt32(Math.Floor(clock));
            string nextAction = DescribeAction(Owner.nextActionInfo, presentTime);
            string specActions = DescribeSpecActions(presentTime);
            string requiredActions = DescribeRequiredActions(presentTime);
            string forcedSignal = DescribeSignal(pair.Signal);
            SignalObject runtimeNextSignalObject = Owner.NextSignalObject != null && Owner.NextSignalObject.Length > 0 ? Owner.NextSignalObject[0] : null;
            string runtimeNextSignal = DescribeSignal(runtimeNextSignalObject);
            MSTSLocomotive lead = Owner.FindLeadLocomotive() as MSTSLocomotive;
            bool hornOn = lead != null && lead.ManualHorn;
            // Horn changes are written as separate events, whether or not the rest of the decision
            // state changed.
            if (!LastHornStateInitialized || hornOn != LastHornState)
            {
                AIRuntimeDiagnosticBuffer.Write(
                    Owner,
                    "AI-WP-RUNTIME",
                    hornOn ? "HORN ON" : "HORN OFF",
                    String.Format(CultureInfo.InvariantCulture,
                        "clock={0:0.000}s train={1}({2}) state={3} speed={4:0.00}m/s",
                        clock, Owner.Name, Owner.Number, Owner.MovementState, Owner.SpeedMpS),
                    "nextAction=" + nextAction,
                    "specActions=" + specActions);
                LastHornState = hornOn;
                LastHornStateInitialized = true;
            }

            // Log a compact snapshot whenever an AI decision state changes, plus a one-second heartbeat.
            string transitionKey = String.Join("|", new string[]
            {
                Owner.MovementState.ToString(),
                Owner.ControlMode.ToString(),
                Owner.AtStation.ToString(),
                Owner.EndAuthorityType != null && Owner.EndAuthorityType.Length > 0 ? Owner.EndAuthorityType[0].ToString() : "<none>",
                StableActionKey(Owner.nextActionInfo),
                StableSpecActionKey(),
                hornOn.ToString(),
                pair.Armed.ToString(),
                pair.Completed.ToString(),
                forcedSignal,
                runtimeNextSignal,
                Math.Abs(Owner.SpeedMpS) < 0.05f ? "STOP" : "MOVE"
            });
            // A full snapshot is written whenever the transition key changes, otherwise at most
            // once per second of simulation clock.
            bool changed = transitionKey != LastRuntimeDiagnosticKey;
            if (!changed && clock < NextRuntimeDiagnosticTime)
                return;
            string title = changed ? "AI decision state changed" : "AI runtime snapshot";
            AIRuntimeDiagnosticBuffer.Write(
                Owner,
                "AI-WP-RUNTIME",
                title,
                String.Format(CultureInfo.InvariantCulture,
                    "clock={0:0.000}s train={1}({2}) movement={3} control={4} atStation={5} cars={6}",
                    clock, Owner.Name, Owner.Number, Owner.MovementState, Owner.ControlMode, Owner.AtStation, Owner.Cars != null ? Owner.Cars.Count : 0),
                String.Format(CultureInfo.InvariantCulture,
                    "speed={0:0.000}m/s ({1:0.0}km/h) throttle={2:0.0}% brake={3:0.0}% distanceTravelled={4:0.0}m",
                    Owner.SpeedMpS, Owner.SpeedMpS * 3.6f, Owner.AITrainThrottlePercent, Owner.AITrainBrakePercent, Owner.DistanceTravelledM),
                String.Format(CultureInfo.InvariantCulture,
                    "position section={0} offset={1:0.0}m routeIndex={2} subpath={3}",
                    Owner.PresentPosition[0].TCSectionIndex,
                    Owner.PresentPosition[0].TCOffset,
                    Owner.PresentPosition[0].RouteListIndex,
                    activeSubpath),
                String.Format(CultureInfo.InvariantCulture,
                    "WP distance 60004={0} 60005={1} | armed={2} completed={3} signalOverrideCleared={4}",
                    FormatDistance(startDistance),
                    FormatDistance(targetDistance),
                    pair.Armed,
                    pair.Completed,
                    pair.SignalOverrideCleared),
                "nextAction=" + nextAction,
                "specActions=" + specActions,
                "requiredActions=" + requiredActions,
                String.Format(CultureInfo.InvariantCulture,
                    "authority={0} authorityDistance={1:0.0}m nextStopDistance={2:0.0}m lastReservedSection={3}",
                    Owner.EndAuthorityType != null && Owner.EndAuthorityType.Length > 0 ? Owner.EndAuthorityType[0].ToString() : "<none>",
                    Owner.DistanceToEndNodeAuthorityM != null && Owner.DistanceToEndNodeAuthorityM.Length > 0 ? Owner.DistanceToEndNodeAuthorityM[0] : -1f,
                    Owner.NextStopDistanceM,
                    Owner.LastReservedSection != null && Owner.LastReservedSection.Length > 0 ? Owner.LastReservedSection[0] : -1),
                "forcedSignal=" + forcedSignal,
                "runtimeNextSignal=" + runtimeNextSignal,
                "horn=" + hornOn);
            LastRuntimeDiagnosticKey = transitionKey;
            NextRuntimeDiagnosticTime = clock + 1.0;
        }

        /// <summary>
        /// Builds a key for an action from fields that change only when its decision state changes.
        /// Distances are left out, so the key stays the same while the train is just moving.
        /// </summary>
        private string StableActionKey(AIActionItem action)
        {
            if (action == null)
                return "<none>";
            string key = action.NextAction.ToString() + "/" + action.GetType().Name;
            AuxActionWPItem wp = action as AuxActionWPItem;
            if (wp != null)
            {
                AIActionWPRef wpRef = wp.ActionRef as AIActionWPRef;
                key += "/WP:" + (wpRef != null ? wpRef.Delay.ToString(CultureInfo.InvariantCulture) : "-1") + ":" + wp.ActualDepart.ToString(CultureInfo.InvariantCulture) + ":" + wp.currentMvmtState.ToString();
            }
            AuxActSigDelegate sig = action as AuxActSigDelegate;
            if (sig != null)
            {
                AIActSigDelegateRef sigRef = sig.ActionRef as AIActSigDelegateRef;
                key += "/SIG:" + (sigRef != null ? sigRef.Delay.ToString(CultureInfo.InvariantCulture) : "-1") + ":" + sig.ActualDepart.ToString(CultureInfo.InvariantCulture) + ":" + sig.currentMvmtState.ToString() + ":" + sig.locked.ToString();
            }
            return key;
        }

        private string StableSpecActionKey()
        {
            if (Owner.AuxActionsContain == null || Owner.AuxActionsContain.specRequiredActions == null || Owner.AuxActionsContain.specRequiredActions.Count == 0)
                return "<none>";
            List<string> keys = new List<string>();
            int count = 0;
            foreach (Train.DistanceTravelledItem item in Owner.AuxActionsContain.specRequiredActions)
            {
                keys.Add(StableActionKey(item as AIActionItem));
                count++;
                if (count >= 6)
                    break;
            }
            return String.Join("||", keys.ToArray());
        }

        /// <summary>
        /// Full text description of an action. Distance remaining is ActivateDistanceM minus
        /// DistanceTravelledM. Remaining time is ActualDepart minus presentTime: for example, 3600
        /// minus 3595 gives 5 s.
        /// </summary>
        private string DescribeAction(AIActionItem action, int presentTime)
        {
            if (action == null)
                return "<none>";
            string text = String.Format(CultureInfo.InvariantCulture,
                "{0}/{1} reqDist={2:0.0}m activate={3:0.0}m remaining={4:0.0}m reqSpeed={5:0.00}m/s",
                action.NextAction, action.GetType().Name, action.RequiredDistance, action.ActivateDistanceM,
                action.ActivateDistanceM - Owner.DistanceTravelledM, action.RequiredSpeedMpS);
            AuxActionWPItem wpAction = action as AuxActionWPItem;
            if (wpAction != null)
            {
                AIActionWPRef wpRef = wpAction.ActionRef as AIActionWPRef;
                text += String.Format(CultureInfo.InvariantCulture,
                    " [WP delay={0} actualDepart={1} remainingTime={2}s auxState={3} section={4} routeIndex={5}]",
                    wpRef != null ? wpRef.Delay : -1,
                    wpAction.ActualDepart,
                    wpAction.ActualDepart - presentTime,
                    wpAction.currentMvmtState,
                    wpRef != null ? wpRef.TCSectionIndex : -1,
                    wpRef != null ? wpRef.RouteIndex : -1);
            }
            AuxActSigDelegate sigAction = action as AuxActSigDelegate;
            if (sigAction != null)
            {
                AIActSigDelegateRef sigRef = sigAction.ActionRef as AIActSigDelegateRef;
                text += String.Format(CultureInfo.InvariantCulture,
                    " [SIG-DELEGATE delay={0} actualDepart={1} remainingTime={2}s auxState={3} locked={4} signal={5} associatedWP={6}]",
                    sigRef != null ? sigRef.Delay : -1,
                    sigAction.ActualDepart,
                    sigAction.ActualDepart - presentTime,
                    sigAction.currentMvmtState,
                    sigAction.locked,
                    sigAction.SignalReferenced != null ? sigAction.SignalReferenced.thisRef : -1,
                    sigRef != null && sigRef.AssociatedWPAction != null ? sigRef.AssociatedWPAction.Delay : -1);
            }
            AuxActionSignalItem signalAction = action as AuxActionSignalItem;
            if (signalAction != null)
            {
                text += String.Format(CultureInfo.InvariantCulture,
                    " [SIGNAL-AUX actualDepart={0} remainingTime={1}s]", signalAction.ActualDepart,
                    signalAction.ActualDepart - presentTime);
            }
            return text;
        }

        /// <summary>
        /// Describes at most six special required actions and appends "... +N" for any others, so a
        /// long list cannot flood the log.
        /// </summary>
        private string DescribeSpecActions(int presentTime)
        {
            if (Owner.AuxActionsContain == null || Owner.AuxActionsContain.specRequiredActions == null || Owner.AuxActionsContain.specRequiredActions.Count == 0)
                return "<none>";
            List<string> parts = new List<string>();
            int count = 0;
            foreach (Train.DistanceTravelledItem item in Owner.AuxActionsContain.specRequiredActions)
            {
                AIActionItem action = item as AIActionItem;
                parts.Add(DescribeAction(action, presentTime));
                count++;
                if (count >= 6)
                    break;
            }
            if (Owner.AuxActionsContain.specRequiredActions.Count > count)
                parts.Add("... +" + (Owner.AuxActionsContain.specRequiredActions.Count - count).ToString(CultureInfo.InvariantCulture));
            return String.Join(" || ", parts.ToArray());
        }

        /// <summary>
        /// Same six-item limit and "... +N" suffix, applied to the train's general required-action
        /// list.
        /// </summary>
        private string DescribeRequiredActions(int presentTime)
        {
            if (Owner.requiredActions == null || Owner.requiredActions.Count == 0)
                return "<none>";
            List<string> parts = new List<string>();
            int count = 0;
            foreach (Train.DistanceTravelledItem item in Owner.requiredActions)
            {
                AIActionItem action = item as AIActionItem;
                parts.Add(DescribeAction(action, presentTime));
                count++;
                if (count >= 6)
                    break;
            }
            if (Owner.requiredActions.Count > count)
                parts.Add("... +" + (Owner.requiredActions.Count - count).ToString(CultureInfo.InvariantCulture));
            return String.Join(" || ", parts.ToArray());
        }

        private string DescribeSignal(SignalObject signal)
        {
            if (signal == null)
                return "<none>";
            string controlsTrain = signal.enabledTrain != null && signal.enabledTrain.Train != null
                ? signal.enabledTrain.Train.Name + "(" + signal.enabledTrain.Train.Number.ToString(CultureInfo.InvariantCulture) + ")"
                : "<none>";
            string aspect;
            // The aspect lookup is wrapped so that an exception while reading it is logged as
            // "<error>" and the rest of the summary is still written.
            try
            {
                aspect = signal.this_sig_lr(MstsSignalFunction.NORMAL).ToString();
            }
            catch
            {
                aspect = "<error>";
            }
            return String.Format(CultureInfo.InvariantCulture,
                "ref={0} tcSection={1} aspect={2} permission={3} hold={4} enabledTrain={5} signalRouteCount={6}",
                signal.thisRef, signal.TCReference, aspect, signal.hasPermission, signal.holdState,
                controlsTrain, signal.signalRoute != null ? signal.signalRoute.Count : 0);
        }

        private static string FormatDistance(float value)
        {
            // float.MaxValue is the "not found on the remaining route" sentinel from
            // DistanceToPoint, so it is shown as text rather than as a number.
            return value == float.MaxValue ? "<not-on-current-route>" : value.ToString("0.0m", CultureInfo.InvariantCulture);
        }

        private void DiagnosticEvent(string title, params string[] details)
        {
            AIRuntimeDiagnosticBuffer.Write(Owner, "AI-WP-EVENT", title, details);
        }

        /// <summary>
        /// Tries to arm a pair; returns true only when the whole corridor has been reserved and the
        /// signal set for this train. If there is no mapped signal, it uses the train's next
        /// signal. Every check runs before anything is reserved, so a failed attempt leaves the
        /// corridor and signal as they were.
        /// </summary>
        private bool TryArm(ForcedRoutePair pair)
        {
            if (Owner.ValidRoute == null || Owner.ValidRoute[0] == null)
                return ArmBlocked(pair, "ValidRoute is missing");
            if (pair.Signal == null && Owner.NextSignalObject != null && Owner.NextSignalObject[0] != null)
            {
                pair.Signal = Owner.NextSignalObject[0];
                pair.SignalSectionIndex = pair.Signal.TCReference;
            }
            if (pair.Signal == null || pair.SignalSectionIndex < 0)
                return ArmBlocked(pair, "no NORMAL signal mapped between 60004 and 60005");
            int presentRouteIndex = Owner.PresentPosition[0].RouteListIndex;
            // The signal must be found at or ahead of the front, and the target strictly after the
            // signal, both searched in ValidRoute[0].
            int signalRouteIndex = Owner.ValidRoute[0].GetRouteIndex(pair.SignalSectionIndex, presentRouteIndex);
            int targetRouteIndex = signalRouteIndex >= 0
                ? Owner.ValidRoute[0].GetRouteIndex(pair.TargetSectionIndex, signalRouteIndex) : -1;
            if (signalRouteIndex < 0 || targetRouteIndex <= signalRouteIndex)
                return ArmBlocked(pair, String.Format(
                    "route mapping failed (current={0}, signal={1}, target={2})", presentRouteIndex, signalRouteIndex, targetRouteIndex));

            // Temporary route copied from the native route after the signal.
            Train.TCSubpathRoute forcedRoute = new Train.TCSubpathRoute();
            // Example: with the signal at index 20 and the target at 27, the corridor holds the
            // seven elements from 21 to 27, target section included.
            for (int i = signalRouteIndex + 1; i <= targetRouteIndex; i++)
                forcedRoute.Add(new Train.TCRouteElement(Owner.ValidRoute[0][i]));
            if (forcedRoute.Count == 0)
                return ArmBlocked(pair, "forced corridor is empty");
            for (int i = 0; i < forcedRoute.Count; i++)
            {
                TrackCircuitSection section = Owner.signalRef.TrackCircuitList[forcedRoute[i].TCSectionIndex];
                if (section == null)
                    return ArmBlocked(pair, "forced corridor contains a missing track-circuit section");
                // One unavailable section blocks arming, and the failure is logged against that
                // section.
                if (!section.IsAvailable(Owner.routedForward))
                    return ArmBlocked(pair, "track-circuit section is not available", section);
            }

            pair.ForcedRoute = forcedRoute;
            pair.ForcedRouteStartIndex = signalRouteIndex + 1;
            pair.NextReservationCleanupIndex = 0;
            pair.Junctions.Clear();
            for (int i = 0; i < forcedRoute.Count; i++)
            {
                TrackCircuitSection section = Owner.signalRef.TrackCircuitList[forcedRoute[i].TCSectionIndex];
                if (section == null || section.CircuitType != TrackCircuitSection.TrackCircuitType.Junction)
                    continue;
                // A junction section that appears more than once in the corridor is recorded only
                // at its first position.
                bool already = false;
                for (int j = 0; j < pair.Junctions.Count; j++)
                    if (pair.Junctions[j].SectionIndex == section.Index) { already = true; break; }
                if (!already)
                    pair.Junctions.Add(new ForcedJunctionState
                    {
                        SectionIndex = section.Index,
                        RouteIndex = pair.ForcedRouteStartIndex + i,
                        PreviousSelectedRoute = Owner.signalRef.trackDB.TrackNodes[section.OriginalIndex].TrJunctionNode.SelectedRoute
                    });
            }

            // Reserving may set switches along the corridor, so the selections read afterwards
            // become each junction's ForcedSelectedRoute.
            for (int i = 0; i < forcedRoute.Count; i++)
                Owner.signalRef.TrackCircuitList[forcedRoute[i].TCSectionIndex].Reserve(Owner.routedForward, forcedRoute);
            for (int i = 0; i < pair.Junctions.Count; i++)
            {
                ForcedJunctionState junction = pair.Junctions[i];
                TrackCircuitSection section = Owner.signalRef.TrackCircuitList[junction.SectionIndex];
                junction.ForcedSelectedRoute = Owner.signalRef.trackDB.TrackNodes[section.OriginalIndex].TrJunctionNode.SelectedRoute;
            }
            Owner.LastReservedSection[0] = pair.TargetSectionIndex;

            // Explicit permission for this train over the forced route.
            pair.Signal.enabledTrain = Owner.routedForward;
            // The signal is given the corridor as its route, starting at the element after it, and
            // its permission is granted to this train directly.
            pair.Signal.trainRouteDirectionIndex = 0;
            pair.Signal.thisTrainRouteIndex = signalRouteIndex + 1;
            pair.Signal.holdState = SignalObject.HoldState.None;
            pair.Signal.signalRoute = new Train.TCSubpathRoute(forcedRoute);
            pair.Signal.hasPermission = SignalObject.Permission.Granted;
            pair.Signal.SetActivityForcedClear(Owner.Number);
            pair.Signal.StateUpdate();
            // ArmedSignalRouteIndex lets Update remove the signal hold once the front has passed
            // this index. Clearing LastArmDiagnostic makes any later arm failure log at once.
            pair.Armed = true;
            pair.ArmedSignalRouteIndex = signalRouteIndex;
            pair.LastArmDiagnostic = String.Empty;
            // ResetActions runs after the signal state is updated; the ARMED event then records
            // the next action that results.
            Owner.ResetActions(true, false);
            DiagnosticEvent(
                "WP 60004 ARMED",
                String.Format(CultureInfo.InvariantCulture,
                    "clock={0:0.000}s state={1} speed={2:0.00}m/s",
                    Owner.Simulator != null ? Owner.Simulator.ClockTime : 0,
                    Owner.MovementState, Owner.SpeedMpS),
                "signal=" + DescribeSignal(pair.Signal),
                String.Format(CultureInfo.InvariantCulture,
                    "targetSection={0} corridorSections={1} forcedRouteStartIndex={2}",
                    pair.TargetSectionIndex, forcedRoute.Count, pair.ForcedRouteStartIndex),
                "nextActionAfterReset=" + DescribeAction(Owner.nextActionInfo,
                    Convert.ToInt32(Math.Floor(Owner.Simulator != null ? Owner.Simulator.ClockTime : 0))));
            Trace.TraceInformation("[AI-FORCED-ROUTE] Train {0} ({1}) armed WP 60004 -> 60005; clock={2:0.0}s, state={3}, speed={4:0.00}m/s, signal={5}, target section={6}, corridor sections={7}.",
                Owner.Name, Owner.Number,
                Owner.Simulator != null ? Owner.Simulator.ClockTime : 0,
                Owner.MovementState, Owner.SpeedMpS, pair.Signal.thisRef, pair.TargetSectionIndex, forcedRoute.Count);
            return true;
        }
    }
}
