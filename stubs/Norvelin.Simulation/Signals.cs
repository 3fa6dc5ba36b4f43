// Stands in for the signalling of the simulator core (Signals, TrackCircuitSection, TrackCircuitState, SignalObject,
// PlatformDetails): the route's track nodes cut into track-circuit sections at their signals, each signal at the end
// of the section before it, and the platforms over the sections between their two items. A signal clears for the
// train before it while the sections up to the next signal are free, and lets a train pass while an activity
// waypoint has forced it clear for that train or given it the train's pass permission.
using System;
using System.Collections.Generic;
using System.Linq;
using Norvelin.Formats.Msts;
using Norvelin.Simulation.Physics;

namespace Norvelin.Simulation.Signalling
{
    public class Signals
    {
        public TrackDB trackDB;
        public SignalObject[] SignalObjects;
        public List<TrackCircuitSection> TrackCircuitList = new List<TrackCircuitSection>();
        public List<PlatformDetails> PlatformDetailsList = new List<PlatformDetails>();
        // The sections of each track node, in the order of its vector sections.
        internal readonly List<TrackCircuitSection>[] NodeSections;

        internal Signals(Simulator simulator, ActivityFile activity)
        {
            trackDB = simulator.TDB.TrackDB;
            var nodes = trackDB.TrackNodes;
            var items = trackDB.TrItemTable;
            NodeSections = new List<TrackCircuitSection>[nodes.Length];
            var itemNode = new Dictionary<uint, int>();
            var signals = new List<SignalObject>();
            for (var n = 1; n < nodes.Length; n++)
            {
                var refs = nodes[n].TrVectorNode != null && nodes[n].TrVectorNode.TrItemRefs != null ? nodes[n].TrVectorNode.TrItemRefs : new int[0];
                var length = nodes[n].TrVectorNode == null ? 0 : nodes[n].TrVectorNode.TrVectorSections.Sum(v => Traveller.Length(simulator.TSectionDat.TrackSections.Get(v.SectionIndex)));
                NodeSections[n] = new List<TrackCircuitSection>();
                float start = 0;
                foreach (var end in refs.Select(i => items[i]).OfType<SignalItem>().Select(s => s.SData1).Where(d => d > 0 && d < length).Distinct().OrderBy(d => d).Concat(new[] { length }))
                {
                    var section = new TrackCircuitSection { Index = TrackCircuitList.Count, OriginalIndex = n, Start = start, Length = end - start, Signals = this,
                        CircuitType = nodes[n].TrJunctionNode != null ? TrackCircuitSection.TrackCircuitType.Junction : nodes[n].TrEndNode ? TrackCircuitSection.TrackCircuitType.EndOfTrack : TrackCircuitSection.TrackCircuitType.Normal };
                    TrackCircuitList.Add(section);
                    NodeSections[n].Add(section);
                    start = end;
                }
                foreach (var i in refs)
                    itemNode[(uint)i] = n;
                for (var r = 0; r < refs.Length; r++)
                {
                    var item = items[refs[r]] as SignalItem;
                    if (item == null)
                        continue;
                    var section = At(n, item.SData1 + (item.Direction == 0 ? -0.01f : 0.01f));
                    signals.Add(section.EndSignals[item.Direction] = new SignalObject { thisRef = signals.Count, trItem = (int)item.TrItemId, direction = (int)item.Direction, trackNode = n,
                        trRefIndex = r, isSignal = true, TCReference = section.Index, Signals = this });
                }
            }
            SignalObjects = signals.ToArray();
            var waiting = activity.Tr_Activity.Tr_Activity_File.PlatformNumPassengersWaiting;
            foreach (var item in items.OfType<PlatformItem>())
            {
                var other = items[item.LinkedPlatformItemId] as PlatformItem;
                if (other == null || other.TrItemId < item.TrItemId)
                    continue;
                int n = itemNode[item.TrItemId], m = itemNode[other.TrItemId];
                float from = Math.Min(item.SData1, other.SData1), to = Math.Max(item.SData1, other.SData1);
                var platform = new PlatformDetails { Name = item.ItemName, PlatformReference = new[] { (int)item.TrItemId, (int)other.TrItemId }, NumPassengersWaiting = (int)item.PlatformNumPassengersWaiting,
                    TCSectionIndex = (n == m ? NodeSections[n].Where(s => s.Start < to && s.Start + s.Length > from) : new[] { At(n, item.SData1), At(m, other.SData1) }).Select(s => s.Index).ToList() };
                foreach (var data in waiting != null ? waiting.PlatformDataList : new List<PlatformData>())
                    if (platform.PlatformReference.Contains(data.Id))
                        platform.NumPassengersWaiting = data.PassengerCount;
                PlatformDetailsList.Add(platform);
            }
        }

