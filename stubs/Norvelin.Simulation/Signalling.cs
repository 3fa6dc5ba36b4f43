// Stands in for the signalling of the simulator core: the platforms of the route, each over the track
// circuit sections it covers, the train positions on the track circuits and the routes the trains hold.
using System.Collections.Generic;
using Norvelin.Formats.Msts;

namespace Norvelin.Simulation.Signalling
{
    public class Signals
    {
        public List<PlatformDetails> PlatformDetailsList = new List<PlatformDetails>();
    }

    public class SignalObject
    {
        public MstsSignalAspect Aspect;
    }

    public class PlatformDetails
    {
        public string Name;
        public int PlatformReference;
        public List<int> TCSectionIndex = new List<int>();
        public int[] PlatformSide = new int[0];
        public int NumPassengersWaiting;
        public List<Passenger> PassengerList = new List<Passenger>();
        public int TileX, TileZ;
        public float X, Y, Z;
    }

    public class Passenger
    {
    }

    public class TCPosition
    {
        public int TCSectionIndex = -1;
        public int TCDirection;
        public float TCOffset;
        public int RouteListIndex = -1;
    }

    /// <summary>The track circuit sections a train may run over, in order.</summary>
    public class TCSubpathRoute : List<TCRouteElement>
    {
        public int GetRouteIndex(int sectionIndex, int startIndex)
        {
            for (var i = startIndex; i < Count; i++)
                if (this[i].TCSectionIndex == sectionIndex)
                    return i;
            return -1;
        }
    }

    public class TCRouteElement
    {
        public int TCSectionIndex;
    }
}
