/*
 * Shows the controller's failed level crossings in a small fixed-size window. Each button, the
 * double-click and closing the window become a call on ActivityEditorController, which is passed
 * the selected list row index; the window holds no crossing data of its own. RefreshCrossings
 * rebuilds the list from the controller's count and per-index ids. SetSelectionStatus switches the
 * status text and buttons while a pick on the map is in progress. Both then post
 * UpdateAutomaticWindowHeight, which sizes the list row to the item count and fits the client
 * height to the Close button.
 */
using System;
using System.Globalization;
using System.Windows.Forms;

namespace NORVELIN.TrackViewer.ActivityEditing
{
    internal sealed class ActivityFailedLevelCrossingWindow : Form
    {
        /// <summary>
        /// Receives every user action; the constructor rejects null, so no handler checks it.
        /// </summary>
        private readonly ActivityEditorController controller;
        private readonly TableLayoutPanel root;
        /// <summary>
        /// Held so UpdateAutomaticWindowHeight can change the list row's absolute height later; the
        /// 50 set here only lasts until the first resize.
        /// </summary>
        private readonly RowStyle listRowStyle;
        private readonly ListView list;
        private readonly Label statusLabel;
        private readonly Button goToButton;
        private readonly Button selectButton;
        private readonly Button moveButton;
        private readonly Button deleteButton;
        private readonly Button deleteAllButton;
        private readonly Button closeButton;

        /// <summary>
        /// Builds a four-row layout (hint, list, status line, buttons) and fills the list at the
        /// end. That first RefreshCrossings runs before the window handle exists, so its height
        /// update is skipped and the Shown handler does it instead.
        /// </summary>
        internal ActivityFailedLevelCrossingWindow(ActivityEditorController controller)
        {
            if (controller == null)
            {
                throw new ArgumentNullException(nameof(controller));
            }

            this.controller = controller;
            Text = TrackViewer.catalog.GetString("Activity Editor - failed level crossings");
            Width = 650;
            MinimumSize = new System.Drawing.Size(580, 0);
            // The border is fixed, so after opening only UpdateAutomaticWindowHeight changes the
            // window's height.
            FormBorderStyle = FormBorderStyle.FixedSingle;
            StartPosition = FormStartPosition.Manual;
            Left = 120;
            Top = 80;
            ShowInTaskbar = false;
            MaximizeBox = false;
            ActivityEditorVisualStyle.Apply(this);

            // Docked to the top and auto-sizing, so the panel's height follows its row heights,
            // which the Close button position later measures.
            root = new TableLayoutPanel
            {
                Dock = DockStyle.Top,
                AutoSize = true,
                AutoSizeMode = AutoSizeMode.GrowAndShrink,
                Padding = new Padding(14, 14, 14, 8),
                ColumnCount = 1,
                RowCount = 4
            };
            root.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            listRowStyle = new RowStyle(SizeType.Absolute, 50);
            root.RowStyles.Add(listRowStyle);
            root.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            root.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            Controls.Add(root);

            var info = new Label
            {
                AutoSize = true,
                MaximumSize = new System.Drawing.Size(600, 0),
                Text = TrackViewer.catalog.GetString("Select a failed level crossing by clicking one of its displayed grey track-crossing circles."),
                ForeColor = System.Drawing.SystemColors.GrayText,
                Margin = new Padding(0, 0, 0, 8)
            };
            ActivityEditorVisualStyle.StyleInfoLabel(info);
            root.Controls.Add(info, 0, 0);

            list = new ListView
            {
                Dock = DockStyle.Fill,
                View = View.Details,
                FullRowSelect = true,
                HideSelection = false,
                MultiSelect = false,
                BorderStyle = BorderStyle.FixedSingle,
                BackColor = System.Drawing.SystemColors.Window
            };
            list.Columns.Add("#", 45);
            list.Columns.Add(TrackViewer.catalog.GetString("Crossing ID"), 180);
            list.Columns.Add(TrackViewer.catalog.GetString("Failure type"), 340);
            list.SelectedIndexChanged += List_SelectedIndexChanged;
            // Double-click does the same as Go to, again only with exactly one row selected.
            list.DoubleClick += delegate (object sender, EventArgs eventArgs) {
                if (list.SelectedIndices.Count == 1) {
                    controller.GoToFailedLevelCrossing(list.SelectedIndices[0]);
                }
            };
            root.Controls.Add(list, 0, 1);

            statusLabel = new Label
            {
                AutoSize = true,
                ForeColor = System.Drawing.SystemColors.GrayText,
                Text = TrackViewer.catalog.GetString("Ready."),
                Margin = new Padding(0, 8, 0, 4)
            };
            root.Controls.Add(statusLabel, 0, 2);

            // Column 0 takes the spare width and column 1 fits Close, so Close sits at the right
            // of the second row beside the remove buttons.
            var buttonPanel = new TableLayoutPanel
            {
                AutoSize = true,
                Dock = DockStyle.Fill,
                ColumnCount = 2,
                RowCount = 2,
                Padding = new Padding(0, 8, 0, 0)
            };
            buttonPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            buttonPanel.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            buttonPanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            buttonPanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));