        /// <summary>The section of the node at the distance along it.</summary>
        TrackCircuitSection At(int node, float distance)
        {
            return NodeSections[node].LastOrDefault(s => s.Start <= distance) ?? NodeSections[node][0];
        }

        public void setSwitch(int trackNodeIndex, int switchPos, TrackCircuitSection thisSection)
        {
            trackDB.TrackNodes[trackNodeIndex].TrJunctionNode.SelectedRoute = switchPos;
        }
    }

    public class TrackCircuitSection
    {
        public enum TrackCircuitType { Normal, Junction, EndOfTrack }

        public int Index, OriginalIndex;
        public float Length;
        public TrackCircuitType CircuitType;
        /// <summary>The signal at the section's end for trains running along its node (0) or against it (1).</summary>
        public SignalObject[] EndSignals = new SignalObject[2];
        public TrackCircuitState CircuitState = new TrackCircuitState();
        // Where along its node the section starts.
        internal float Start;
        internal Signals Signals;

        /// <summary>Free for the train: neither reserved for nor occupied by another.</summary>
        public bool IsAvailable(Train.TrainRouted train)
        {
            return (CircuitState.TrainReserved == null || CircuitState.TrainReserved.Train == train.Train) && CircuitState.TrainOccupy.Keys.All(t => t.Train == train.Train);
        }

        /// <summary>Reserves the section for the train; a junction is set to the out pin the route takes.</summary>
        public void Reserve(Train.TrainRouted train, Train.TCSubpathRoute route)
        {
            CircuitState.TrainReserved = train;
            var i = route.GetRouteIndex(Index, 0);
            if (CircuitType != TrackCircuitType.Junction || i < 0)
                return;
            var node = Signals.trackDB.TrackNodes[OriginalIndex];
            foreach (var j in new[] { i - 1, i + 1 })
            {
                var pin = j < 0 || j >= route.Count ? -1 : Array.FindIndex(node.TrPins, p => p.Link == Signals.TrackCircuitList[route[j].TCSectionIndex].OriginalIndex);
                if (pin >= node.Inpins)
                    Signals.setSwitch(OriginalIndex, pin - (int)node.Inpins, this);
            }
        }

        public void UnreserveTrain()
        {
            CircuitState.TrainReserved = null;
        }
    }

    /// <summary>Who holds a section. The stand-in's trains reserve and occupy; they claim, pre-reserve, force and occupy virtually nothing.</summary>
    public class TrackCircuitState
    {
        public Train.TrainRouted TrainReserved;
        /// <summary>The trains on the section and the direction each runs in.</summary>
        public Dictionary<Train.TrainRouted, int> TrainOccupy = new Dictionary<Train.TrainRouted, int>();
        public int SignalReserved = -1;
        public List<Train.TrainRouted> TrainPreReserved = new List<Train.TrainRouted>(), TrainClaimed = new List<Train.TrainRouted>();
        public bool Forced;
        public HashSet<int> ActivityVirtualOccupancyOwners = new HashSet<int>();

        public bool HasActivityVirtualOccupation { get { return ActivityVirtualOccupancyOwners.Count > 0; } }

        public bool HasTrainsOccupying()
        {
            return TrainOccupy.Count > 0;
        }

        public bool ThisTrainOccupying(Train train)
        {
            return TrainOccupy.Keys.Any(t => t.Train == train);
        }
    }

    public class SignalObject
    {
        public enum Permission { Denied, Granted }
        public enum HoldState { None }
        public enum ActivityPlayerPassVisualMode { Clear, DeniedByOtherTrain }

