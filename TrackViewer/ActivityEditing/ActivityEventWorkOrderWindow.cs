/*
 * A WinForms window for attaching wagons and, for some actions, a target siding to one activity
 * event, identified by its index in the controller. The window never edits the event itself. Each
 * button passes the event index to the controller, and the window only reads the event back
 * through GetEventForUi to redraw. RefreshData rebuilds the display from the current event, and
 * SetMapSelectionStatus shows progress text and locks the buttons while a wagon or siding pick
 * mode runs. After each change the window height is refitted by measuring where the Done button
 * ends.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Norvelin.Formats.Msts;
using NORVELIN.Menu;
using NORVELIN.TrackViewer;

namespace NORVELIN.TrackViewer.ActivityEditing
{
    internal sealed class ActivityEventWorkOrderWindow : Form
    {
        private readonly ActivityEditorController controller;
        /// <summary>
        /// Fixed for the window's lifetime. Every controller call passes it, and EventIndex exposes
        /// it to callers.
        /// </summary>
        private readonly int eventIndex;

        private readonly Label helpLabel;
        private readonly Label taskLabel;
        private readonly ListView wagonList;
        private readonly GroupBox sidingGroup;
        private readonly Label sidingValue;
        private readonly Label statusLabel;
        private readonly Button selectWagonsButton;
        private readonly Button clearWagonsButton;
        private readonly Button selectSidingButton;
        private readonly Button clearSidingButton;
        private readonly Button closeButton;

        public ActivityEventWorkOrderWindow(ActivityEditorController controller, int eventIndex)
        {
            // Checked first because the button handlers, RefreshData and SetMapSelectionStatus all
            // dereference the controller without further checks.
            if (controller == null) throw new ArgumentNullException("controller");

            this.controller = controller;
            this.eventIndex = eventIndex;

            Text = TrackViewer.catalog.GetString("Activity Editor - wagons and siding");
            Width = 760;
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            MinimizeBox = false;
            // Manual placement, because the Load handler positions the window through
            // CenterOnEventManagerWorkingArea rather than letting Windows choose.
            StartPosition = FormStartPosition.Manual;
            ShowInTaskbar = true;
            ActivityEditorVisualStyle.Apply(this);

            // A single column with seven auto-sized rows: help, task, wagons, siding, status,
            // storage hint and buttons. It is docked to the top and auto-sized, so its height
            // follows the content that FitWindowToContent later measures.
            TableLayoutPanel layout = new TableLayoutPanel
            {
                Dock = DockStyle.Top,
                AutoSize = true,
                AutoSizeMode = AutoSizeMode.GrowAndShrink,
                Padding = new Padding(14, 14, 14, 10),
                ColumnCount = 1,
                RowCount = 7
            };
            for (int i = 0; i < 7; i++)
                layout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            Controls.Add(layout);

            // A maximum width of 710 with height 0 makes the auto-sized label wrap at 710 pixels
            // while growing vertically without limit.
            helpLabel = new Label
            {
                AutoSize = true,
                MaximumSize = new Size(710, 0),
                Margin = new Padding(0, 0, 0, 10)
            };
            ActivityEditorVisualStyle.StyleInfoLabel(helpLabel);
            layout.Controls.Add(helpLabel, 0, 0);

            // The bold font is built from the form's current Font, read after the visual style has
            // been applied.
            taskLabel = new Label
            {
                AutoSize = true,
                Font = new Font(Font, FontStyle.Bold),
                Margin = new Padding(2, 0, 2, 8)
            };
            layout.Controls.Add(taskLabel, 0, 1);

            GroupBox wagonGroup = new GroupBox
            {
                Text = TrackViewer.catalog.GetString("Selected wagons"),
                AutoSize = true,
                AutoSizeMode = AutoSizeMode.GrowAndShrink,
                Dock = DockStyle.Top,
                Padding = new Padding(10),
                Margin = new Padding(0, 0, 0, 10)
            };
            TableLayoutPanel wagonLayout = new TableLayoutPanel
            {
                Dock = DockStyle.Top,
                AutoSize = true,
                AutoSizeMode = AutoSizeMode.GrowAndShrink,
                ColumnCount = 1,
                RowCount = 2,
                Margin = new Padding(0)
            };
            // The list row is fixed at 145 pixels, so the list keeps a constant height however
            // many wagons are attached, while the button row below sizes itself.
            wagonLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 145));
            wagonLayout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            // The list is for display only: no handler reads its selection, and RefreshData
            // rebuilds its rows.
            wagonList = new ListView
            {
                Dock = DockStyle.Fill,
                View = View.Details,
                FullRowSelect = true,
                HideSelection = false,
                MultiSelect = false,
                GridLines = true,
                BorderStyle = BorderStyle.FixedSingle,
                Margin = new Padding(0)
            };
            // The two columns total 670 pixels, inside the 710-pixel content width used by the
            // labels.
            wagonList.Columns.Add(TrackViewer.catalog.GetString("Source"), 320);
            wagonList.Columns.Add(TrackViewer.catalog.GetString("Vehicle"), 350);
            wagonLayout.Controls.Add(wagonList, 0, 0);
            FlowLayoutPanel wagonButtons = new FlowLayoutPanel
            {
                AutoSize = true,
                FlowDirection = FlowDirection.LeftToRight,
                WrapContents = false,
                Dock = DockStyle.Top,
                Margin = new Padding(0, 8, 0, 0)
            };
            selectWagonsButton = new Button { Text = TrackViewer.catalog.GetString("Select wagons on map..."), Width = 190, Height = 30 };
            clearWagonsButton = new Button { Text = TrackViewer.catalog.GetString("Clear wagon selection"), Width = 160, Height = 30 };
            wagonButtons.Controls.Add(selectWagonsButton);
            wagonButtons.Controls.Add(clearWagonsButton);
            wagonLayout.Controls.Add(wagonButtons, 0, 1);
            wagonGroup.Controls.Add(wagonLayout);
            layout.Controls.Add(wagonGroup, 0, 2);

            // Kept as a field because RefreshData shows or hides the whole group depending on
            // whether the event's action needs a siding.
            sidingGroup = new GroupBox
            {
                Text = TrackViewer.catalog.GetString("Target siding"),
                AutoSize = true,
                AutoSizeMode = AutoSizeMode.GrowAndShrink,
                Dock = DockStyle.Top,
                Padding = new Padding(10),
                Margin = new Padding(0, 0, 0, 10)
            };
            TableLayoutPanel sidingLayout = new TableLayoutPanel
            {
                Dock = DockStyle.Top,
                AutoSize = true,
                AutoSizeMode = AutoSizeMode.GrowAndShrink,
                ColumnCount = 1,
                RowCount = 2,
                Margin = new Padding(0)
            };
            sidingLayout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            sidingLayout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            sidingValue = new Label
            {
                AutoSize = true,
                Margin = new Padding(2, 3, 2, 8),
                ForeColor = SystemColors.ControlText
            };
            sidingLayout.Controls.Add(sidingValue, 0, 0);
            FlowLayoutPanel sidingButtons = new FlowLayoutPanel
            {
                AutoSize = true,
                FlowDirection = FlowDirection.LeftToRight,
                WrapContents = false,
                Dock = DockStyle.Top,
                Margin = new Padding(0)
            };
            selectSidingButton = new Button { Text = TrackViewer.catalog.GetString("Select siding on map..."), Width = 190, Height = 30 };
            clearSidingButton = new Button { Text = TrackViewer.catalog.GetString("Clear siding"), Width = 130, Height = 30 };
            sidingButtons.Controls.Add(selectSidingButton);
            sidingButtons.Controls.Add(clearSidingButton);
            sidingLayout.Controls.Add(sidingButtons, 0, 1);
            sidingGroup.Controls.Add(sidingLayout);
            layout.Controls.Add(sidingGroup, 0, 3);

            statusLabel = new Label
            {
                AutoSize = true,
                MaximumSize = new Size(710, 0),
                Text = TrackViewer.catalog.GetString("Ready."),
                ForeColor = SystemColors.GrayText,
                Margin = new Padding(2, 0, 2, 6)
            };
            layout.Controls.Add(statusLabel, 0, 4);

            Label storageHint = new Label
            {
                AutoSize = true,
                MaximumSize = new Size(710, 0),
                Text = TrackViewer.catalog.GetString("The editor stores the technical wagon UID and siding ID automatically. You do not need to enter any internal numbers."),
                ForeColor = SystemColors.GrayText,
                Margin = new Padding(2, 0, 2, 10)
            };
            layout.Controls.Add(storageHint, 0, 5);

            // Right-to-left flow puts the Done button at the right edge of the window.
            FlowLayoutPanel buttons = new FlowLayoutPanel
            {
                AutoSize = true,
                Dock = DockStyle.Fill,
                FlowDirection = FlowDirection.RightToLeft,
                WrapContents = false,
                Margin = new Padding(0)
            };
            closeButton = new Button { Text = TrackViewer.catalog.GetString("Done"), Width = 110, Height = 30 };
            buttons.Controls.Add(closeButton);
            layout.Controls.Add(buttons, 0, 6);

            // Handlers only forward eventIndex to the controller. Any visible change arrives later
            // through RefreshData or SetMapSelectionStatus, not from these handlers.
            selectWagonsButton.Click += delegate
            {
                controller.BeginEventWagonSelection(eventIndex);
            };
            clearWagonsButton.Click += delegate
            {
                controller.ClearEventWagons(eventIndex);
            };
            selectSidingButton.Click += delegate
            {
                controller.BeginEventSidingSelection(eventIndex);
            };
            clearSidingButton.Click += delegate
            {
                controller.ClearEventSiding(eventIndex);
            };
            closeButton.Click += delegate { Close(); };
            // FormClosed fires however the window closes, whether by Done, the title bar, or the
            // Close call in RefreshData, so the controller is told in every case.
            FormClosed += delegate { controller.ActivityEventWorkOrderWindowClosed(this); };
            // Load places the window before it is first painted. Shown then refits the height once
            // the form is visible and its layout is final.
            Load += delegate
            {
                ActivityEventWindowPlacement.CenterOnEventManagerWorkingArea(this);
            };
            Shown += delegate
            {
                FitWindowToContent();
            };

            // The first fill happens in the constructor. No handle exists yet, so FitWindowSoon
            // returns early here and the Shown handler does the first sizing.
            RefreshData();
        }

        internal int EventIndex { get { return eventIndex; } }

        internal void RefreshData()
        {
            // A null result is treated as the event no longer existing, and the window closes
            // itself instead of showing stale data.
            ActivityEventInfo evt = controller.GetEventForUi(eventIndex);
            if (evt == null)
            {
                Close();
                return;
            }

            taskLabel.Text = TrackViewer.catalog.GetString("Task: ") + ActivityEventInfo.ActionDisplayName(evt.ActionType);
            helpLabel.Text = GetHelpText(evt.ActionType);

            // Redrawing is suspended while the list is cleared and rebuilt, so each refresh
            // replaces every row.
            wagonList.BeginUpdate();
            wagonList.Items.Clear();
            foreach (ActivityEventWagonReference wagonRef in evt.Wagons)
            {
                // Null references are skipped, so the row count can be lower than
                // evt.Wagons.Count, which still decides whether the clear button is enabled.
                if (wagonRef == null) continue;
                string source; string vehicle;
                controller.DescribeEventWagon(wagonRef, out source, out vehicle);
                ListViewItem item = new ListViewItem(source);
                item.SubItems.Add(vehicle);
                wagonList.Items.Add(item);
            }
            wagonList.EndUpdate();

            // When no siding is needed, the group is hidden and sidingValue keeps its old text.
            // FitWindowSoon then refits the height to the smaller content.
            bool needsSiding = ActivityEventInfo.RequiresSiding(evt.ActionType);
            sidingGroup.Visible = needsSiding;
            if (needsSiding)
            {
                sidingValue.Text = evt.SidingId.HasValue
                    ? controller.DescribeEventSiding(evt.SidingId.Value)
                    : TrackViewer.catalog.GetString("No siding selected yet.");
            }

            // Only the clear buttons are set here. The select buttons and Done keep whatever
            // SetMapSelectionStatus last gave them.
            clearWagonsButton.Enabled = evt.Wagons.Count > 0;
            clearSidingButton.Enabled = evt.SidingId.HasValue;
            FitWindowSoon();
        }

        internal void SetMapSelectionStatus(string text, bool wagonMode, bool sidingMode)
        {
            // Null, empty or whitespace-only text falls back to "Ready.", so the status line is
            // never blank.
            statusLabel.Text = string.IsNullOrWhiteSpace(text) ? TrackViewer.catalog.GetString("Ready.") : text;
            // Either pick mode disables all five buttons, Done included. For example, wagonMode
            // true with sidingMode false disables everything. With both false, the select buttons
            // and Done are enabled, and each clear button depends on the event.
            selectWagonsButton.Enabled = !wagonMode && !sidingMode;
            // The event is fetched again for each check, and a missing event leaves the clear
            // button disabled.
            clearWagonsButton.Enabled = !wagonMode && !sidingMode && controller.GetEventForUi(eventIndex) != null && controller.GetEventForUi(eventIndex).Wagons.Count > 0;
            selectSidingButton.Enabled = !wagonMode && !sidingMode;
            // The same rule as for wagons: enabled only outside pick modes when the event exists
            // and already has a siding id.
            clearSidingButton.Enabled = !wagonMode && !sidingMode && controller.GetEventForUi(eventIndex) != null && controller.GetEventForUi(eventIndex).SidingId.HasValue;
            closeButton.Enabled = !wagonMode && !sidingMode;
            FitWindowSoon();
        }

        /// <summary>
        /// Returns the instruction text for the event's action. Every action type without its own
        /// case gets the generic text from the default branch.
        /// </summary>
        private string GetHelpText(EventType type)
        {
            switch (type)
            {
                case EventType.PickUpWagons: return TrackViewer.catalog.GetString("Select the wagons which must become part of the player train. Click 'Select wagons on map', then click individual player/static wagons. Click again to remove a wagon from the selection. Right-click the map when finished.");
                case EventType.AssembleTrain: return TrackViewer.catalog.GetString("Select every vehicle which must form the completed train. For this condition the resulting train must contain exactly the selected vehicles, so include the player locomotive/cars too when they are part of the final train.");
                case EventType.AssembleTrainAtLocation: return TrackViewer.catalog.GetString("Select every vehicle which must form the completed train, then select the target siding. The condition is fulfilled only when that complete train is at the selected siding.");
                case EventType.DropOffWagonsAtLocation: return TrackViewer.catalog.GetString("Select the wagons involved in the drop-off and then select the target siding. The editor writes the normal MSTS/Open Rails wagon work order and siding reference.");
                default: return TrackViewer.catalog.GetString("Select the required vehicles directly in the map. Internal wagon IDs are generated automatically.");
            }
        }

        /// <summary>
        /// Defers fitting through BeginInvoke so it runs after the pending layout and label text
        /// changes have been processed. It is skipped before the handle exists or after disposal,
        /// because BeginInvoke needs a live handle.
        /// </summary>
        private void FitWindowSoon()
        {
            if (!IsHandleCreated || IsDisposed)
                return;
            BeginInvoke((MethodInvoker)delegate
            {
                FitWindowToContent();
            });
        }

        private void FitWindowToContent()
        {
            // Guards against a call queued by FitWindowSoon running after the form or its Done
            // button has been disposed.
            if (closeButton == null || closeButton.IsDisposed || IsDisposed)
                return;

            // Forces the auto-sized panels to finish their layout before the Done button's
            // position is read.
            PerformLayout();
            // The bottom edge of the Done button is converted from screen to form client
            // coordinates, giving the content height. The width is kept, and 12 pixels of margin
            // are added. For example, a button bottom at client Y 540 gives a client height of
            // 552.
            Point bottom = closeButton.PointToScreen(new Point(0, closeButton.Height));
            Point client = PointToClient(bottom);
            ClientSize = new Size(ClientSize.Width, client.Y + 12);
            // The height may have changed, so the window is centred again on the event manager's
            // working area.
            ActivityEventWindowPlacement.CenterOnEventManagerWorkingArea(this);
        }
    }
}