            var leftPanel = new FlowLayoutPanel
            {
                AutoSize = true,
                FlowDirection = FlowDirection.LeftToRight,
                WrapContents = false,
                Margin = new Padding(0)
            };

            var rightPanel = new FlowLayoutPanel
            {
                AutoSize = true,
                FlowDirection = FlowDirection.LeftToRight,
                WrapContents = false,
                Margin = new Padding(0)
            };

            // Only Select on map and Close start enabled; the per-row buttons wait for a
            // selection, and Remove all is set by RefreshCrossings.
            goToButton = new Button { Text = TrackViewer.catalog.GetString("Go to"), Width = 90, Height = 30, Enabled = false };
            selectButton = new Button { Text = TrackViewer.catalog.GetString("Select on map"), Width = 120, Height = 30 };
            moveButton = new Button { Text = TrackViewer.catalog.GetString("Move on map"), Width = 120, Height = 30, Enabled = false };
            deleteButton = new Button { Text = TrackViewer.catalog.GetString("Remove"), Width = 100, Height = 30, Enabled = false };
            deleteAllButton = new Button { Text = TrackViewer.catalog.GetString("Remove all"), Width = 100, Height = 30, Enabled = false };
            closeButton = new Button { Text = TrackViewer.catalog.GetString("Close"), Width = 100, Height = 30, Margin = new Padding(8, 0, 4, 0) };

            goToButton.Click += delegate (object sender, EventArgs eventArgs) {
                if (list.SelectedIndices.Count == 1) {
                    controller.GoToFailedLevelCrossing(list.SelectedIndices[0]);
                }
            };

            selectButton.Click += delegate (object sender, EventArgs eventArgs) {
                controller.BeginFailedLevelCrossingSelection();
            };

            moveButton.Click += delegate (object sender, EventArgs eventArgs) {
                if (list.SelectedIndices.Count == 1) {
                    controller.BeginMoveFailedLevelCrossing(list.SelectedIndices[0]);
                }
            };

            deleteButton.Click += delegate (object sender, EventArgs eventArgs) {
                if (list.SelectedIndices.Count == 1) {
                    controller.DeleteFailedLevelCrossing(list.SelectedIndices[0]);
                }
            };

            deleteAllButton.Click += delegate (object sender, EventArgs eventArgs) {
                controller.DeleteAllFailedLevelCrossings();
            };

            closeButton.Click += delegate (object sender, EventArgs eventArgs) {
                Close();
            };

            leftPanel.Controls.Add(goToButton);
            leftPanel.Controls.Add(selectButton);
            leftPanel.Controls.Add(moveButton);
            rightPanel.Controls.Add(deleteButton);
            rightPanel.Controls.Add(deleteAllButton);

            buttonPanel.Controls.Add(leftPanel, 0, 0);
            buttonPanel.Controls.Add(rightPanel, 0, 1);
            buttonPanel.Controls.Add(closeButton, 1, 1);
            root.Controls.Add(buttonPanel, 0, 3);

            // Tells the controller which window closed, whether by the Close button, the title bar
            // or code.
            FormClosed += delegate (object sender, FormClosedEventArgs eventArgs) {
                controller.FailedLevelCrossingWindowClosed(this);
            };
            // The first height fit happens here, once the handle exists and the Close button can
            // be measured.
            Shown += delegate (object sender, EventArgs eventArgs) {
                UpdateAutomaticWindowHeight();
            };

