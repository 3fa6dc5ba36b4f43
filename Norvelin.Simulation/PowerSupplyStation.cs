using System.Collections.Generic;

namespace Norvelin.Simulation
{
    // This class represents a powersupply substation class
    // This is actually quite a simple class as it is not treated as an object in the MSTS Tdb file
    // It is merely a list of Longitude and Latitude coordinates on the track that mark the position of a substation
    // Also included is the powersupply system e.g. 1500VDC, 3000VDC, 25KVAC (selection of Power Control Unit in Locomotive's .eng file)

    public class PowerSupplyStation
    {
        public int Id { get; set; }
        public double Longitude { get; set; }
        public double Latitude { get; set; }
        public int PowerSystem { get; set; }
        public bool Failure { get; set; }
        /// <summary>
        /// The locomotives drawing current from this station; TotalAmps is the sum of their Amps.
        /// </summary>
        public List<Simulation.RollingStocks.MSTSElectricLocomotive> Consuptors;
        public float TotalAmps { get; set; }
        public bool IsDefault { get; set; }

        /// <summary>
        /// Counts calls to Update since the last recount.
        /// </summary>
        protected int stationUpdateCount;

        public PowerSupplyStation()
        {
            Consuptors = new List<Simulation.RollingStocks.MSTSElectricLocomotive>();
        }

        public void Update()
        {
            stationUpdateCount++;
            // TotalAmps stays 0 for the first nine calls, and between recounts it holds the sum
            // from the last recount, so it can lag current draw by up to nine updates.
            if (stationUpdateCount < 10)
                return;
            // recount only every tenth update
            stationUpdateCount = 0;
            // reset amps
            TotalAmps = 0;
            foreach (var locoConsuptor in Consuptors)
            {
                TotalAmps = TotalAmps + locoConsuptor.Amps;
            }
        }
    }
}
