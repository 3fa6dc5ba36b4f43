/*
 * Plain data holder for an undercarriage: id, axle list, pivot values, axle distance, mass and two
 * currents, with no logic.
 */
using System.Collections.Generic;
using Norvelin.Parsers.Msts;

namespace Norvelin.Simulation.RollingStocks
{
    public class Undercarriage
    {
        /// <summary>
        /// Stays -1 unless a caller assigns an id.
        /// </summary>
        public int Id = -1;
        public List<ExtendedAxle> Axles = new List<ExtendedAxle>();
        public int PivotY;
        public int PivotZ;
        public float FullAxleDistance;
        public float Mass;
        public float RotorsCurrent;
        public float StatorsCurrent;
    }
}
