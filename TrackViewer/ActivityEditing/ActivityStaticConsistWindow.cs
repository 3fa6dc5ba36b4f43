/*
 * Shows the activity's static consists in a list and hands every add, change, move, reverse and
 * remove request to the controller, which holds the data; the window keeps only list indices. List
 * selection is pushed to the controller on every change, and RefreshConsists reads the
 * controller's selection back when it rebuilds the list. While a map placement runs, the
 * controller calls SetPlacementStatus to lock the buttons and show instructions. Closing the form
 * reports back to the controller, and the height is refitted to the content after showing and
 * after each status change.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;

namespace NORVELIN.TrackViewer.ActivityEditing
{
    internal sealed class ActivityStaticConsistWindow : Form
    {
        /// <summary>
        /// Owns the static consist list; every index this window passes to it is a position in the
        /// list box, so both lists must stay in the same order.
        /// </summary>
        private readonly ActivityEditorController controller;
        private readonly ListBox list;
        private readonly Label statusLabel;
        private readonly Button changeButton;
        private readonly Button moveButton;
        private readonly Button reverseButton;
        private readonly Button deleteButton;
        private readonly Button addButton;
        private readonly Button closeButton;

        public ActivityStaticConsistWindow(ActivityEditorController controller)
        {
            if (controller == null) { throw new ArgumentNullException("controller"); }
            this.controller = controller;
            Text = TrackViewer.catalog.GetString("Activity Editor - static consists");
            Width = 760;
            MinimumSize = new Size(620, 0);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            MaximizeBox = false;
            MinimizeBox = false;
            ActivityEditorVisualStyle.Apply(this);

            // The form deliberately uses an exact static layout: the form height is
            // header + list + status + buttons.
            TableLayoutPanel root = new TableLayoutPanel {
                Dock = DockStyle.Top, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink,
                Padding = new Padding(14, 14, 14, 8), ColumnCount = 1, RowCount = 4
            };
            root.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            // The list row has a fixed 150 px height, so the form's height changes only with the
            // help text, status text and button rows.
            root.RowStyles.Add(new RowStyle(SizeType.Absolute, 150f));
            root.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            root.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            Controls.Add(root);

            Label help = new Label {
                AutoSize = true,
                MaximumSize = new Size(700, 0),
                ForeColor = SystemColors.GrayText,
                Text = TrackViewer.catalog.GetString("A static consist is saved directly in the .act file. Click Add consist, select an existing .con, then click the track on the map where it should stand. ")
                     + TrackViewer.catalog.GetString("The consist can later be moved, reversed or removed."),
                Margin = new Padding(0, 0, 0, 10)
            };
            ActivityEditorVisualStyle.StyleInfoLabel(help);
            root.Controls.Add(help, 0, 0);

            list = new ListBox {
                Dock = DockStyle.Fill, IntegralHeight = false, HorizontalScrollbar = true,
                BorderStyle = BorderStyle.FixedSingle, BackColor = SystemColors.Window
            };
            // Setting SelectedIndex from code, as RefreshConsists does, also runs this handler, so
            // the controller is told about that selection too.
            list.SelectedIndexChanged += delegate { this.controller.SelectStaticConsistForUi(list.SelectedIndex); UpdateButtons(); };
            root.Controls.Add(list, 0, 1);

            statusLabel = new Label {
                AutoSize = true, ForeColor = SystemColors.GrayText,
                Text = TrackViewer.catalog.GetString("Ready."),
                Margin = new Padding(0, 9, 0, 3)
            };
            root.Controls.Add(statusLabel, 0, 2);

            // Two action rows plus a right-aligned Close button.
            TableLayoutPanel buttonRows = new TableLayoutPanel { AutoSize = true, Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 2, Padding = new Padding(0, 8, 0, 0) };
            buttonRows.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            buttonRows.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            buttonRows.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            buttonRows.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            FlowLayoutPanel topActions = new FlowLayoutPanel { AutoSize = true, FlowDirection = FlowDirection.LeftToRight, WrapContents = false, Margin = new Padding(0) };
            FlowLayoutPanel lowerActions = new FlowLayoutPanel { AutoSize = true, FlowDirection = FlowDirection.LeftToRight, WrapContents = false, Margin = new Padding(0) };
            addButton = new Button { Text = TrackViewer.catalog.GetString("Add consist..."), Width = 130, Height = 30 };
            changeButton = new Button { Text = TrackViewer.catalog.GetString("Change consist..."), Width = 135, Height = 30 };
            moveButton = new Button { Text = TrackViewer.catalog.GetString("Move on map"), Width = 130, Height = 30 };
            reverseButton = new Button { Text = TrackViewer.catalog.GetString("Reverse direction"), Width = 120, Height = 30 };
            deleteButton = new Button { Text = TrackViewer.catalog.GetString("Remove"), Width = 100, Height = 30 };
            closeButton = new Button { Text = TrackViewer.catalog.GetString("Close"), Width = 100, Height = 30, Margin = new Padding(8, 0, 0, 0) };
            addButton.Click += delegate { this.controller.BeginNewStaticConsistPlacement(); };
            // The Change, Move and Reverse handlers ignore clicks while nothing is selected (index
            // -1), even though UpdateButtons already disables them then.
            changeButton.Click += delegate { if (list.SelectedIndex >= 0) { this.controller.ChangeStaticConsist(list.SelectedIndex); } };
            moveButton.Click += delegate { if (list.SelectedIndex >= 0) { this.controller.BeginMoveStaticConsistPlacement(list.SelectedIndex); } };
            reverseButton.Click += delegate { if (list.SelectedIndex >= 0) { this.controller.ToggleStaticConsistDirection(list.SelectedIndex); } };
            deleteButton.Click += this.DeleteButton_Click;
            closeButton.Click += delegate { Close(); };
            topActions.Controls.Add(addButton);
            topActions.Controls.Add(changeButton);
            topActions.Controls.Add(moveButton);
            lowerActions.Controls.Add(reverseButton);
            lowerActions.Controls.Add(deleteButton);
            buttonRows.Controls.Add(topActions, 0, 0);
            buttonRows.Controls.Add(lowerActions, 0, 1);
            buttonRows.Controls.Add(closeButton, 1, 1);
            root.Controls.Add(buttonRows, 0, 3);

            // The controller gets this instance so it can tell which window closed.
            FormClosed += delegate { this.controller.StaticConsistWindowClosed(this); };
            // BeginInvoke runs the fit after the Shown handling has finished, when the close
            // button has a handle and real screen coordinates.
            this.Shown += delegate { BeginInvoke(new MethodInvoker(FitWindowToContent)); };
            RefreshConsists();
        }

        private void FitWindowToContent() {
            // RectangleToScreen needs a created handle, so the fit is skipped while it is missing
            // or once the form is disposed.
            if (IsDisposed || closeButton == null || !closeButton.IsHandleCreated) { return; }
            PerformLayout();
            Rectangle buttonBounds = closeButton.RectangleToScreen(closeButton.ClientRectangle);
            // The close button's bottom edge, converted to client coordinates, plus a 10 px margin
            // gives the height; a bottom at y = 300 gives 310.
            int desiredHeight = PointToClient(new Point(buttonBounds.Left, buttonBounds.Bottom)).Y + 10;
            // Differences of 1 px or less are ignored, which avoids resizing the form for rounding
            // noise.
            if (desiredHeight > 0 && Math.Abs(ClientSize.Height - desiredHeight) > 1) {
                ClientSize = new Size(ClientSize.Width, desiredHeight);
            }
        }

        private void DeleteButton_Click(object sender, EventArgs e)
        {
            int index = list.SelectedIndex;
            if (index < 0) { return; }
            ActivityStaticConsistInfo info = controller.GetStaticConsistForUi(index);
            if (info == null) { return; }
            // A consist without a Consist object is named with an empty string, and anything other
            // than Yes cancels the removal.
            if (MessageBox.Show(this, TrackViewer.catalog.GetString("Remove static consist '") + (info.Consist == null ? "" : info.Consist.Name) + TrackViewer.catalog.GetString("'?"),
                TrackViewer.catalog.GetString("Activity Editor - static consists"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) { return; }
            controller.DeleteStaticConsist(index);
            // The rebuild clamps the selection, so deleting the last row selects the new last row.
            RefreshConsists();
        }

        internal void RefreshConsists()
        {
            // The controller's selection wins; the list's own selection, possibly -1, is used only
            // when the controller has none.
            int selected = controller.SelectedStaticConsistIndexForUi >= 0 ? controller.SelectedStaticConsistIndexForUi : list.SelectedIndex;
            list.BeginUpdate();
            list.Items.Clear();
            foreach (ActivityStaticConsistInfo item in controller.GetStaticConsistsForUi()) {
                // A null entry still gets a "?" row, so list indices keep matching the
                // controller's indices.
                list.Items.Add(item == null ? "?" : item.ListDisplayName);
            }
            list.EndUpdate();
            if (list.Items.Count > 0) {
                // The stored index is clamped into range: 5 with 3 items becomes 2, and -1 becomes
                // 0, so a non-empty list always has a selection.
                list.SelectedIndex = Math.Max(0, Math.Min(selected, list.Items.Count - 1));
            } else {
                // With no rows there is nothing to select, so the controller is told explicitly
                // that no consist is selected.
                controller.SelectStaticConsistForUi(-1);
            }
            UpdateButtons();
        }

        private void UpdateButtons()
        {
            // The Add button is not handled here; only SetPlacementStatus changes it, because
            // adding needs no selection.
            bool hasSelection = list.SelectedIndex >= 0;
            changeButton.Enabled = hasSelection;
            moveButton.Enabled = hasSelection;
            reverseButton.Enabled = hasSelection;
            deleteButton.Enabled = hasSelection;
        }

        internal void SetPlacementStatus(bool active, bool moving)
        {
            // During a placement every button, Add included, is disabled, so no second placement
            // or edit can start until the controller ends this one.
            if (active) {
                statusLabel.Text = moving ? TrackViewer.catalog.GetString("Move the mouse over the track; the consist will move along it. Left-click to confirm the position, right-click to cancel.")
                    : TrackViewer.catalog.GetString("Click the track on the map where the static consist should stand (right button = cancel).");
                addButton.Enabled = false;
                changeButton.Enabled = false;
                moveButton.Enabled = false;
                reverseButton.Enabled = false;
                deleteButton.Enabled = false;
            } else {
                statusLabel.Text = TrackViewer.catalog.GetString("Ready.");
                // Add is always re-enabled when the placement ends, and the other buttons follow
                // the current selection again.
                addButton.Enabled = true;
                UpdateButtons();
            }
            // The status text can differ in length, which changes the label's height, so the
            // window is refitted; BeginInvoke needs a handle, hence the check.
            if (IsHandleCreated) { BeginInvoke(new MethodInvoker(FitWindowToContent)); }
        }
    }
}
