using NORVELIN.TrackViewer.Properties;
using Norvelin.Formats.Msts;


namespace NORVELIN.TrackViewer.Drawing
{
    using Settings = Properties.Settings;
    /// <summary>
    /// For drawing an event of which event activation information is available (.evt and .trk files)
    /// </summary>
    internal class DrawableEvent : DrawableTrackItem
    {
        /// <summary>
        /// Set once from the track item and used both for the activity filter and as the drawn
        /// label.
        /// </summary>
        string ItemName;

        /// <summary>
        /// constructor ofr a drawable event, based on a 'normal' track items
        /// </summary>
        /// <param name="originalTrItem"></param>
        public DrawableEvent(TrItem originalTrItem) : base(originalTrItem)
        {
            Description = "event";
            // This is the name matched against the "<activity>:" prefix when drawing.
            ItemName = originalTrItem.ItemName;
        }

        internal override bool Draw(DrawArea drawArea, ColorScheme colors, bool drawAlways)
        {
            bool DidSomeDrawing = false;
            // With no activity selected, every event is drawn. Otherwise only names prefixed with
            // the activity name and a colon pass. For activity "A1", "A1:Arrive" is drawn but
            // "A10:Arrive" is not. drawAlways does not bypass this filter.
            if (string.IsNullOrEmpty(Settings.Default.CurrentActivityName) || ItemName.StartsWith(Settings.Default.CurrentActivityName + ":"))
            {
                // Places we draw a marker in the world (disc around the point
                if (Settings.Default.showEvents | drawAlways)
                {
                    drawArea.DrawTexture(WorldLocation, "disc", 6, 0, colors.Event);
                    DidSomeDrawing = true;
                }
                // Draw the name of the event
                if (Settings.Default.showEventNames | drawAlways)
                {
                    drawArea.DrawExpandingString(WorldLocation, ItemName);
                    DidSomeDrawing = true;
                }
            }
            // False when the event is filtered out by activity or both display options are off.
            return DidSomeDrawing;
        }
    }
}
