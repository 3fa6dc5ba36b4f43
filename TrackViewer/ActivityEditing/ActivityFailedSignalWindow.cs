/*
 * Shows the controller's failed signals with each one's failure type. Each button, the
 * double-click and closing the window become a call on ActivityEditorController, which is passed
 * the selected list row index. Two radio buttons carry the failure type both ways. They are passed
 * as an interlocking flag when a new map pick starts or Save type is pressed, and selecting a row
 * overwrites them with that signal's stored type. RefreshSignals rebuilds the list from the
 * controller, and SetSelectionStatus locks the type and per-row buttons while a map pick runs.
 * Both post UpdateAutomaticWindowHeight to fit the list and the window to the item count.
 */
using System;
using System.Globalization;
using System.Windows.Forms;

namespace NORVELIN.TrackViewer.ActivityEditing
{
    internal sealed class ActivityFailedSignalWindow : Form
    {
        /// <summary>
        /// Every action and every type lookup goes through it; null is rejected in the constructor.
        /// </summary>
        private readonly ActivityEditorController controller;
        private readonly TableLayoutPanel root;
        /// <summary>
        /// Held so UpdateAutomaticWindowHeight can resize the list row; 50 is only the starting
        /// height.
        /// </summary>
        private readonly RowStyle listRowStyle;
        private readonly ListView list;
        /// <summary>
        /// The two radios are mutually exclusive because they share failureTypePanel; only
        /// interlockingFailureRadio.Checked is read, and false means signal indication failure.
        /// </summary>
        private readonly RadioButton signalIndicationFailureRadio;
        private readonly RadioButton interlockingFailureRadio;
        private readonly Label statusLabel;
        private readonly Button goToButton;
        private readonly Button selectButton;
        private readonly Button moveButton;
        private readonly Button saveTypeButton;
        private readonly Button deleteButton;
        private readonly Button deleteAllButton;
        private readonly Button closeButton;

        /// <summary>
        /// Builds a five-row layout: hint, failure type group, list, status line and buttons. The
        /// closing RefreshSignals runs with no window handle yet, so the first height fit comes
        /// from the Shown handler.
        /// </summary>
        internal ActivityFailedSignalWindow(ActivityEditorController controller)
        {
            if (controller == null)
            {
                throw new ArgumentNullException(nameof(controller));
            }

            this.controller = controller;
            Text = TrackViewer.catalog.GetString("Activity Editor - failed signals");
            Width = 650;
            MinimumSize = new System.Drawing.Size(580, 0);
            // With a fixed border, the height changes after opening only through
            // UpdateAutomaticWindowHeight.
            FormBorderStyle = FormBorderStyle.FixedSingle;
            StartPosition = FormStartPosition.Manual;
            Left = 120;
            Top = 80;
            ShowInTaskbar = false;
            MaximizeBox = false;
            ActivityEditorVisualStyle.Apply(this);

            // Top-docked and auto-sizing, so its height follows the row heights that the Close
            // position later measures.
            root = new TableLayoutPanel
            {
                Dock = DockStyle.Top,
                AutoSize = true,
                AutoSizeMode = AutoSizeMode.GrowAndShrink,
                Padding = new Padding(14, 14, 14, 8),
                ColumnCount = 1,
                RowCount = 5
            };
            root.RowStyles.Add(new RowStyle(SizeType.AutoSize));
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
                Text = TrackViewer.catalog.GetString("Select failed signals for this activity directly on the map."),
                ForeColor = System.Drawing.SystemColors.GrayText,
                Margin = new Padding(0, 0, 0, 8)
            };
            ActivityEditorVisualStyle.StyleInfoLabel(info);
            root.Controls.Add(info, 0, 0);

            var failureTypeGroup = new GroupBox
            {
                Text = TrackViewer.catalog.GetString("Failure type"),
                AutoSize = true,
                AutoSizeMode = AutoSizeMode.GrowAndShrink,
                Dock = DockStyle.Top,
                Padding = new Padding(10, 8, 10, 8),
                Margin = new Padding(0, 0, 0, 8)
            };

            var failureTypePanel = new FlowLayoutPanel
            {
                AutoSize = true,
                AutoSizeMode = AutoSizeMode.GrowAndShrink,
                Dock = DockStyle.Top,
                FlowDirection = FlowDirection.TopDown,
                WrapContents = false,
                Margin = new Padding(0)
            };

            // Signal indication failure is the type for a new pick until a row selection or the
            // user changes it.
            signalIndicationFailureRadio = new RadioButton
            {
                AutoSize = true,
                Text = TrackViewer.catalog.GetString("Signal indication failure"),
                Checked = true,
                Margin = new Padding(2, 2, 2, 3)
            };

            interlockingFailureRadio = new RadioButton
            {
                AutoSize = true,
                Text = TrackViewer.catalog.GetString("Interlocking failure"),
                Margin = new Padding(2, 2, 2, 3)
            };

