// Stand-in for the track viewer's user interface parts: its settings, mouse state, map panel and
// path metadata dialog.
using System.Windows.Forms;
using NORVELIN.TrackViewer.Editing;

namespace NORVELIN.TrackViewer.Properties
{
    /// <summary>What the map shows.</summary>
    public sealed class Settings
    {
        public static readonly Settings Default = new Settings();

        public bool showSignals = true, showCrossings = true, showEvents = true, showEventNames = true, highlightLastPathSection;
        public string CurrentActivityName = string.Empty;
    }
}

namespace NORVELIN.TrackViewer.UserInterface
{
    /// <summary>The mouse position on the map panel, in pixels.</summary>
    public static class TVUserInput
    {
        public static int MouseLocationX, MouseLocationY;
    }
}

namespace NORVELIN.TrackViewer.Viewport
{
    /// <summary>The panel the map is painted on, buffered so it does not flicker.</summary>
    public class MapPanel : Panel
    {
        public MapPanel()
        {
            DoubleBuffered = true;
            ResizeRedraw = true;
        }
    }
}

namespace NORVELIN.TrackViewer.UserInterface.Dialogs
{
    /// <summary>Edits the name, start and end of a path.</summary>
    public class PathMetadataDialog : Form
    {
        readonly TextBox[] boxes = new TextBox[3];

        public PathMetadataDialog(Trainpath path)
        {
            Text = TrackViewer.catalog.GetString("Path metadata");
            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2 };
            string[] labels = { TrackViewer.catalog.GetString("Name:"), TrackViewer.catalog.GetString("Start:"), TrackViewer.catalog.GetString("End:") };
            string[] values = { path.PathName, path.PathStart, path.PathEnd };
            for (int i = 0; i < 3; i++)
            {
                table.Controls.Add(new Label { Text = labels[i], AutoSize = true });
                table.Controls.Add(boxes[i] = new TextBox { Text = values[i], Width = 220 });
            }
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            table.Controls.Add(ok);
            Controls.Add(table);
            AcceptButton = ok;
            ClientSize = new System.Drawing.Size(320, 120);
        }

        public string[] Values
        {
            get { return new[] { boxes[0].Text, boxes[1].Text, boxes[2].Text }; }
        }
    }
}
