// Stands in for the passengers of the simulator core: where each waits, rides to and in which car, and the
// passenger room of the cars (ORTSPassengerCapacity in the .wag).
using System.Collections.Generic;

namespace Norvelin.Simulation
{
    public class Passenger
    {
        public enum Genders { Male, Female }

        public string FirstName, Surname, DepartureStationName, ArrivalStationName, WagonName;
        public Genders Gender;
        public int Age, Weight, DoorsToEnterAndExit, DepartureStation, ArrivalStation, StationOrderIndex, WagonIndex = -1;
        public bool Boarded;
        public float TimeToEnterAndExit;
        public double TimeToStartBoarding, TimeToStartExiting;
    }
}

namespace Norvelin.Simulation.RollingStocks
{
    public partial class TrainCar
    {
        public string CarID;
        public List<Passenger> PassengerList = new List<Passenger>();
    }

    public partial class MSTSWagon
    {
        public int PassengerCapacity;
        public bool NoPaxsMode, FreightDoors;
        public float FirstPaxActionDelay, MassKG;
    }
}