            failureTypePanel.Controls.Add(signalIndicationFailureRadio);
            failureTypePanel.Controls.Add(interlockingFailureRadio);
            failureTypeGroup.Controls.Add(failureTypePanel);
            root.Controls.Add(failureTypeGroup, 0, 1);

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
            list.Columns.Add(TrackViewer.catalog.GetString("Signal ID"), 170);
            list.Columns.Add(TrackViewer.catalog.GetString("Failure type"), 340);
            list.SelectedIndexChanged += List_SelectedIndexChanged;
            // Double-click works like Go to and does nothing unless exactly one row is selected.
            list.DoubleClick += delegate (object sender, EventArgs eventArgs) {
                if (list.SelectedIndices.Count == 1) {
                    controller.GoToFailedSignal(list.SelectedIndices[0]);
                }
            };
            root.Controls.Add(list, 0, 2);

            statusLabel = new Label
            {
                AutoSize = true,
                ForeColor = System.Drawing.SystemColors.GrayText,
                Text = TrackViewer.catalog.GetString("Ready."),
                Margin = new Padding(0, 8, 0, 4)
            };
            root.Controls.Add(statusLabel, 0, 3);

            // Column 0 takes the spare width, so Close in the auto-sized column 1 sits right of
            // the second button row.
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
            // selection, and Remove all is set by RefreshSignals.
            goToButton = new Button { Text = TrackViewer.catalog.GetString("Go to"), Width = 90, Height = 30, Enabled = false };
            selectButton = new Button { Text = TrackViewer.catalog.GetString("Select on map"), Width = 120, Height = 30 };
            moveButton = new Button { Text = TrackViewer.catalog.GetString("Move on map"), Width = 120, Height = 30, Enabled = false };
            saveTypeButton = new Button { Text = TrackViewer.catalog.GetString("Save type"), Width = 105, Height = 30, Enabled = false };
            deleteButton = new Button { Text = TrackViewer.catalog.GetString("Remove"), Width = 100, Height = 30, Enabled = false };
            deleteAllButton = new Button { Text = TrackViewer.catalog.GetString("Remove all"), Width = 100, Height = 30, Enabled = false };
            closeButton = new Button { Text = TrackViewer.catalog.GetString("Close"), Width = 100, Height = 30, Margin = new Padding(8, 0, 4, 0) };

            goToButton.Click += delegate (object sender, EventArgs eventArgs) {
                if (list.SelectedIndices.Count == 1) {
                    controller.GoToFailedSignal(list.SelectedIndices[0]);
                }
            };

            // Passes the radio choice as it stands when the pick starts; SetSelectionStatus
            // disables the radios while a pick is active.
            selectButton.Click += delegate (object sender, EventArgs eventArgs) {
                controller.BeginFailedSignalSelection(interlockingFailureRadio.Checked);
            };

            moveButton.Click += delegate (object sender, EventArgs eventArgs) {
                if (list.SelectedIndices.Count == 1) {
                    controller.BeginMoveFailedSignal(list.SelectedIndices[0]);
                }
            };

            // Writes the radio choice onto the selected signal. Selecting a row loads that
            // signal's type into the radios, so Save type only changes something if the user
            // switches the radio after selecting.
            saveTypeButton.Click += delegate (object sender, EventArgs eventArgs) {
                if (list.SelectedIndices.Count == 1) {
                    controller.UpdateFailedSignalType(
                        list.SelectedIndices[0],
                        interlockingFailureRadio.Checked);
                }
            };

            deleteButton.Click += delegate (object sender, EventArgs eventArgs) {
                if (list.SelectedIndices.Count == 1) {
                    controller.DeleteFailedSignal(list.SelectedIndices[0]);
                }
            };

            deleteAllButton.Click += delegate (object sender, EventArgs eventArgs) {
                controller.DeleteAllFailedSignals();
            };

            closeButton.Click += delegate (object sender, EventArgs eventArgs) {
                Close();
            };

            leftPanel.Controls.Add(goToButton);
            leftPanel.Controls.Add(selectButton);
            leftPanel.Controls.Add(moveButton);
            rightPanel.Controls.Add(saveTypeButton);
            rightPanel.Controls.Add(deleteButton);
            rightPanel.Controls.Add(deleteAllButton);

            buttonPanel.Controls.Add(leftPanel, 0, 0);
            buttonPanel.Controls.Add(rightPanel, 0, 1);
            buttonPanel.Controls.Add(closeButton, 1, 1);
            root.Controls.Add(buttonPanel, 0, 4);

            // Tells the controller which window closed, whatever closed it.
            FormClosed += delegate (object sender, FormClosedEventArgs eventArgs) {
                controller.FailedSignalWindowClosed(this);
            };
            // The first height fit happens here, once the handle exists and Close can be measured.
            Shown += delegate (object sender, EventArgs eventArgs) {
                UpdateAutomaticWindowHeight();
            };

            RefreshSignals();
        }

