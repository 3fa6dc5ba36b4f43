using Norvelin.Formats.Msts;


namespace NORVELIN.TrackViewer.Drawing
{
    /// <summary>
    /// Create an eventItem as a trItem that has Event information
    /// </summary>
    public class EventItem : TrItem
    {
        /// <summary>
        /// Constructor for an eventItem.
        /// We borrow the SData2 variable from the TrItem base class
        /// </summary>
        /// <param name="itemName">corresponds to ItemName of a track item</param>
        /// <param name="briefing">name or briefing of the event</param>
        /// <param name="tileX"></param>
        /// <param name="tileZ"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="z"></param>
        /// <param name="trItemId"></param>
        public EventItem(string itemName, string briefing, int tileX, int tileZ, float x, float y, float z, uint trItemId)
        {
            // All base fields are set directly, because this item is built from event data rather
            // than parsed as a track item.
            base.ItemType = Norvelin.Formats.Msts.TrItem.trItemType.trEMPTY;
            // DrawableEvent filters on this name by its "<activity>:" prefix, so it has to carry
            // that prefix to show under an activity.
            base.ItemName = itemName;
            base.TileX = tileX;
            base.TileZ = tileZ;
            base.X = x;
            base.Y = y;
            base.Z = z;
            base.TrItemId = trItemId;

            // Readers of an EventItem must take the briefing from SData2, since no dedicated field
            // holds it.
            base.SData2 = briefing;
        }
    }
}
