/*
 * Editable activity data made of plain values: a track position given as tile indices plus local
 * X/Z, and two zone descriptions whose Start and End are such positions. Clone copies positions
 * into new objects, so editing a copy leaves the source untouched.
 */
using System;
using System.Globalization;
using NORVELIN.Common;

namespace NORVELIN.TrackViewer.ActivityEditing
{
    /// <summary>
    /// Small serializable MSTS Location holder.
    /// It intentionally keeps only tile coordinates and local X/Z; the altitude
    /// is set to zero when converting to a WorldLocation.
    /// </summary>
    internal sealed class ActivityTrackPosition
    {
        public int TileX { get; set; }
        public int TileZ { get; set; }
        public float X { get; set; }
        public float Z { get; set; }

        public ActivityTrackPosition()
        {
        }

        public ActivityTrackPosition(int tileX, int tileZ, float x, float z)
        {
            TileX = tileX;
            TileZ = tileZ;
            X = x;
            Z = z;
        }

        public ActivityTrackPosition Clone()
        {
            return new ActivityTrackPosition(TileX, TileZ, X, Z);
        }

        public WorldLocation ToWorldLocation()
        {
            return new WorldLocation(TileX, TileZ, X, 0f, Z);
        }

        /// <summary>
        /// Uses invariant culture, so the decimal point does not depend on the user's locale. For
        /// example, tile -5,14 with X 123.456 and Z -7.04 gives "-5,14  123.5,-7.0".
        /// </summary>
        public string DisplayText
        {
            get
            {
                return String.Format(CultureInfo.InvariantCulture,
                                     "{0},{1}  {2:0.0},{3:0.0}",
                                     TileX,
                                     TileZ,
                                     X,
                                     Z);
            }
        }
    }

    internal sealed class ActivityRestrictedSpeedZoneInfo
    {
        public ActivityTrackPosition Start { get; set; }
        public ActivityTrackPosition End { get; set; }
        public int SpeedKph { get; set; }
        public int WarningDistanceM { get; set; }
        public string Location { get; set; }

        /// <summary>
        /// A new zone starts at two zero positions with 40 km/h, a 700 m warning and Location "CZ".
        /// </summary>
        public ActivityRestrictedSpeedZoneInfo()
        {
            Start = new ActivityTrackPosition();
            End = new ActivityTrackPosition();
            SpeedKph = 40;
            WarningDistanceM = 700;
            Location = "CZ";
        }

        /// <summary>
        /// A null Start or End becomes a fresh zero position in the copy instead of staying null.
        /// </summary>
        public ActivityRestrictedSpeedZoneInfo Clone()
        {
            return new ActivityRestrictedSpeedZoneInfo
            {
                Start = Start == null ? new ActivityTrackPosition() : Start.Clone(),
                End = End == null ? new ActivityTrackPosition() : End.Clone(),
                SpeedKph = SpeedKph,
                WarningDistanceM = WarningDistanceM,
                Location = Location
            };
        }
    }

    /// <summary>
    /// Unlike the speed zone, the constructor leaves Start and End null until they are assigned,
    /// and this type has no Clone.
    /// </summary>
    internal sealed class ActivityNoPowerZoneInfo
    {
        public ActivityTrackPosition Start { get; set; }
        public ActivityTrackPosition End { get; set; }
        public int WarningDistanceM { get; set; }
        public bool WarningEnabled { get; set; }
        public bool Bidirectional { get; set; }

        /// <summary>
        /// A new zone warns 500 m ahead and applies in one direction only.
        /// </summary>
        public ActivityNoPowerZoneInfo()
        {
            WarningDistanceM = 500;
            WarningEnabled = true;
            Bidirectional = false;
        }
    }
}
