/*
 * A fixed-width tool window that lists the activity's restricted speed zones and sends every edit
 * to the controller, which holds the zone data. Selecting a row loads its speed, warning distance
 * and sign set into the editor boxes. The buttons then start a map placement, save the box values,
 * move an endpoint or delete, always by passing the selected list index to the controller. The
 * controller calls RefreshZones to rebuild the rows and SetPlacementStatus to report which map
 * click it waits for. After each of these, and when the window is first shown, the window height
 * is refitted so the list shows between one and five rows.
 */
using System;
using System.Globalization;
using System.Windows.Forms;

namespace NORVELIN.TrackViewer.ActivityEditing
{
    internal sealed class ActivityRestrictedSpeedZoneWindow : Form
    {
        /// <summary>
        /// Source of all zone data and target of every action; closing the window is also reported
        /// to it.
        /// </summary>
        readonly ActivityEditorController controller;
        readonly TableLayoutPanel root;
        /// <summary>
        /// Absolute-height style of the list row, kept so UpdateAutomaticWindowHeight can change
        /// the list's height later.
        /// </summary>
        readonly RowStyle listRowStyle;
        /// <summary>
        /// Single-select list whose row index is passed straight to the controller as the zone
        /// index.
        /// </summary>
        readonly ListView list;
        readonly NumericUpDown speedBox;
        readonly NumericUpDown warningBox;
        readonly ComboBox locationBox;
        readonly Label statusLabel;
        readonly Button addButton;
        readonly Button updateButton;
        readonly Button moveStartButton;
        readonly Button moveEndButton;
        readonly Button deleteButton;
        readonly Button closeButton;

