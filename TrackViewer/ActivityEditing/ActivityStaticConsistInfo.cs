/*
 * Holds one static consist for the editor: its id, a 0/1 direction, a track position and a consist
 * description. It can build a list label, make a copy, and create an instance from an object in a
 * loaded activity.
 */
using System.Globalization;

// Static consists are placed on tracks at an X/Z position with a direction (0 = reversed).

namespace NORVELIN.TrackViewer.ActivityEditing
{
    internal sealed class ActivityStaticConsistInfo
    {
        public int Id { get; set; }
        public int Direction { get; set; }            // 0 = reversed, 1 = forward
        public ActivityTrackPosition Position { get; set; }
        public ActivityConsistInfo Consist { get; set; }

        public ActivityStaticConsistInfo()
        {
            // New instances face forward at a default position.
            Direction = 1;
            Position = new ActivityTrackPosition();
        }

        public string ListDisplayName
        {
            // Gives text such as "ID 3 | name | 12 cars | forward", using the localized "Static
            // consist" when there is no name and 0 cars when there is no vehicle list.
            get
            {
                string name = Consist == null || string.IsNullOrWhiteSpace(Consist.Name)
                    ? TrackViewer.catalog.GetString("Static consist")
                    : Consist.Name;
                int vehicles = Consist == null || Consist.Vehicles == null
                    ? 0
                    : Consist.Vehicles.Count;
                string direction = Direction == 0 ? TrackViewer.catalog.GetString("reversed") : TrackViewer.catalog.GetString("forward");
                return string.Format(CultureInfo.CurrentCulture, TrackViewer.catalog.GetString("ID {0} | {1} | {2} cars | {3}"),
                    Id, name, vehicles, direction);
            }
        }

        /// <summary>
        /// The position is copied, but Consist stays the same shared object, so both copies see any
        /// change to the consist.
        /// </summary>
        public ActivityStaticConsistInfo Clone()
        {
            return new ActivityStaticConsistInfo
            {
                Id = Id,
                Direction = Direction,
                Position = Position == null ? new ActivityTrackPosition() : Position.Clone(),
                Consist = Consist
            };
        }

        // Creates a static consist from an ActivityObject that is already part of a loaded .act.
        internal static ActivityStaticConsistInfo FromActivityObject(NORVELIN.Menu.Folder folder, Norvelin.Formats.Msts.ActivityObject obj)
        {
            // Returns null when the folder, object or train config is missing, or when no consist
            // can be built; callers must handle null.
            if (folder == null || obj == null || obj.Train_Config == null || obj.Train_Config.TrainCfg == null)
                return null;

            Norvelin.Formats.Msts.TrainCfg cfg = obj.Train_Config.TrainCfg;
            // The consist id is "ACT-" plus the object id, for example "ACT-12".
            ActivityConsistInfo consist = ActivityConsistInfo.FromTrainCfg(folder, cfg, "ACT-" + obj.ID.ToString(CultureInfo.InvariantCulture), cfg.Name);
            if (consist == null)
                return null;

            return new ActivityStaticConsistInfo
            {
                Id = obj.ID,
                Direction = obj.Direction != 0 ? 1 : 0,
                Position = new ActivityTrackPosition(obj.TileX, obj.TileZ, obj.X, obj.Z),
                Consist = consist
            };
        }
    }
}
