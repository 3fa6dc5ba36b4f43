// Stands in for the passengers of the simulator core: where each waits, rides to and in which car.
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
