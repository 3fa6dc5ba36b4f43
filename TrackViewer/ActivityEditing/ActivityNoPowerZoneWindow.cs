/*
 * Shows the controller's no-power zones in a list and lets the user set each zone's warning sign,
 * warning distance and traffic direction. Every change goes through the controller: the buttons
 * pass the current option values and the selected row index to its Begin, Update and Delete
 * methods, and they never refresh the list themselves. RefreshZones and SetPlacementStatus are the
 * internal entry points that bring the list and the status line up to date. Selecting a row loads
 * that zone's values into the shared option controls, which also act as the settings for the next
 * added zone. The form height is recomputed so that the list shows one to five rows.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using NORVELIN.TrackViewer.Drawing;

namespace NORVELIN.TrackViewer.ActivityEditing
{
    /// <summary>Manages activity no-power zones.</summary>
    sealed class ActivityNoPowerZoneWindow : Form
    {
        readonly ActivityEditorController controller;
        readonly TableLayoutPanel root;
        /// <summary>
        /// This is the absolute-height row that holds the list; UpdateAutomaticWindowHeight
        /// rewrites its Height, so the form keeps a reference to it.
        /// </summary>
        readonly RowStyle listRowStyle;
        readonly ListView list;
        readonly CheckBox warningEnabled;
        readonly NumericUpDown warningDistance;
        readonly CheckBox bidirectional;
        readonly Label statusLabel;
        readonly Button addButton;
        readonly Button updateButton;
        readonly Button moveStartButton;
        readonly Button moveEndButton;
        readonly Button deleteButton;
        readonly Button closeButton;

        /// <summary>
        /// Throws on a null controller, then builds a five-row layout: info text, list, options,
        /// status and buttons.
        /// </summary>
        internal ActivityNoPowerZoneWindow(ActivityEditorController controller)
        {
            if (controller == null) throw new ArgumentNullException("controller");
            this.controller = controller;
            Text = TrackViewer.catalog.GetString("Activity Editor - no-power zones");
            Width = 760;
            MinimumSize = new Size(680, 0);
            // The border is fixed, so the user cannot resize the form; only
            // UpdateAutomaticWindowHeight changes its height.
            FormBorderStyle = FormBorderStyle.FixedSingle;
            StartPosition = FormStartPosition.Manual;
            Left = 120;
            Top = 80;
            ShowInTaskbar = false;
            MaximizeBox = false;
            ActivityEditorVisualStyle.Apply(this);

            root = new TableLayoutPanel
            {
                Dock = DockStyle.Top, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink,
                Padding = new Padding(14, 14, 14, 8), ColumnCount = 1, RowCount = 5
            };
            root.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            // The starting height is 50 px; it is replaced once the items have been counted.
            listRowStyle = new RowStyle(SizeType.Absolute, 50);
            root.RowStyles.Add(listRowStyle);
            root.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            root.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            root.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            Controls.Add(root);

            var info = new Label
            {
                AutoSize = true, MaximumSize = new Size(710, 0),
                Text = TrackViewer.catalog.GetString("Create a no-power zone by clicking its START and END on the track. The warning sign is optional; 500 m is the default distance."),
                ForeColor = SystemColors.GrayText, Margin = new Padding(0, 0, 0, 8)
            };
            ActivityEditorVisualStyle.StyleInfoLabel(info);
            root.Controls.Add(info, 0, 0);

            list = new ListView
            {
                Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, HideSelection = false,
                MultiSelect = false, BorderStyle = BorderStyle.FixedSingle, BackColor = SystemColors.Window
            };
            list.Columns.Add("#", 38);
            list.Columns.Add(TrackViewer.catalog.GetString("Start"), 175);
            list.Columns.Add(TrackViewer.catalog.GetString("End"), 175);
            list.Columns.Add(TrackViewer.catalog.GetString("Warning"), 150);
            list.Columns.Add(TrackViewer.catalog.GetString("Traffic"), 145);
            list.SelectedIndexChanged += List_SelectedIndexChanged;
            root.Controls.Add(list, 0, 1);

            var options = new TableLayoutPanel
            {
                AutoSize = true, Dock = DockStyle.Fill, ColumnCount = 6, RowCount = 2,
                Margin = new Padding(0, 10, 0, 0), BackColor = SystemColors.Window,
                BorderStyle = BorderStyle.FixedSingle, Padding = new Padding(8)
            };
            options.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            options.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 95));
            options.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            options.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 95));
            options.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            options.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));

            warningEnabled = new CheckBox
            {
                AutoSize = true, Checked = true, Text = TrackViewer.catalog.GetString("Place warning sign"),
                Anchor = AnchorStyles.Left, Margin = new Padding(0, 5, 5, 0)
            };
            // This keeps the distance box enabled only while a sign is wanted. The warningDistance
            // field is assigned further down, but the handler runs only on later check changes, so
            // the field is set by then.
            warningEnabled.CheckedChanged += delegate { warningDistance.Enabled = warningEnabled.Checked; };
            options.Controls.Add(warningEnabled, 0, 0);
            options.SetColumnSpan(warningEnabled, 2);
            options.Controls.Add(new Label
            {
                Text = TrackViewer.catalog.GetString("Warning distance (m):"), AutoSize = true,
                Anchor = AnchorStyles.Left, Margin = new Padding(12, 7, 5, 0)
            }, 2, 0);
            // The range is 1 to 5000 m. List_SelectedIndexChanged clamps stored values into this
            // range, because a NumericUpDown throws when Value falls outside Minimum and Maximum.
            warningDistance = new NumericUpDown
            {
                Minimum = 1, Maximum = 5000, Increment = 50, Value = 500, Dock = DockStyle.Fill
            };
            options.Controls.Add(warningDistance, 3, 0);
            bidirectional = new CheckBox
            {
                AutoSize = true, Checked = false,
                Text = TrackViewer.catalog.GetString("Single-track section - traffic in both directions"),
                Anchor = AnchorStyles.Left, Margin = new Padding(0, 9, 5, 0)
            };
            options.Controls.Add(bidirectional, 0, 1);
            options.SetColumnSpan(bidirectional, 6);
            root.Controls.Add(options, 0, 2);

            statusLabel = new Label
            {
                AutoSize = true, ForeColor = SystemColors.GrayText, Text = TrackViewer.catalog.GetString("Ready."),
                Margin = new Padding(0, 8, 0, 4)
            };
            root.Controls.Add(statusLabel, 0, 3);

            var actionPanel = new TableLayoutPanel { AutoSize = true, Dock = DockStyle.Fill, ColumnCount = 2, Padding = new Padding(0, 8, 0, 0) };
            actionPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            actionPanel.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            var left = new FlowLayoutPanel { AutoSize = true, Dock = DockStyle.Fill, FlowDirection = FlowDirection.LeftToRight, WrapContents = true, Margin = new Padding(0) };
            addButton = new Button { Text = TrackViewer.catalog.GetString("Add from map"), Width = 120, Height = 30 };
            updateButton = new Button { Text = TrackViewer.catalog.GetString("Save values"), Width = 120, Height = 30, Enabled = false };
            moveStartButton = new Button { Text = TrackViewer.catalog.GetString("Move start"), Width = 110, Height = 30, Enabled = false };
            moveEndButton = new Button { Text = TrackViewer.catalog.GetString("Move end"), Width = 110, Height = 30, Enabled = false };
            deleteButton = new Button { Text = TrackViewer.catalog.GetString("Remove"), Width = 100, Height = 30, Enabled = false };
            closeButton = new Button { Text = TrackViewer.catalog.GetString("Close"), Width = 100, Height = 30, Margin = new Padding(8, 0, 4, 0) };
            addButton.Click += AddButton_Click;
            updateButton.Click += UpdateButton_Click;
            // Moving needs exactly one selected row; true asks for the start point and false for
            // the end point.
            moveStartButton.Click += delegate { if (list.SelectedIndices.Count == 1) controller.BeginMoveNoPowerZonePoint(list.SelectedIndices[0], true); };
            moveEndButton.Click += delegate { if (list.SelectedIndices.Count == 1) controller.BeginMoveNoPowerZonePoint(list.SelectedIndices[0], false); };
            deleteButton.Click += DeleteButton_Click;
            closeButton.Click += delegate { Close(); };
            left.Controls.Add(addButton); left.Controls.Add(updateButton); left.Controls.Add(moveStartButton); left.Controls.Add(moveEndButton); left.Controls.Add(deleteButton);
            actionPanel.Controls.Add(left, 0, 0);
            actionPanel.Controls.Add(closeButton, 1, 0);
            root.Controls.Add(actionPanel, 0, 4);

            // Passes this instance to the controller when the form closes.
            FormClosed += delegate { controller.NoPowerZoneWindowClosed(this); };
            // The sizing must wait until the form is shown, because the RefreshZones call below
            // runs before a handle exists and so skips its deferred resize.
            Shown += delegate { UpdateAutomaticWindowHeight(); };
            RefreshZones();
        }

        private void AddButton_Click(object sender, EventArgs e)
        {
            // The decimal value is cast to int; with the default zero decimal places it is already
            // whole.
            controller.BeginNoPowerZonePlacement(warningEnabled.Checked, (int)warningDistance.Value, bidirectional.Checked);
        }

        private void UpdateButton_Click(object sender, EventArgs e)
        {
            // MultiSelect is off, so the count is 0 or 1; the update is skipped when nothing is
            // selected.
            if (list.SelectedIndices.Count != 1) return;
            controller.UpdateNoPowerZone(list.SelectedIndices[0], warningEnabled.Checked, (int)warningDistance.Value, bidirectional.Checked);
        }

        private void DeleteButton_Click(object sender, EventArgs e)
        {
            if (list.SelectedIndices.Count != 1) return;
            controller.DeleteNoPowerZone(list.SelectedIndices[0]);
        }

        private void List_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The row action buttons follow the selection. SetPlacementStatus also calls this
            // method to restore them after a placement ends.
            bool selected = list.SelectedIndices.Count == 1;
            updateButton.Enabled = selected; moveStartButton.Enabled = selected; moveEndButton.Enabled = selected; deleteButton.Enabled = selected;
            if (!selected) return;
            ActivityNoPowerZoneInfo zone = controller.GetNoPowerZone(list.SelectedIndices[0]);
            if (zone == null) return;
            warningEnabled.Checked = zone.WarningEnabled;
            // A stored distance of zero or less becomes 500, and the result is clamped into the
            // box's range. For example, 0 becomes 500, 7000 becomes 5000 and 300 stays 300.
            warningDistance.Value = Math.Max(warningDistance.Minimum, Math.Min(warningDistance.Maximum, zone.WarningDistanceM <= 0 ? 500 : zone.WarningDistanceM));
            // Setting Checked to an unchanged value does not raise CheckedChanged, so the enabled
            // state is set here directly.
            warningDistance.Enabled = warningEnabled.Checked;
            bidirectional.Checked = zone.Bidirectional;
        }

        internal void RefreshZones()
        {
            list.BeginUpdate();
            list.Items.Clear();
            // The count is read once, before the loop starts.
            for (int count = controller.NoPowerZoneCount, i = 0; i < count; i++)
            {
                ActivityNoPowerZoneInfo zone = controller.GetNoPowerZone(i);
                if (zone == null) continue;
                // The # column shows the controller index plus one, formatted with the invariant
                // culture.
                var item = new ListViewItem((i + 1).ToString(CultureInfo.InvariantCulture));
                // A missing endpoint is shown as "?" instead of throwing.
                item.SubItems.Add(zone.Start == null ? "?" : zone.Start.DisplayText);
                item.SubItems.Add(zone.End == null ? "?" : zone.End.DisplayText);
                // The Warning column shows the distance followed by " m", or the localized "No"
                // when no sign is placed.
                item.SubItems.Add(zone.WarningEnabled ? zone.WarningDistanceM.ToString(CultureInfo.InvariantCulture) + " m" : TrackViewer.catalog.GetString("No"));
                item.SubItems.Add(zone.Bidirectional ? TrackViewer.catalog.GetString("Both directions") : TrackViewer.catalog.GetString("One direction"));
                list.Items.Add(item);
            }
            list.EndUpdate();
            // BeginInvoke needs a window handle, so the call is skipped before one exists.
            // Otherwise the resize is queued to run after EndUpdate has finished its layout.
            if (IsHandleCreated) BeginInvoke((MethodInvoker)UpdateAutomaticWindowHeight);
        }

        private void UpdateAutomaticWindowHeight()
        {
            if (IsDisposed || root == null || list == null) return;
            // The list row count is clamped to 1..5; for example, 0 items gives 1, 3 gives 3 and 9
            // gives 5, and any extra rows scroll inside the list.
            int visibleRows = Math.Max(1, Math.Min(5, list.Items.Count));
            // Each row is at least 20 px, or the font height plus 7 when that is larger.
            int rowHeight = Math.Max(20, list.Font.Height + 7);
            // For example, 3 rows of 20 px give 25 + 60 + 3 = 88 px.
            int listHeight = 25 + visibleRows * rowHeight + 3;
            listRowStyle.Height = listHeight;
            // The layout is redone after the row height changes, so the close button's position is
            // current before it is measured below.
            root.PerformLayout();
            PerformLayout();

            // Force the client height to the measured content height.
            if (closeButton == null || !closeButton.IsHandleCreated) return;
            // The bottom of the close button is taken in screen coordinates and converted to
            // client coordinates; 10 px is added below it.
            Rectangle closeBounds = closeButton.RectangleToScreen(closeButton.ClientRectangle);
            int requiredClientHeight = PointToClient(new Point(closeBounds.Left, closeBounds.Bottom)).Y + 10;
            if (requiredClientHeight < 1) return;
            // The 1 px tolerance avoids repeated resizes caused by rounding.
            if (Math.Abs(ClientSize.Height - requiredClientHeight) > 1)
                ClientSize = new Size(ClientSize.Width, requiredClientHeight);
        }

        /// <summary>
        /// Stages 1 and 2 ask for the start and end of a new zone, stages 3 and 4 ask for a new
        /// start or end, and 0 means idle.
        /// </summary>
        internal void SetPlacementStatus(int stage)
        {
            bool busy = stage != 0;
            if (stage == 1) statusLabel.Text = TrackViewer.catalog.GetString("Click the START of the no-power zone on the map (right button = cancel).");
            else if (stage == 2) statusLabel.Text = TrackViewer.catalog.GetString("Now click the END of the no-power zone on the map (right button = cancel).");
            else if (stage == 3) statusLabel.Text = TrackViewer.catalog.GetString("Click the new START of the no-power zone on the map (right button = cancel).");
            else if (stage == 4) statusLabel.Text = TrackViewer.catalog.GetString("Click the new END of the no-power zone on the map (right button = cancel).");
            else statusLabel.Text = TrackViewer.catalog.GetString("Ready.");
            addButton.Enabled = !busy;
            // While busy, every row action is disabled. When idle, the selection handler
            // re-enables them and also reloads the option controls from the selected zone.
            if (busy) { updateButton.Enabled = false; moveStartButton.Enabled = false; moveEndButton.Enabled = false; deleteButton.Enabled = false; }
            else List_SelectedIndexChanged(this, EventArgs.Empty);
            // The status text may have changed length, so the height is recomputed after layout.
            if (IsHandleCreated) BeginInvoke((MethodInvoker)UpdateAutomaticWindowHeight);
        }
    }
}
