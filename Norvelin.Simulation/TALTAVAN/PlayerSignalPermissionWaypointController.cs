/*
 * Turns timed route markers into temporary pass permissions on signals for the player train.
 * Waiting points whose code falls in a reserved range carry an hour and minute. At initialization
 * each one is tied to the first signal found ahead of its position on the subpath. Update, called
 * repeatedly, grants the permission once the simulator clock reaches that time and re-applies it
 * while it is lost or still needed. NotifySignalPassed then completes the marker and clears the
 * permission. The marker list is the shared state, and it is rebuilt lazily on the first Update if
 * InitializeFromRoute has not run.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using NORVELIN.Common;
using Norvelin.Formats.Msts;
using Norvelin.Simulation.AIs;
using Norvelin.Simulation.Physics;
using static Norvelin.Simulation.Physics.Train;
using Norvelin.Simulation.Signalling;

namespace Norvelin.Simulation.TALTAVAN
{
    /// <summary>
    /// Holds one list of markers per owning train. Every permission it grants on a signal is keyed
    /// to that train and is cleared again when the marker completes or the list is rebuilt.
    /// </summary>
    public sealed class PlayerSignalPermissionWaypointController
    {
        /// <summary>
        /// The code range spans exactly one day of minutes: 32400 is 00:00, and 32400 + 23*60 + 59
        /// = 33839 is 23:59.
        /// </summary>
        public const int MinimumCode = 32400;
        public const int MaximumCode = 33839;
        private const int SecondsPerDay = 24 * 60 * 60;

        private readonly System.Collections.Generic.List<Marker> Markers = new System.Collections.Generic.List<Marker>();
        private bool Initialized;
        private readonly AITrain Owner;

        public PlayerSignalPermissionWaypointController(AITrain train)
        {
            Owner = train;
        }

        public static bool IsPlayerSignalPermissionCode(int code)
        {
            return code >= MinimumCode && code <= MaximumCode;
        }

        /// <summary>
        /// Out-of-range inputs are clamped rather than rejected, so hour 25 minute 70 encodes as
        /// 23:59. For example, 07:30 gives 32400 + 450 = 32850.
        /// </summary>
        public static int EncodeTime(int hour, int minute)
        {
            if (hour < 0) hour = 0;
            if (hour > 23) hour = 23;
            if (minute < 0) minute = 0;
            if (minute > 59) minute = 59;
            return MinimumCode + hour * 60 + minute;
        }

        /// <summary>
        /// This is the inverse of EncodeTime. For example, 32850 gives 450 minutes into the day,
        /// which is hour 7 and minute 30. Both outputs stay 0 when it returns false.
        /// </summary>
        public static bool TryDecodeTime(int code, out int hour, out int minute)
        {
            hour = 0;
            minute = 0;

            if (!IsPlayerSignalPermissionCode(code))
                return false;

            int value = code - MinimumCode;
            if (value < 0 || value >= 24 * 60)
                return false;

            hour = value / 60;
            minute = value % 60;
            return true;
        }

        /// <summary>
        /// The method can be called again to rebuild the list. Overrides from the old list are
        /// cleared before the list is emptied, because otherwise those signals would keep a
        /// permission that no marker could ever release. Initialized is set before the null checks,
        /// so a train with no usable route is not retried on every Update.
        /// </summary>
        public void InitializeFromRoute()
        {
            ClearAllSignalOverrides();
            Markers.Clear();
            Initialized = true;

            // When any of these route or signalling references is missing, the marker list stays
            // empty and Update does nothing.
            if (Owner == null || Owner.TCRoute == null || Owner.TCRoute.WaitingPoints == null || Owner.TCRoute.TCRouteSubpaths == null || Owner.signalRef == null)
                return;

            double currentClock = Owner.Simulator != null ? Owner.Simulator.ClockTime : 0.0;

            for (int i = 0; i < Owner.TCRoute.WaitingPoints.Count; i++)
            {
                // A waiting point is read as an int array. Index 0 is the subpath, index 1 is the
                // value passed to GetRouteIndex to locate the marker, and index 2 is the time
                // code. Entries shorter than six elements are skipped.
                int[] wp = Owner.TCRoute.WaitingPoints[i];
                if (wp == null || wp.Length < 6 || !IsPlayerSignalPermissionCode(wp[2]))
                    continue;

                int hour;
                int minute;
                if (!TryDecodeTime(wp[2], out hour, out minute))
                    continue;

                // An index outside the subpath list would throw on the indexer below, so such
                // markers are dropped instead.
                int subpathIndex = wp[0];
                if (subpathIndex < 0 || subpathIndex >= Owner.TCRoute.TCRouteSubpaths.Count)
                    continue;

                TCSubpathRoute subpath = Owner.TCRoute.TCRouteSubpaths[subpathIndex];
                if (subpath == null)
                    continue;

                int markerRouteIndex = subpath.GetRouteIndex(wp[1], 0);
                if (markerRouteIndex < 0)
                {
                    Trace.TraceWarning("[PLAYER-SIGNAL-WP] Train {0} ({1}): marker {2} is not on its .pat route.", Owner.Name, Owner.Number, wp[2]);
                    continue;
                }

                SignalObject signal = null;
                int signalRouteIndex = -1;

                // The code scans forward from the marker's own element and stops at the first
                // track circuit that has an end signal in the travel direction of that element.
                // That signal becomes the one the marker controls. Signals behind the marker are
                // never considered.
                for (int routeIndex = markerRouteIndex; routeIndex < subpath.Count; routeIndex++)
                {
                    TCRouteElement element = subpath[routeIndex];
                    TrackCircuitSection tc = Owner.signalRef.TrackCircuitList[element.TCSectionIndex];
                    if (tc == null)
                        continue;

                    SignalObject candidate = tc.EndSignals[element.Direction];
                    if (candidate != null)
                    {
                        signal = candidate;
                        signalRouteIndex = routeIndex;
                        break;
                    }
                }

                if (signal == null)
                {
                    Trace.TraceWarning("[PLAYER-SIGNAL-WP] Train {0} ({1}): no signal found after marker {2}.", Owner.Name, Owner.Number, wp[2]);
                    continue;
                }

                // This is the time of day in seconds. For example, 07:30 gives (7*60 + 30)*60 =
                // 27000.
                int activationSecondOfDay = (hour * 60 + minute) * 60;
                // ActivationClockS converts the time of day into an absolute simulator clock
                // value. Update compares the running clock against it directly.
                Marker marker = new Marker
                {
                    Code = wp[2],
                    SubrouteIndex = subpathIndex,
                    SignalRouteIndex = signalRouteIndex,
                    Signal = signal,
                    ActivationSecondOfDay = activationSecondOfDay,
                    ActivationClockS = ResolveActivationClock(currentClock, activationSecondOfDay),
                };

                Markers.Add(marker);
                DiagnosticMarker(marker, "Marker initialized", true,
                    string.Format("markerRouteIndex={0}; activationClock={1:0.000}", markerRouteIndex, marker.ActivationClockS));
            }
        }

        /// <summary>
        /// Only the actual player train acts here. For any other owner, markers are still built but
        /// no permission is set.
        /// </summary>
        public void Update()
        {
            if (!Initialized)
                InitializeFromRoute();

            if (Markers.Count == 0 || Owner == null || Owner.Simulator == null || !Owner.IsActualPlayerTrain)
                return;

            double clockS = Owner.Simulator.ClockTime;

            for (int i = 0; i < Markers.Count; i++)
            {
                Marker marker = Markers[i];
                if (marker.Completed || marker.Signal == null)
                    continue;

                // The first tick at or after the activation clock sets Activated before calling
                // the signal. This makes the grant attempt happen once. Later ticks go through the
                // re-apply branch instead.
                if (!marker.Activated && clockS >= marker.ActivationClockS)
                {
                    marker.Activated = true;
                    DiagnosticMarker(marker, "Activation attempt BEFORE", true, null);
                    SignalObject.ActivityPlayerPassVisualMode visualMode = marker.Signal.SetActivityPlayerPassPermission(Owner);
                    DiagnosticMarker(marker, "Activation attempt AFTER", true, "visual=" + visualMode.ToString());

                    // A denial still leaves Activated true. The retry comes from the re-apply
                    // branch on later ticks, since the signal's pass train number will not match
                    // this train.
                    if (visualMode == SignalObject.ActivityPlayerPassVisualMode.DeniedByOtherTrain)
                    {
                        Trace.TraceWarning("[PLAYER-SIGNAL-WP] Train {0} ({1}): marker {2} reached activation time, but signal {3} is currently enabled for another train. Retrying.", Owner.Name, Owner.Number, marker.Code, marker.Signal.thisRef);
                    }
                    else
                    {
                        Trace.TraceInformation("[PLAYER-SIGNAL-WP] Train {0} ({1}): marker {2} activated signal {3} at {4:00}:{5:00}; visual={6}, permission=Granted.", Owner.Name, Owner.Number, marker.Code, marker.Signal.thisRef, marker.ActivationSecondOfDay / 3600, (marker.ActivationSecondOfDay / 60) % 60, visualMode);
                    }
                }
                else if (marker.Activated)
                {
                    // The permission is set again when the signal no longer records this train as
                    // its pass train. It is also set again when the signal has no enabled train
                    // while being this train's next signal, which covers a permission that was
                    // denied, overwritten or dropped.
                    bool releasedByActivity = marker.Signal.ActivityPlayerPassTrainNumber != Owner.Number;
                    bool nextAtThisSignal = marker.Signal.enabledTrain == null && Owner.NextSignalObject != null && Owner.NextSignalObject.Length > 0 && ReferenceEquals(Owner.NextSignalObject[0], marker.Signal);

                    if (releasedByActivity || nextAtThisSignal)
                    {
                        SignalObject.ActivityPlayerPassVisualMode visualMode = marker.Signal.SetActivityPlayerPassPermission(Owner);
                        DiagnosticMarker(marker, "Permission re-apply", false, "visual=" + visualMode.ToString());
                    }
                }

                // Runtime state is logged unforced, so the throttle in DiagnosticMarker limits it
                // to state changes or one entry every two seconds.
                if (marker.Activated)
                    DiagnosticMarker(marker, "Runtime state", false, null);
            }
        }

        /// <summary>
        /// Every uncompleted marker bound to the passed signal is completed, not just the first
        /// match.
        /// </summary>
        public void NotifySignalPassed(SignalObject signal)
        {
            if (signal == null || Owner == null)
                return;

            for (int i = 0; i < Markers.Count; i++)
            {
                Marker marker = Markers[i];
                if (marker.Completed || !ReferenceEquals(marker.Signal, signal))
                    continue;

                DiagnosticMarker(marker, marker.Activated ? "Controlled signal physically passed" : "Controlled signal passed before activation", true, null);

                // An activated marker clears its permission through Complete. A marker passed
                // before its time only gets Completed set, so its permission is never granted
                // afterwards. In both cases the information line below reports the permission as
                // cleared.
                if (marker.Activated)
                    Complete(marker);
                else
                    marker.Completed = true;

                Trace.TraceInformation(
                    "[PLAYER-SIGNAL-WP] Train {0} ({1}): controlled signal {2} passed; marker {3} completed and temporary permission cleared.",
                    Owner.Name,
                    Owner.Number,
                    signal.thisRef,
                    marker.Code);
            }
        }

        /// <summary>
        /// The markers stay in the list and their state is not reset. When the owner is null, -1 is
        /// passed as the train number.
        /// </summary>
        public void ClearAllSignalOverrides()
        {
            for (int i = 0; i < Markers.Count; i++)
            {
                Marker marker = Markers[i];
                if (marker.Signal != null)
                    marker.Signal.ClearActivityPlayerPassPermission(Owner != null ? Owner.Number : -1, Owner);
            }
        }

        /// <summary>
        /// The early return on Completed keeps the clear from being sent twice for the same marker.
        /// </summary>
        private void Complete(Marker marker)
        {
            if (marker == null || marker.Completed)
                return;

            marker.Completed = true;
            if (marker.Signal != null && Owner != null)
                marker.Signal.ClearActivityPlayerPassPermission(Owner.Number, Owner);
        }

        private sealed class Marker
        {
            /// <summary>
            /// This is the raw waypoint code. It is kept only for log output.
            /// </summary>
            internal int Code;
            internal int SubrouteIndex;
            internal int SignalRouteIndex;
            internal SignalObject Signal;
            internal int ActivationSecondOfDay;
            internal double ActivationClockS;
            /// <summary>
            /// Activated and Completed only ever move from false to true for a given marker. A
            /// completed marker is skipped by Update and by NotifySignalPassed.
            /// </summary>
            internal bool Activated;
            internal bool Completed;

            /// <summary>
            /// NextDiagnosticClockS and LastDiagnosticKey throttle unforced diagnostics for this
            /// marker.
            /// </summary>
            internal double NextDiagnosticClockS;
            internal string LastDiagnosticKey = string.Empty;
        }

        /// <summary>
        /// Both the general logging setting and the diagnostic logging setting must be on.
        /// </summary>
        private bool DiagnosticsEnabled()
        {
            return Owner != null && Owner.Simulator != null && Owner.Simulator.Settings != null &&
                   Owner.Simulator.Settings.Logging && Owner.Simulator.Settings.ANDiagnosticLogging;
        }

        /// <summary>
        /// The code renders the signal's cleared route as one string of per-section states. This is
        /// logged and also folded into the diagnostic change key.
        /// </summary>
        private string SignalRouteState(SignalObject signal)
        {
            if (signal == null || Owner == null || Owner.signalRef == null || signal.signalRoute == null)
                return "<none>";

            System.Collections.Generic.List<string> parts = new System.Collections.Generic.List<string>();
            int count = signal.signalRoute.Count;
            // At most 16 sections are rendered. For example, a 20-section route yields 16 entries
            // followed by "...+4".
            int max = System.Math.Min(count, 16);

            for (int i = 0; i < max; i++)
            {
                TCRouteElement element = signal.signalRoute[i];
                TrackCircuitSection tc = Owner.signalRef.TrackCircuitList[element.TCSectionIndex];
                if (tc == null)
                {
                    parts.Add(element.TCSectionIndex.ToString() + ":<null>");
                    continue;
                }

                string reserved = tc.CircuitState.TrainReserved != null && tc.CircuitState.TrainReserved.Train != null
                    ? tc.CircuitState.TrainReserved.Train.Number.ToString()
                    : "-";

                System.Collections.Generic.List<string> occupyingTrains = new System.Collections.Generic.List<string>();
                // The count is checked after each add, so at most six occupying train numbers are
                // listed per section.
                foreach (KeyValuePair<TrainRouted, int> entry in tc.CircuitState.TrainOccupy)
                {
                    if (entry.Key != null && entry.Key.Train != null)
                        occupyingTrains.Add(entry.Key.Train.Number.ToString());
                    if (occupyingTrains.Count >= 6)
                        break;
                }

                string occupied = occupyingTrains.Count > 0 ? string.Join(",", occupyingTrains.ToArray()) : "-";

                parts.Add(string.Format(
                    "{0}:occ={1},self={2},res={3},forced={4},occTrains={5},sigRes={6},virtual={7}",
                    tc.Index,
                    tc.CircuitState.HasTrainsOccupying(),
                    tc.CircuitState.ThisTrainOccupying(Owner),
                    reserved,
                    tc.CircuitState.Forced,
                    occupied,
                    tc.CircuitState.SignalReserved,
                    tc.CircuitState.HasActivityVirtualOccupation));
            }

            if (count > max)
                parts.Add("...+" + (count - max).ToString());

            return string.Join(" | ", parts.ToArray());
        }

        /// <summary>
        /// The key captures the train position and the signal state. An unforced call is suppressed
        /// only when the key is unchanged and fewer than two clock seconds have passed. A changed
        /// key or an elapsed interval lets it through. A forced call always writes and restarts the
        /// two-second window.
        /// </summary>
        private void DiagnosticMarker(Marker marker, string title, bool force, string extra)
        {
            if (!DiagnosticsEnabled() || marker == null || marker.Signal == null)
                return;

            // Owner is not null-checked here because DiagnosticsEnabled already returned false for
            // a null owner or simulator.
            double clockS = Owner.Simulator.ClockTime;
            SignalObject signal = marker.Signal;

            int activeSubpath = Owner.TCRoute != null ? Owner.TCRoute.activeSubpath : -1;
            int currentRouteIndex = Owner.PresentPosition != null && Owner.PresentPosition.Length > 0
                ? Owner.PresentPosition[0].RouteListIndex
                : -1;

            int enabledTrainNumber = signal.enabledTrain != null && signal.enabledTrain.Train != null
                ? signal.enabledTrain.Train.Number
                : -1;

            string enabledTrainName = signal.enabledTrain != null && signal.enabledTrain.Train != null
                ? signal.enabledTrain.Train.Name
                : "<none>";

            // The aspect is read for the NORMAL signal function only.
            MstsSignalAspect aspect = signal.this_sig_lr(MstsSignalFunction.NORMAL);
            bool nextAtThisSignal = Owner.NextSignalObject != null && Owner.NextSignalObject.Length > 0 && ReferenceEquals(Owner.NextSignalObject[0], signal);
            string routeState = SignalRouteState(signal);

            string key = string.Format(
                "{0}|{1}|{2}|{3}|{4}|{5}|{6}|{7}|{8}|{9}|{10}",
                activeSubpath,
                currentRouteIndex,
                enabledTrainNumber,
                aspect,
                signal.hasPermission,
                signal.holdState,
                signal.ActivityPlayerPassTrainNumber,
                signal.CallOnEnabled,
                nextAtThisSignal,
                signal.signalRoute != null ? signal.signalRoute.Count : -1,
                routeState);

            if (!force && key == marker.LastDiagnosticKey && clockS < marker.NextDiagnosticClockS)
                return;

            marker.LastDiagnosticKey = key;
            marker.NextDiagnosticClockS = clockS + 2.0;

            AIRuntimeDiagnosticBuffer.Write(
                Owner,
                "PLAYER-SIGNAL-WP-DIAG",
                title,
                string.Format("train={0} ({1}); clock={2:0.000}; speed={3:0.000}m/s; control={4}", Owner.Name, Owner.Number, clockS, Owner.SpeedMpS, Owner.ControlMode),
                string.Format("markerCode={0}; markerSubpath={1}; signalRouteIndex={2}; activeSubpath={3}; currentRouteIndex={4}", marker.Code, marker.SubrouteIndex, marker.SignalRouteIndex, activeSubpath, currentRouteIndex),
                string.Format("signal={0}; aspect={1}; permission={2}; hold={3}; enabledTrain={4} ({5}); activityTrain={6}; nextSignal={7}", signal.thisRef, aspect, signal.hasPermission, signal.holdState, enabledTrainName, enabledTrainNumber, signal.ActivityPlayerPassTrainNumber, nextAtThisSignal),
                string.Format("callOnEnabled={0}; allowedCallOnThis={1}; signalRouteCount={2}; extra={3}", signal.CallOnEnabled, ReferenceEquals(Owner.AllowedCallOnSignal, signal), signal.signalRoute != null ? signal.signalRoute.Count : -1, extra ?? "-"),
                "signalRoute=" + routeState);
        }

        /// <summary>
        /// The method turns a target time of day into an absolute clock value that is not earlier
        /// than the current clock.
        /// </summary>
        private static double ResolveActivationClock(double currentClockS, int targetSecondOfDay)
        {
            // This reduces the clock to a second of the day, using floor before modulo. For
            // example, 100000.5 gives 100000 % 86400 = 13600. The correction below keeps a
            // negative clock inside 0 to 86399.
            int currentSecondOfDay = (int)Math.Floor(currentClockS) % SecondsPerDay;
            if (currentSecondOfDay < 0)
                currentSecondOfDay += SecondsPerDay;

            int latestAlreadyDue = NORVELIN.Common.CompareTimes.LatestTime(targetSecondOfDay, currentSecondOfDay);
            int deltaS;

            // If the comparer picks the target and the target is not earlier in the day, the wait
            // is the plain difference: 10:00 to 10:30 is 1800 s. If it picks the current time, the
            // marker is treated as already due and fires on the next Update. Otherwise the target
            // is taken as the next day, so 23:00 to 01:00 is 7200 - 82800 + 86400 = 10800 s.
            if (latestAlreadyDue == targetSecondOfDay && targetSecondOfDay >= currentSecondOfDay)
                deltaS = targetSecondOfDay - currentSecondOfDay;
            else if (latestAlreadyDue == currentSecondOfDay)
                deltaS = 0;
            else
                deltaS = targetSecondOfDay - currentSecondOfDay + SecondsPerDay;

            // The delta is added to the unreduced clock, so the result keeps the current day
            // offset and fractional second.
            return currentClockS + deltaS;
        }
    }
}
