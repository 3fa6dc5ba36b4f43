using Norvelin.Simulation;
using Norvelin.Simulation.Physics;
using Norvelin.Simulation.RollingStocks;
using Norvelin.Simulation.Timetables;

namespace Norvelin.Viewer3D.WebServices
{
/// <summary>
/// Power-off zone data for the player train. Distance fields use -1 when the value is unknown or
/// not ahead.
/// </summary>
public class TrainPowerOffZoneInfo
    {
        public bool Available;                 // Explicit power-off metadata is known
        public string State;                   // "":none, "next", "start", "end"
        public float DistanceM;                // Metres to upcoming boundary, or to current boundary while active
        public float StartDistanceM;           // Metres to zone start (when known and ahead), else -1
        public float EndDistanceM;             // Metres to zone end (when known and ahead), else -1
        public float SectionLengthM;           // Zone length between start and end, or -1
        public int VoltageBeforeV;             // Declared/resolved voltage before this boundary
        public int VoltageAfterV;              // Declared/resolved voltage after this boundary
        public int CurrentVoltageV;            // Simulator's current overhead contact-line voltage
        public bool InNeutralSection;          // Voltage reached zero inside a power-off zone
        public float RaiseClearanceRemainingM; // Metres still required before the pantograph may be raised
        public bool AnyPantographUp;           // At least one pantograph raised
        public bool DpsConnected;              // DPS connected on a powered train
    }

    /// <summary>
    /// Pantograph data for one car of the train.
    /// </summary>
    public class TrainPantographInfo
    {
        public int CarIndex;                  // Index within Train.Cars
        public string CarId;
        public bool HasPhysicalPantograph;
        public bool IsElectricLocomotive;
        public string[] States;
    }

    // A voltage change at a distance from the train's front.
    public class TrainVoltageMarkerInfo
    {
        public float DistanceM;
        public int Voltage;
    }

    // One limiting item along the player train's projected path.
    public class TrainForwardItem
    {
        /// <summary>
        /// Fields that do not apply to the item's Type are left unset.
        /// </summary>
        public string Type;     // "speed" (limit / speedpost), "signal" (signal head / marker board), "station" (platform stop)
        public float DistanceM; // Metres ahead of the train front, along its path
        public float SpeedKmh;             // speed only: the limit
        public string SignalState;         // signal only: e.g. "CLEAR_2", "STOP"
        public string AuthorityType;       // signal only: empty when unspecified
        public int StationPlatformLengthM; // station only: the platform's full length, metres
        public string SpeedObjectType;     // speed only: "speedpost" or "speed_limit"
        public string Milepost;            // if known
    }
}

namespace Norvelin.Viewer3D.AN
{
    /// <summary>
    /// Handles the autopilot toggle only in timetable mode with a TTTrain player train. Otherwise
    /// it returns NotHandled so the caller can fall back.
    /// </summary>
    internal static class ANTimetableAutopilotController
    {
        /// <summary>
        /// Reapplies a saved autopilot state, returning the player train to AI type.
        /// </summary>
        internal static void RestoreSavedState(Viewer viewer)
        {
            if (viewer == null || viewer.Simulator == null || !viewer.Simulator.TimetableMode || !viewer.Simulator.PlayerTrainInAutopilotMode)
                return;

            if (viewer.PlayerLocomotive != null && viewer.PlayerLocomotive.Train is TTTrain playerTrain)
            {
                playerTrain.Autopilot = true;
                playerTrain.TrainType = Train.TRAINTYPE.AI;
            }
        }

        internal static ToggleResult TryHandleToggle(Viewer viewer)
        {
            if (viewer == null || viewer.Simulator == null || !viewer.Simulator.TimetableMode)
                return ToggleResult.NotHandled;

            TrainCar playerLocomotive = viewer.PlayerLocomotive;
            if (playerLocomotive == null || !(playerLocomotive.Train is TTTrain playerTrain))
                return ToggleResult.NotHandled;

            if (playerTrain.Autopilot)
            {
                // A refused switch still counts as handled, but no message is shown.
                if (!playerTrain.SwitchToPlayerControl())
                    return ToggleResult.HandledNoChange;

                viewer.Simulator.Confirmer.Message(ConfirmLevel.Information, Viewer.Catalog.GetString("Switched to player control"));
                return ToggleResult.SwitchedToPlayer;
            }

            // A train under manual control cannot enter autopilot; the user is warned and nothing
            // changes.
            if (playerTrain.ControlMode == Train.TRAIN_CONTROL.MANUAL)
            {
                viewer.Simulator.Confirmer.Message(ConfirmLevel.Warning, Viewer.Catalog.GetString("You can't switch from manual to autopilot mode"));
                return ToggleResult.HandledNoChange;
            }

            if (!playerTrain.SwitchToAutopilotControl())
                return ToggleResult.HandledNoChange;

            viewer.Simulator.Confirmer.Message(ConfirmLevel.Information, Viewer.Catalog.GetString("Switched to autopilot"));
            return ToggleResult.SwitchedToAutopilot;
        }

        /// <summary>
        /// Only SwitchedToPlayer and SwitchedToAutopilot mean the mode actually changed.
        /// </summary>
        internal enum ToggleResult
        {
            NotHandled,
            HandledNoChange,
            SwitchedToPlayer,
            SwitchedToAutopilot,
        }
    }
}
