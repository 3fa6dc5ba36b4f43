// Stands in for the AI side of the simulator core's trains (AIs.AITrain and its actions): a train's waypoint
// controllers, and the action types the controllers describe. The stand-in's trains plan no actions and run forwards.
using System.Collections.Generic;
using Norvelin.Simulation.Physics;
using Norvelin.Simulation.Signalling;
using Norvelin.Simulation.TALTAVAN;

namespace Norvelin.Simulation.AIs
{
    public partial class AITrain
    {
        public AuxActionsContainer AuxActionsContain = new AuxActionsContainer();
        public AIActionItem nextActionInfo;
        public bool AITrainDirectionForward = true;
        public float AITrainThrottlePercent, AITrainBrakePercent, NextStopDistanceM;
        internal AIForcedRouteWaypointController ForcedRouteWaypoints;
        internal PlayerSignalPermissionWaypointController PlayerSignalWaypoints;

        /// <summary>There are no actions to plan again.</summary>
        public void ResetActions(bool setEndOfPath, bool fromAutopilotSwitch)
        {
        }
    }

    public class AuxActionsContainer
    {
        public List<Train.DistanceTravelledItem> specRequiredActions = new List<Train.DistanceTravelledItem>();
    }

    public class AIActionItem : Train.DistanceTravelledItem
    {
        public enum AI_ACTION_TYPE { NONE }

        public AI_ACTION_TYPE NextAction;
        public float RequiredDistance, ActivateDistanceM, RequiredSpeedMpS;
    }

    public class AuxActionWPItem : AIActionItem
    {
        public AIAuxActionsRef ActionRef;
        public int ActualDepart;
        public AITrain.AI_MOVEMENT_STATE currentMvmtState;
    }

    public class AuxActSigDelegate : AuxActionWPItem
    {
        public bool locked;
        public SignalObject SignalReferenced;
    }

    public class AuxActionSignalItem : AuxActionWPItem
    {
    }

    public class AIAuxActionsRef
    {
        public int Delay;
    }

    public class AIActionWPRef : AIAuxActionsRef
    {
        public int TCSectionIndex, RouteIndex;
    }

    public class AIActSigDelegateRef : AIAuxActionsRef
    {
        public AIActionWPRef AssociatedWPAction;
    }
}