            RefreshCrossings();
        }

        /// <summary>
        /// Enables the three per-row buttons only for exactly one selected row; Select on map and
        /// Remove all are left as they are.
        /// </summary>
        private void List_SelectedIndexChanged(object sender, EventArgs e)
        {
            bool hasSelection = list.SelectedIndices.Count == 1;
            goToButton.Enabled = hasSelection;
            moveButton.Enabled = hasSelection;
            deleteButton.Enabled = hasSelection;
        }

        /// <summary>
        /// Rebuilds all rows from the controller and tries to keep the previous selection by
        /// position, clamped to the new last row: with row index 4 of five selected and one
        /// crossing removed, Math.Min(4, 3) selects index 3, the new last row.
        /// </summary>
        internal void RefreshCrossings()
        {
            int selectedIndex =
                list.SelectedIndices.Count == 1 ? list.SelectedIndices[0] : -1;

            // BeginUpdate and EndUpdate keep the list from redrawing once per added item.
            list.BeginUpdate();
            list.Items.Clear();

            int count = controller.FailedLevelCrossingCount;
            for (int i = 0; i < count; i++) {
                int crossingId = controller.GetFailedLevelCrossingId(i);
                // A negative id skips the entry, while the # column keeps the controller index
                // plus one, so a skipped entry leaves a gap in the numbering.
                if (crossingId < 0) {
                    continue;
                }

                var item = new ListViewItem
                    (
                    (i + 1).ToString(CultureInfo.InvariantCulture)
                    );
                item.SubItems.Add
                    (
                    crossingId.ToString(CultureInfo.InvariantCulture)
                    );
                // Every crossing shows the same failure text; no per-crossing type is read here.
                item.SubItems.Add(TrackViewer.catalog.GetString("PZZ out of service"));
                list.Items.Add(item);
            }
            list.EndUpdate();

            // With no earlier selection, the rebuilt list stays unselected.
            if (list.Items.Count > 0 && selectedIndex >= 0)
            {
                int indexToSelect =
                    Math.Min(selectedIndex, list.Items.Count - 1);
                list.Items[indexToSelect].Selected = true;
                list.Items[indexToSelect].Focused = true;
            }

            deleteAllButton.Enabled = list.Items.Count > 0;

            // Called directly so the per-row buttons match the rebuilt selection even when no
            // SelectedIndexChanged event was raised.
            List_SelectedIndexChanged(this, EventArgs.Empty);
            // BeginInvoke needs a window handle, so the call is skipped inside the constructor;
            // posting it lets the new items lay out before the height is measured.
            if (IsHandleCreated) {
                BeginInvoke((MethodInvoker)UpdateAutomaticWindowHeight);
            }
        }

        /// <summary>
        /// active means a map pick is running, and moving chooses the move prompt over the select
        /// prompt. While active, Select on map and the per-row buttons are off; on return the
        /// per-row buttons are restored from the current selection. Remove all and Close are not
        /// touched.
        /// </summary>
        internal void SetSelectionStatus(bool active, bool moving)
        {
            statusLabel.Text = active
                ? (moving
                    ? TrackViewer.catalog.GetString("Click the new displayed grey level-crossing circle; right-click cancels.")
                    : TrackViewer.catalog.GetString("Click a displayed grey level-crossing circle; right-click cancels."))
                : TrackViewer.catalog.GetString("Ready.");

            selectButton.Enabled = !active;
            if (active) {
                goToButton.Enabled = false;
                moveButton.Enabled = false;
                deleteButton.Enabled = false;
            } else {
                List_SelectedIndexChanged(this, EventArgs.Empty);
            }
            if (IsHandleCreated) {
                BeginInvoke((MethodInvoker)UpdateAutomaticWindowHeight);
            }
        }

        /// <summary>
        /// Sets the list row to one to five item rows plus header and border, lays out, then fits
        /// the client height to 10 pixels below Close. With Font.Height 15, rowHeight is
        /// Math.Max(20, 22) = 22, three items give 3 * 22 + 3 = 69 and the row becomes 25 + 69 =
        /// 94; an empty list still gets one row, 50.
        /// </summary>
        void UpdateAutomaticWindowHeight()
        {
            if (IsDisposed || root == null || list == null) {
                return;
            }

            // Keep at least one visible row, at most five.
            int visibleRows = Math.Max(1, Math.Min(5, list.Items.Count));
            int rowHeight = Math.Max(20, list.Font.Height + 7);
            int listHeight = visibleRows * rowHeight + 3;
            int headerAndListBorder = 25;
            listRowStyle.Height = headerAndListBorder + listHeight;
            root.PerformLayout();
            PerformLayout();

            // Keep the dialog neither too short nor too tall.
            if (closeButton == null || !closeButton.IsHandleCreated) {
                return;
            }

            System.Drawing.Rectangle closeBounds = closeButton.RectangleToScreen(closeButton.ClientRectangle);
            int requiredClientHeight =
                PointToClient(new System.Drawing.Point(closeBounds.Left, closeBounds.Bottom)).Y + 10;
            if (requiredClientHeight > 0) {
                // A difference of one pixel or less leaves the size unchanged, so repeated calls
                // don't keep nudging the window.
                if (Math.Abs(ClientSize.Height - requiredClientHeight) > 1) {
                    ClientSize = new System.Drawing.Size(ClientSize.Width, requiredClientHeight);
                }
            }
        }
    }
}
