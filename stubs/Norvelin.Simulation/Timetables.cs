// Stands in for the timetable trains of the simulator core: a timetable player train hands its
// driving to the autopilot and takes it back.
using Norvelin.Simulation.AIs;

namespace Norvelin.Simulation.Timetables
{
    public class TTTrain : AITrain
    {
        public bool Autopilot;

        public new bool SwitchToAutopilotControl()
        {
            Autopilot = true;
            TrainType = TRAINTYPE.AI;
            return true;
        }

        public bool SwitchToPlayerControl()
        {
            Autopilot = false;
            TrainType = TRAINTYPE.PLAYER;
            return true;
        }
    }
}