        /// <summary>Its index in the signal objects, its track item, node and place in the node's item references.</summary>
        public int thisRef, trItem, trackNode, trRefIndex, direction;
        public bool isSignal;
        /// <summary>The section the signal stands at the end of.</summary>
        public int TCReference;
        public Train.TrainRouted enabledTrain;
        public Permission hasPermission;
        public HoldState holdState;
        /// <summary>The sections beyond the signal it was cleared over.</summary>
        public Train.TCSubpathRoute signalRoute;
        public int thisTrainRouteIndex, trainRouteDirectionIndex;
        public bool CallOnEnabled;
        public int ActivityPlayerPassTrainNumber = -1;
        internal Signals Signals;
        // The trains an activity waypoint forces this signal clear for.
        readonly HashSet<int> ForcedClear = new HashSet<int>();

        /// <summary>The route has no signal types, so every signal is a normal one.</summary>
        public bool isSignalNormal()
        {
            return true;
        }

        public MstsSignalFunction SpeedPostType()
        {
            return MstsSignalFunction.NORMAL;
        }

        /// <summary>Clear while forced clear or enabled for a train, else at danger.</summary>
        public MstsSignalAspect this_sig_lr(MstsSignalFunction function)
        {
            return ForcedClear.Count > 0 || enabledTrain != null ? MstsSignalAspect.CLEAR_2 : MstsSignalAspect.STOP;
        }

        /// <summary>The stand-in works its aspect out when asked.</summary>
        public void StateUpdate()
        {
        }

        public void SetActivityForcedClear(int trainNumber)
        {
            ForcedClear.Add(trainNumber);
        }

        public void ClearActivityForcedClear(int trainNumber)
        {
            ForcedClear.Remove(trainNumber);
        }

        /// <summary>Enables the signal for the train with permission to pass, unless it is enabled for another.</summary>
        public ActivityPlayerPassVisualMode SetActivityPlayerPassPermission(Train train)
        {
            if (enabledTrain != null && enabledTrain.Train != train)
                return ActivityPlayerPassVisualMode.DeniedByOtherTrain;
            ActivityPlayerPassTrainNumber = train.Number;
            enabledTrain = train.routedForward;
            hasPermission = Permission.Granted;
            return ActivityPlayerPassVisualMode.Clear;
        }

        public void ClearActivityPlayerPassPermission(int trainNumber, Train train)
        {
            if (ActivityPlayerPassTrainNumber != trainNumber)
                return;
            ActivityPlayerPassTrainNumber = -1;
            if (enabledTrain != null && enabledTrain.Train == train)
            {
                enabledTrain = null;
                hasPermission = Permission.Denied;
            }
        }

        /// <summary>
        /// Whether the train before the signal, at route index i, may pass it. Unless forced clear for it or holding
        /// permission, it is enabled for the train while the sections up to the next signal are free for it.
        /// </summary>
        internal bool Clear(Train train, int i)
        {
            if (ForcedClear.Contains(train.Number) || hasPermission == Permission.Granted && enabledTrain != null && enabledTrain.Train == train)
                return true;
            var route = train.ValidRoute[0];
            var beyond = new Train.TCSubpathRoute();
            while (++i < route.Count && (beyond.Count == 0 || Signals.TrackCircuitList[beyond[beyond.Count - 1].TCSectionIndex].EndSignals[beyond[beyond.Count - 1].Direction] == null))
                beyond.Add(route[i]);
            if (enabledTrain == null || enabledTrain.Train == train)
            {
                var free = beyond.All(e => Signals.TrackCircuitList[e.TCSectionIndex].IsAvailable(train.routedForward));
                enabledTrain = free ? train.routedForward : null;
                signalRoute = free ? beyond : null;
            }
            return enabledTrain != null && enabledTrain.Train == train;
        }

        /// <summary>A train has passed: the signal goes back to danger.</summary>
        internal void Passed()
        {
            enabledTrain = null;
            signalRoute = null;
            hasPermission = Permission.Denied;
        }
    }

    public class PlatformDetails
    {
        public string Name;
        /// <summary>The track items of the platform's two ends.</summary>
        public int[] PlatformReference = new int[2];
        public List<int> TCSectionIndex = new List<int>();
        public bool[] PlatformSide = new bool[2];
        public int NumPassengersWaiting;
        public List<object> PassengerList = new List<object>();
    }
}