        public ActivityRestrictedSpeedZoneWindow(ActivityEditorController controller)
        {
            if (controller == null)
                throw new ArgumentNullException("controller");

            this.controller = controller;

            Text = TrackViewer.catalog.GetString("Activity Editor - restricted speed zones");
            // With a FixedSingle border and MaximizeBox off, the user cannot resize the window,
            // and its height is set only by UpdateAutomaticWindowHeight.
            Width = 760;
            MinimumSize = new System.Drawing.Size(680, 0);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            StartPosition = FormStartPosition.Manual;
            Left = 120;
            Top = 80;
            ShowInTaskbar = false;
            MaximizeBox = false;
            ActivityEditorVisualStyle.Apply(this);

            // Five rows from top to bottom: info text, zone list, value editor, status line and
            // buttons.
            root = new TableLayoutPanel();
            root.Dock = DockStyle.Top;
            root.AutoSize = true;
            root.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            root.Padding = new Padding(14, 14, 14, 8);
            root.ColumnCount = 1;
            root.RowCount = 5;
            root.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            // A 50-pixel placeholder; the real height is set once the window has a handle and can
            // be measured.
            listRowStyle = new RowStyle(SizeType.Absolute, 50);
            root.RowStyles.Add(listRowStyle);
            root.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            root.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            root.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            Controls.Add(root);

            Label info = new Label();
            info.AutoSize = true;
            info.MaximumSize = new System.Drawing.Size(710, 0);
            info.Text = TrackViewer.catalog.GetString("A restricted speed zone is saved only in the .act file. Set the speed and warning distance, ") +
                        TrackViewer.catalog.GetString("click Add from map, then mark the start and end of the restriction on the map.");
            info.ForeColor = System.Drawing.SystemColors.GrayText;
            info.Margin = new Padding(0, 0, 0, 8);
            ActivityEditorVisualStyle.StyleInfoLabel(info);
            root.Controls.Add(info, 0, 0);

            list = new ListView();
            list.Dock = DockStyle.Fill;
            list.View = View.Details;
            list.FullRowSelect = true;
            list.HideSelection = false;
            list.MultiSelect = false;
            list.BorderStyle = BorderStyle.FixedSingle;
            list.BackColor = System.Drawing.SystemColors.Window;
            list.Columns.Add("#", 38);
            list.Columns.Add(TrackViewer.catalog.GetString("Start"), 175);
            list.Columns.Add(TrackViewer.catalog.GetString("End"), 175);
            list.Columns.Add(TrackViewer.catalog.GetString("Speed"), 80);
            list.Columns.Add(TrackViewer.catalog.GetString("Warning"), 80);
            list.Columns.Add(TrackViewer.catalog.GetString("Signs"), 70);
            list.SelectedIndexChanged += List_SelectedIndexChanged;
            root.Controls.Add(list, 0, 1);

            // Three label and box pairs sit side by side; the two numeric boxes get fixed 95-pixel
            // columns, and the last column takes all remaining width so the sign combo stretches.
            TableLayoutPanel editor = new TableLayoutPanel();
            editor.AutoSize = true;
            editor.Dock = DockStyle.Fill;
            editor.ColumnCount = 6;
            editor.Margin = new Padding(0, 10, 0, 0);
            editor.BackColor = System.Drawing.SystemColors.Window;
            editor.BorderStyle = BorderStyle.FixedSingle;
            editor.Padding = new Padding(8);
            editor.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            editor.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 95));
            editor.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            editor.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 95));
            editor.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            editor.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));

            Label speedLabel = new Label();
            speedLabel.Text = TrackViewer.catalog.GetString("Speed (km/h):");
            speedLabel.AutoSize = true;
            speedLabel.Anchor = AnchorStyles.Left;
            speedLabel.Margin = new Padding(0, 7, 5, 0);
            editor.Controls.Add(speedLabel, 0, 0);
            speedBox = new NumericUpDown();
            // Speed range 1 to 300, default 40; zone values outside this range are clamped when
            // loaded.
            speedBox.Minimum = 1;
            speedBox.Maximum = 300;
            speedBox.Value = 40;
            speedBox.Dock = DockStyle.Fill;
            editor.Controls.Add(speedBox, 1, 0);

            Label warningLabel = new Label();
            warningLabel.Text = TrackViewer.catalog.GetString("Warning distance (m):");
            warningLabel.AutoSize = true;
            warningLabel.Anchor = AnchorStyles.Left;
            warningLabel.Margin = new Padding(12, 7, 5, 0);
            editor.Controls.Add(warningLabel, 2, 0);
            warningBox = new NumericUpDown();
            // Warning distance range 0 to 5000 in steps of 50, default 700.
            warningBox.Minimum = 0;
            warningBox.Maximum = 5000;
            warningBox.Increment = 50;
            warningBox.Value = 700;
            warningBox.Dock = DockStyle.Fill;
            editor.Controls.Add(warningBox, 3, 0);

            Label locationLabel = new Label();
            locationLabel.Text = TrackViewer.catalog.GetString("Signs:");
            locationLabel.AutoSize = true;
            locationLabel.Anchor = AnchorStyles.Left;
            locationLabel.Margin = new Padding(12, 7, 5, 0);
            editor.Controls.Add(locationLabel, 4, 0);
            locationBox = new ComboBox();
            // DropDownList limits the choice to these three entries, and index 2 ("default") is
            // the fallback for unknown stored values.
            locationBox.DropDownStyle = ComboBoxStyle.DropDownList;
            locationBox.Items.AddRange(new object[] { "CZ", "SK", "default" });
            locationBox.SelectedIndex = 0;
            locationBox.Dock = DockStyle.Fill;
            editor.Controls.Add(locationBox, 5, 0);

            root.Controls.Add(editor, 0, 2);

            statusLabel = new Label();
            statusLabel.AutoSize = true;
            statusLabel.ForeColor = System.Drawing.SystemColors.GrayText;
            statusLabel.Text = TrackViewer.catalog.GetString("Ready.");
            statusLabel.Margin = new Padding(0, 8, 0, 4);
            root.Controls.Add(statusLabel, 0, 3);

            TableLayoutPanel buttons = new TableLayoutPanel();
            buttons.AutoSize = true;
            buttons.Dock = DockStyle.Fill;
            buttons.ColumnCount = 2;
            buttons.Padding = new Padding(0, 8, 0, 0);
            buttons.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            buttons.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));

            FlowLayoutPanel actions = new FlowLayoutPanel();
            actions.AutoSize = true;
            actions.Dock = DockStyle.Fill;
            actions.FlowDirection = FlowDirection.LeftToRight;
            actions.WrapContents = true;
            actions.Margin = new Padding(0);

            addButton = new Button();
            addButton.Text = TrackViewer.catalog.GetString("Add from map");
            addButton.Width = 120;
            addButton.Height = 30;

            updateButton = new Button();
            updateButton.Text = TrackViewer.catalog.GetString("Save values");
            updateButton.Width = 120;
            updateButton.Height = 30;
            // Buttons that act on a selected zone start disabled until List_SelectedIndexChanged
            // sees exactly one selected row.
            updateButton.Enabled = false;

            moveStartButton = new Button();
            moveStartButton.Text = TrackViewer.catalog.GetString("Move start");
            moveStartButton.Width = 110;
            moveStartButton.Height = 30;
            moveStartButton.Enabled = false;

            moveEndButton = new Button();
            moveEndButton.Text = TrackViewer.catalog.GetString("Move end");
            moveEndButton.Width = 110;
            moveEndButton.Height = 30;
            moveEndButton.Enabled = false;

            deleteButton = new Button();
            deleteButton.Text = TrackViewer.catalog.GetString("Remove");
            deleteButton.Width = 100;
            deleteButton.Height = 30;
            deleteButton.Enabled = false;

            closeButton = new Button();
            closeButton.Text = TrackViewer.catalog.GetString("Close");
            closeButton.Width = 100;
            closeButton.Height = 30;
            closeButton.Margin = new Padding(8, 0, 4, 0);
            closeButton.Click += CloseButton_Click;
            deleteButton.Click += DeleteButton_Click;
            updateButton.Click += UpdateButton_Click;
            addButton.Click += AddButton_Click;
            // The boolean tells the controller which endpoint to move: true for the start, false
            // for the end.
            moveStartButton.Click += delegate
            {
                if (list.SelectedIndices.Count == 1)
                    controller.BeginMoveRestrictedSpeedZonePoint(list.SelectedIndices[0], true);
            };
            moveEndButton.Click += delegate
            {
                if (list.SelectedIndices.Count == 1)
                    controller.BeginMoveRestrictedSpeedZonePoint(list.SelectedIndices[0], false);
            };
            actions.Controls.Add(addButton);
            actions.Controls.Add(updateButton);
            actions.Controls.Add(moveStartButton);
            actions.Controls.Add(moveEndButton);
            actions.Controls.Add(deleteButton);
            buttons.Controls.Add(actions, 0, 0);
            buttons.Controls.Add(closeButton, 1, 0);
            root.Controls.Add(buttons, 0, 4);

            FormClosed += ActivityRestrictedSpeedZoneWindow_FormClosed;
            Shown += ActivityRestrictedSpeedZoneWindow_Shown;
            // The handle does not exist yet, so RefreshZones only fills the rows here and skips
            // the height fit; the Shown handler does that fit.
            RefreshZones();
        }

        /// <summary>
        /// Starts a placement with the current box values; the zone itself is only created after
        /// the controller has collected both map clicks.
        /// </summary>
        void AddButton_Click(object sender, EventArgs e)
        {
            // Casting the decimal box values to int drops any fractional part.
            int speed = (int)speedBox.Value;
            int distance = (int)warningBox.Value;
            // Falls back to "CZ", the first entry, if no sign set is selected.
            string location = locationBox.SelectedItem == null ? "CZ" : locationBox.SelectedItem.ToString();
            controller.BeginRestrictedSpeedZonePlacement(speed, distance, location);
        }

        /// <summary>
        /// Writes speed, warning distance and sign set to the selected zone; its start and end
        /// points on the map stay unchanged.
        /// </summary>
        void UpdateButton_Click(object sender, EventArgs e)
        {
            if (list.SelectedIndices.Count != 1)
                return;
            string location = locationBox.SelectedItem == null ? "CZ" : locationBox.SelectedItem.ToString();
            controller.UpdateRestrictedSpeedZone(list.SelectedIndices[0], (int)speedBox.Value, (int)warningBox.Value, location);
        }

        void DeleteButton_Click(object sender, EventArgs e)
        {
            if (list.SelectedIndices.Count != 1)
                return;
            // Removes the zone at once, with no confirmation step.
            controller.DeleteRestrictedSpeedZone(list.SelectedIndices[0]);
        }

        /// <summary>
        /// Also called by SetPlacementStatus to restore the button states after a placement ends.
        /// With no selection the boxes keep their last values, which Add then uses.
        /// </summary>
        void List_SelectedIndexChanged(object sender, EventArgs e)
        {
            bool selected = list.SelectedIndices.Count == 1;
            updateButton.Enabled = selected;
            moveStartButton.Enabled = selected;
            moveEndButton.Enabled = selected;
            deleteButton.Enabled = selected;
            if (!selected)
                return;

            int index = list.SelectedIndices[0];
            ActivityRestrictedSpeedZoneInfo zone = controller.GetRestrictedSpeedZone(index);
            if (zone == null)
                return;
            // NumericUpDown throws if a value is outside Minimum and Maximum, so stored values are
            // clamped first; a stored 350 km/h shows as 300, and saving afterwards would write
            // 300.
            speedBox.Value = Math.Max(speedBox.Minimum, Math.Min(speedBox.Maximum, (decimal)zone.SpeedKph));
            warningBox.Value = Math.Max(warningBox.Minimum, Math.Min(warningBox.Maximum, (decimal)zone.WarningDistanceM));
            // A blank stored location matches "default"; any text not among the three entries
            // gives -1 and falls back to index 2.
            int locationIndex = locationBox.Items.IndexOf(string.IsNullOrWhiteSpace(zone.Location) ? "default" : zone.Location);
            if (locationIndex < 0)
                locationIndex = 2;
            locationBox.SelectedIndex = locationIndex;
        }

        /// <summary>
        /// Rebuilds every row from the controller; the selection is lost with the old rows.
        /// </summary>
        internal void RefreshZones()
        {
            list.BeginUpdate();
            list.Items.Clear();
            int count = controller.RestrictedSpeedZoneCount;
            for (int index = 0; index < count; index++)
            {
                ActivityRestrictedSpeedZoneInfo zone = controller.GetRestrictedSpeedZone(index);
                // Null zones get no row, and the loop goes on to the next index.
                if (zone == null)
                    continue;
                // The first column shows the controller index plus one, so index 0 appears as "1".
                ListViewItem item = new ListViewItem((index + 1).ToString(CultureInfo.InvariantCulture));
                item.SubItems.Add(zone.Start == null ? "?" : zone.Start.DisplayText);
                item.SubItems.Add(zone.End == null ? "?" : zone.End.DisplayText);
                // Invariant culture keeps the number format the same whatever the user's locale.
                item.SubItems.Add(zone.SpeedKph.ToString(CultureInfo.InvariantCulture) + " km/h");
                item.SubItems.Add(zone.WarningDistanceM.ToString(CultureInfo.InvariantCulture) + " m");
                item.SubItems.Add(string.IsNullOrWhiteSpace(zone.Location) ? "default" : zone.Location);
                list.Items.Add(item);
            }
            list.EndUpdate();
            // BeginInvoke needs a window handle and runs the fit after the pending layout; before
            // the handle exists, the Shown handler does the fit instead.
            if (IsHandleCreated)
                BeginInvoke(new MethodInvoker(UpdateAutomaticWindowHeight));
        }

        // Show every restriction up to five rows. More than five use the list's own scrollbar.
        void UpdateAutomaticWindowHeight()
        {
            if (IsDisposed || root == null || list == null)
                return;
            // An empty list still reserves one row. With a font height of 15, a row is max(20, 22)
            // = 22 pixels, so three zones reserve 25 + 3 × 22 + 3 = 94 pixels.
            int rows = Math.Max(1, Math.Min(5, list.Items.Count));
            int rowHeight = Math.Max(20, list.Font.Height + 7);
            int reservedListHeight = 25 + rows * rowHeight + 3;
            listRowStyle.Height = reservedListHeight;
            // Layout is forced so that the Close button's position already reflects the new list
            // height before it is measured below.
            root.PerformLayout();
            PerformLayout();

            if (closeButton == null || !closeButton.IsHandleCreated)
                return;
            System.Drawing.Rectangle screenRect = closeButton.RectangleToScreen(closeButton.ClientRectangle);
            // The bottom edge of the Close button, converted to this form's client coordinates,
            // plus 10 pixels becomes the wanted client height.
            int targetHeight = PointToClient(new System.Drawing.Point(screenRect.Left, screenRect.Bottom)).Y + 10;
            // Resizes only when the height is off by more than one pixel; the width is kept.
            if (targetHeight > 0 && Math.Abs(ClientSize.Height - targetHeight) > 1)
                ClientSize = new System.Drawing.Size(ClientSize.Width, targetHeight);
        }

        void CloseButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        void ActivityRestrictedSpeedZoneWindow_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Passes this instance so the controller can tell which window closed.
            controller.RestrictedSpeedZoneWindowClosed(this);
        }

        void ActivityRestrictedSpeedZoneWindow_Shown(object sender, EventArgs e)
        {
            // The first height fit, because the constructor's RefreshZones ran before a handle
            // existed.
            UpdateAutomaticWindowHeight();
        }

        /// <summary>
        /// Stage 0 means idle; stages 1 and 2 wait for the start and end clicks of a new zone;
        /// stages 3 and 4 wait for a moved start or end. Only 0 counts as inactive.
        /// </summary>
        internal void SetPlacementStatus(int stage)
        {
            bool active = (stage != 0);
            if (stage == 1)
                statusLabel.Text = TrackViewer.catalog.GetString("Click the START of the restricted speed zone on the map (right button = cancel).");
            else if (stage == 2)
                statusLabel.Text = TrackViewer.catalog.GetString("Start saved. Click the END of the restricted speed zone on the map (right button = cancel).");
            else if (stage == 3)
                statusLabel.Text = TrackViewer.catalog.GetString("Click the new START of the restricted speed zone on the map (right button = cancel).");
            else if (stage == 4)
                statusLabel.Text = TrackViewer.catalog.GetString("Click the new END of the restricted speed zone on the map (right button = cancel).");
            else
                statusLabel.Text = TrackViewer.catalog.GetString("Ready.");
            // While any stage is active, no second placement can start and all selection buttons
            // stay off.
            addButton.Enabled = !active;
            if (active)
            {
                updateButton.Enabled = false;
                moveStartButton.Enabled = false;
                moveEndButton.Enabled = false;
                deleteButton.Enabled = false;
            }
            else
            {
                // Back to idle, the buttons follow the current selection again, and the selected
                // zone's values are reloaded into the boxes.
                List_SelectedIndexChanged(this, EventArgs.Empty);
            }
            // Refits the height after the status text changes.
            if (IsHandleCreated)
                BeginInvoke(new MethodInvoker(UpdateAutomaticWindowHeight));
        }
    }
}
