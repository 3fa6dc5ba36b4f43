using NORVELIN.Common;

namespace NORVELIN.TrackViewer.ActivityEditing
{
    /// <summary>
    /// One vehicle of the player train or of a static consist as laid out on the map, for picking
    /// the wagons of a work order.
    /// </summary>
    internal sealed class ActivityEventMapVehicle
    {
        public uint EventUid { get; set; }
        public string SourceName { get; set; }
        public string VehicleName { get; set; }
        public WorldLocation Rear { get; set; }
        public WorldLocation Front { get; set; }
        public float WidthM { get; set; }
    }
}
