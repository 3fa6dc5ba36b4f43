// Stands in for the signalling of the simulator core: the platforms of the route, each over the track
// circuit sections it covers, and its signal objects.
using System.Collections.Generic;
using Norvelin.Formats.Msts;

namespace Norvelin.Simulation.Signalling
{
    public class Signals
    {
        public SignalObject[] SignalObjects = new SignalObject[0];
        public List<PlatformDetails> PlatformDetailsList = new List<PlatformDetails>();
    }

    public class SignalObject
    {
        public int thisRef, direction, trackNode, trRefIndex, trItem;
        public bool isSignal;
        public MstsSignalAspect Aspect;
        public MstsSignalFunction Function;

        public MstsSignalFunction SpeedPostType()
        {
            return Function;
        }
    }

    public class PlatformDetails
    {
        public string Name;
        public int[] PlatformReference = new int[2];
        public List<int> TCSectionIndex = new List<int>();
        public bool[] PlatformSide = new bool[2];
        public int NumPassengersWaiting;
        public List<object> PassengerList = new List<object>();
        public int TileX, TileZ;
        public float X, Y, Z;
    }
}
