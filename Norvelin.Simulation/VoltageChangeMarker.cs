using System;
using System.Collections.Generic;
using NORVELIN.Common;

namespace Norvelin.Simulation
{
    /// <summary>
    /// A marker on the track where the wire voltage changes. A conditional marker
    /// reads <see cref="OnVoltage"/> while it is not lit and 0 while it is lit;
    /// <see cref="WireVoltage"/> gives the voltage the wire is set to regardless of that state.
    /// </summary>
    public class VoltageChangeMarker
    {
        /// <summary>
        /// Only read for a marker that is not conditional. Setting Voltage on a conditional marker
        /// stores the value here without changing what Voltage reads.
        /// </summary>
        private int baseVoltage;

        // --- conditional state (valid only when Conditional is true) ---
        /// <summary>True for a conditional voltage change marker.</summary>
        public bool Conditional;
        /// <summary>The wire voltage of a conditional marker while it is not lit.</summary>
        public int OnVoltage;
        /// <summary>True while a conditional marker is lit, which leaves its section dead.</summary>
        public bool CondLit;
        internal bool CondInitialized;
        internal float CondTimeLeftS;
        internal Random CondRandom;
        // The track the marked section spans.
        internal WorldLocation CondStartLoc;
        internal WorldLocation CondEndLoc;
        internal bool CondHasEnd;
        internal VoltageChangeMarker CondLeader;

        /// <summary>Link back to the TDB item this marker was built from.</summary>
        public int Id { get; set; }
        /// <summary>Geographic longitude of the marker.</summary>
        public double Longitude { get; set; }
        /// <summary>Geographic latitude of the marker.</summary>
        public double Latitude { get; set; }
        /// <summary>The wire voltage this marker's section stands at right now: for a conditional marker <see cref="OnVoltage"/> while not lit and 0 while lit.</summary>
        public int Voltage
        {
            // For example, a conditional marker with OnVoltage 25000 reads 25000 while not lit and
            // 0 while lit, while WireVoltage reads 25000 in both states.
            get { return Conditional ? (CondLit ? 0 : OnVoltage) : baseVoltage; }
            set { baseVoltage = value; }
        }

        /// <summary>The voltage the wire is set to, whether or not a conditional marker is lit.</summary>
        public int WireVoltage { get { return Conditional ? OnVoltage : baseVoltage; } }
        /// <summary>
        /// Stays -1 until a track node is assigned.
        /// </summary>
        public int TrackNodeIndex = -1;
        /// <summary>The shapes associated with a conditional marker.</summary>
        public List<ConditionalShapeRef> CondShapes = new List<ConditionalShapeRef>();
    }

    /// <summary>
    /// A named shape resolved to a world position.
    /// </summary>
    public class ConditionalShapeRef
    {
        public string Name;
        public double Latitude;
        public double Longitude;
        public WorldLocation Location;
    }
}