        /// <summary>
        /// Enables the four per-row buttons for exactly one selected row and loads that signal's
        /// stored type into the radios. With no single selection the radios keep whatever they
        /// held, which then becomes the type for the next pick.
        /// </summary>
        private void List_SelectedIndexChanged(object sender, EventArgs e)
        {
            bool hasSelection = list.SelectedIndices.Count == 1;
            goToButton.Enabled = hasSelection;
            moveButton.Enabled = hasSelection;
            saveTypeButton.Enabled = hasSelection;
            deleteButton.Enabled = hasSelection;
            if (hasSelection) {
                bool interlocking = controller.IsFailedSignalInterlockingFailure(list.SelectedIndices[0]);
                interlockingFailureRadio.Checked = interlocking;
                signalIndicationFailureRadio.Checked = !interlocking;
            }
        }

        /// <summary>
        /// Rebuilds every row from the controller and reselects by position, clamped to the last
        /// row: with index 2 selected in three rows and one removed, Math.Min(2, 1) selects index
        /// 1. The explicit List_SelectedIndexChanged call below then loads that row's type into the
        /// radios.
        /// </summary>
        internal void RefreshSignals()
        {
            int selectedIndex =
                list.SelectedIndices.Count == 1 ? list.SelectedIndices[0] : -1;

            // Suspends redraw while the rows are replaced.
            list.BeginUpdate();
            list.Items.Clear();

            int count = controller.FailedSignalCount;
            for (int i = 0; i < count; i++) {
                int signalId = controller.GetFailedSignalId(i);
                // Negative ids are skipped, but # still shows the controller index plus one, so a
                // skipped signal leaves a gap in the numbering.
                if (signalId < 0) {
                    continue;
                }

                var item = new ListViewItem
                    (
                    (i + 1).ToString(CultureInfo.InvariantCulture)
                    );
                item.SubItems.Add
                    (
                    signalId.ToString(CultureInfo.InvariantCulture)
                    );
                // The type column is read per signal with the same controller index i as the id.
                item.SubItems.Add
                    (
                    controller.IsFailedSignalInterlockingFailure(i)
                        ? TrackViewer.catalog.GetString("Interlocking failure")
                        : TrackViewer.catalog.GetString("Signal indication failure")
                    );
                list.Items.Add(item);
            }
            list.EndUpdate();

            // No earlier selection means the rebuilt list stays unselected and the radios are left
            // as they were.
            if (list.Items.Count > 0 && selectedIndex >= 0)
            {
                int indexToSelect =
                    Math.Min(selectedIndex, list.Items.Count - 1);
                list.Items[indexToSelect].Selected = true;
                list.Items[indexToSelect].Focused = true;
            }

            deleteAllButton.Enabled = list.Items.Count > 0;

            // Called directly so buttons and radios match the rebuilt selection whether or not an
            // event fired.
            List_SelectedIndexChanged(this, EventArgs.Empty);
            // Skipped without a handle, as inside the constructor; posting lets the new rows lay
            // out before the height is measured.
            if (IsHandleCreated) {
                BeginInvoke((MethodInvoker)UpdateAutomaticWindowHeight);
            }
        }

        /// <summary>
        /// active marks a running map pick, and moving chooses the move prompt. While active,
        /// Select on map, both radios and the per-row buttons are off; Remove all and Close are not
        /// touched. On return the per-row buttons come back from the selection, which also reloads
        /// the selected signal's type into the radios.
        /// </summary>
        internal void SetSelectionStatus(bool active, bool moving)
        {
            statusLabel.Text = active
                ? (moving
                    ? TrackViewer.catalog.GetString("Click the new signal on the map (right button = cancel).")
                    : TrackViewer.catalog.GetString("Click a signal on the map (right button = cancel)."))
                : TrackViewer.catalog.GetString("Ready.");

            selectButton.Enabled = !active;
            signalIndicationFailureRadio.Enabled = !active;
            interlockingFailureRadio.Enabled = !active;
            if (active) {
                goToButton.Enabled = false;
                moveButton.Enabled = false;
                saveTypeButton.Enabled = false;
                deleteButton.Enabled = false;
            } else {
                List_SelectedIndexChanged(this, EventArgs.Empty);
            }
            if (IsHandleCreated) {
                BeginInvoke((MethodInvoker)UpdateAutomaticWindowHeight);
            }
        }

        /// <summary>
        /// Sets the list row for one to five item rows plus header and border, lays out, then fits
        /// the client height to 10 pixels below Close. With Font.Height 13, rowHeight is
        /// Math.Max(20, 20) = 20; seven signals are capped at five rows, 5 * 20 + 3 = 103, and the
        /// row becomes 128, so the rest are reached by scrolling the list.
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
            // A non-positive height is ignored, and a gap of one pixel or less leaves the size
            // alone, so repeated posts don't keep resizing the window.
            if (requiredClientHeight > 0) {
                if (Math.Abs(ClientSize.Height - requiredClientHeight) > 1) {
                    ClientSize = new System.Drawing.Size(ClientSize.Width, requiredClientHeight);
                }
            }
        }
    }
}
