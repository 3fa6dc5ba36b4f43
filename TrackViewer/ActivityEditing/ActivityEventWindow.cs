using System;
using System.Drawing;
using System.Windows.Forms;

namespace NORVELIN.TrackViewer.ActivityEditing
{
    /// <summary>
    /// The event manager: the activity's events with their condition and result. List positions
    /// are passed to the controller as indices, so the list order must match GetEventsForUi.
    /// </summary>
    internal sealed class ActivityEventWindow : Form
    {
        private readonly ActivityEditorController controller;
        private readonly ListView list;
        private readonly Label statusLabel;
        private readonly Button addButton, editButton, outcomeButton, soundButton, workOrderButton, moveButton, removeButton;
        // Set while a map selection or another editor of the events is open; editing then waits.
        private bool placing, selectingWorkOrder, selectingSoundLocation, soundWeatherOpen;

        public ActivityEventWindow(ActivityEditorController controller)
        {
            if (controller == null) { throw new ArgumentNullException("controller"); }
            this.controller = controller;
            Text = TrackViewer.catalog.GetString("Activity Editor - events");
            ClientSize = new Size(820, 430);
            MinimumSize = new Size(640, 320);
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            MinimizeBox = false;
            // The default look: ActivityEditorVisualStyle holds WPF brushes, which stop it loading where WPF is missing.

            Label help = new Label { ForeColor = SystemColors.GrayText,
                Dock = DockStyle.Top, Height = 48, Padding = new Padding(10, 8, 10, 0),
                Text = TrackViewer.catalog.GetString("Create the event in two steps: first set WHEN it should trigger, then use 'What happens...' to choose the result. Location events are placed in the map; wagon/siding conditions use 'Wagons / siding...' to select their vehicles and track directly in the map.")
            };
            list = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, HideSelection = false, MultiSelect = false };
            list.Columns.Add(TrackViewer.catalog.GetString("Name"), 170);
            list.Columns.Add(TrackViewer.catalog.GetString("Condition"), 380);
            list.Columns.Add(TrackViewer.catalog.GetString("Result"), 240);
            list.SelectedIndexChanged += delegate { this.controller.SelectEventForUi(SelectedIndex); UpdateButtons(); };
            list.DoubleClick += delegate { if (editButton.Enabled) { this.controller.EditEvent(SelectedIndex); } };
            statusLabel = new Label { Dock = DockStyle.Bottom, Height = 40, Padding = new Padding(10, 4, 10, 0), ForeColor = SystemColors.GrayText };

            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true, Padding = new Padding(6, 6, 6, 8) };
            addButton = AddButton(buttons, "Add event...", delegate { this.controller.AddEvent(); });
            editButton = AddButton(buttons, "Edit...", delegate { this.controller.EditEvent(SelectedIndex); });
            outcomeButton = AddButton(buttons, "What happens...", delegate { this.controller.EditEventOutcome(SelectedIndex); });
            soundButton = AddButton(buttons, "Sound / weather...", delegate { this.controller.ShowEventSoundWeather(SelectedIndex); });
            workOrderButton = AddButton(buttons, "Wagons / siding...", delegate { this.controller.ShowEventWorkOrder(SelectedIndex); });
            moveButton = AddButton(buttons, "Move on map", delegate { this.controller.BeginMoveEventLocation(SelectedIndex); });
            removeButton = AddButton(buttons, "Remove", RemoveButton_Click);
            AddButton(buttons, "Close", delegate { Close(); });

            Controls.Add(list);
            Controls.Add(help);
            Controls.Add(statusLabel);
            Controls.Add(buttons);
            // Tells the controller this window is gone, however it was closed.
            FormClosed += delegate { this.controller.ActivityEventWindowClosed(this); };
            RefreshEvents();
        }

        private int SelectedIndex
        {
            get { return list.SelectedIndices.Count == 0 ? -1 : list.SelectedIndices[0]; }
        }

        /// <summary>Adds a button with the translated text to the panel; the editor's other Windows Forms windows use it too.</summary>
        internal static Button AddButton(FlowLayoutPanel panel, string msgid, EventHandler click)
        {
            Button button = new Button { Text = TrackViewer.catalog.GetString(msgid), AutoSize = true, Height = 30 };
            button.Click += click;
            panel.Controls.Add(button);
            return button;
        }

        private void RemoveButton_Click(object sender, EventArgs e)
        {
            ActivityEventInfo eventInfo = controller.GetEventForUi(SelectedIndex);
            if (eventInfo == null) { return; }
            string name = string.IsNullOrWhiteSpace(eventInfo.Name) ? TrackViewer.catalog.GetString("(unnamed)") : eventInfo.Name;
            if (MessageBox.Show(this, TrackViewer.catalog.GetString("Remove event '") + name + TrackViewer.catalog.GetString("'?"),
                Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                controller.DeleteEvent(SelectedIndex);
            }
        }

        /// <summary>Rebuilds the list and selects the controller's selected event.</summary>
        internal void RefreshEvents()
        {
            int selected = controller.SelectedEventIndexForUi;
            list.BeginUpdate();
            list.Items.Clear();
            foreach (ActivityEventInfo eventInfo in controller.GetEventsForUi())
            {
                // A null entry keeps its row so the indices stay aligned with the controller's list.
                list.Items.Add(new ListViewItem(eventInfo == null ? new[] { "?", "", "" } : new[] {
                    string.IsNullOrWhiteSpace(eventInfo.Name) ? TrackViewer.catalog.GetString("(unnamed)") : eventInfo.Name,
                    eventInfo.ConditionDisplayName, eventInfo.OutcomeDisplayName }));
            }
            if (selected >= 0 && selected < list.Items.Count)
                list.Items[selected].Selected = true;
            list.EndUpdate();
            UpdateButtons();
        }

        internal void SetPlacementStatus(bool active) { placing = active; UpdateButtons(); }
        internal void SetWorkOrderSelectionStatus(bool active) { selectingWorkOrder = active; UpdateButtons(); }
        internal void SetSoundLocationSelectionStatus(bool active) { selectingSoundLocation = active; UpdateButtons(); }
        internal void SetSoundWeatherEditorStatus(bool open) { soundWeatherOpen = open; UpdateButtons(); }

        /// <summary>Enables what fits the selected event, nothing while a selection or editor is open, and shows why.</summary>
        private void UpdateButtons()
        {
            ActivityEventInfo eventInfo = controller.GetEventForUi(SelectedIndex);
            bool free = !placing && !selectingWorkOrder && !selectingSoundLocation && !soundWeatherOpen;
            addButton.Enabled = free;
            editButton.Enabled = outcomeButton.Enabled = soundButton.Enabled = removeButton.Enabled = free && eventInfo != null;
            workOrderButton.Enabled = free && eventInfo != null && eventInfo.HasWorkOrder;
            moveButton.Enabled = free && eventInfo != null && eventInfo.Category == ActivityEventCategory.Location;
            statusLabel.Text = placing ? TrackViewer.catalog.GetString("Move around the map as needed, then click the railway track where the location event should trigger. Right-click cancels placement.")
                : selectingWorkOrder ? TrackViewer.catalog.GetString("Wagon/siding selection is active in the map. Finish or cancel it there before editing another event.")
                : selectingSoundLocation ? TrackViewer.catalog.GetString("Sound position selection is active in the map. Click the railway track near the sound source; right-click cancels selection.")
                : soundWeatherOpen ? TrackViewer.catalog.GetString("Sound / weather editing is open. Finish or cancel that window before editing another event.")
                : TrackViewer.catalog.GetString("Ready.");
        }
    }
}
