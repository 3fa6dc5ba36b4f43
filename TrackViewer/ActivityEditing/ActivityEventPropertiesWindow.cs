/*
 * A dialog that edits when one activity event triggers: by time, at a map location, or after a
 * condition. The constructor builds the layout, fills the train list from the document's traffic
 * services, copies a working event into the controls, and only then attaches change handlers. From
 * then on, UpdateConditionUi shows the single panel for the chosen category and rewrites the note
 * and the Save button text. Ok_Click validates the input, writes the controls back into the
 * working event, clears data that no longer fits the category or action, and exposes the event as
 * Result with DialogResult.OK.
 */
using NORVELIN.TrackViewer.Editing;
using Norvelin.Formats.Msts;
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace NORVELIN.TrackViewer.ActivityEditing
{
    /// <summary>
    /// Compact Event Manager dialog. It deliberately shows only one set of settings
    /// at a time: exactly what trigger control should appear in Activity Editor.
    /// </summary>
    internal sealed class ActivityEventPropertiesWindow : Form
    {
        /// <summary>
        /// Read only by PopulateTrainChoices, which lists its traffic services as train choices.
        /// </summary>
        private readonly ActivityDocument document;
        /// <summary>
        /// Every control is loaded from and saved into this object, never into the source argument;
        /// on Save it becomes Result.
        /// </summary>
        private readonly ActivityEventInfo working;

        private readonly RadioButton timeRadio;
        private readonly RadioButton locationRadio;
        private readonly RadioButton actionRadio;
        private readonly TextBox nameBox;
        private readonly NumericUpDown activationBox;
        private readonly Panel advancedPanel;
        private readonly CheckBox advancedCheck;
        private readonly TableLayoutPanel timePanel;
        private readonly TableLayoutPanel locationPanel;
        private readonly TableLayoutPanel actionPanel;
        private readonly TextBox timeBox;
        private readonly ComboBox timedSpecialBox;
        private readonly NumericUpDown radiusBox;
        private readonly CheckBox stopBox;
        private readonly ComboBox trainBox;
        private readonly ComboBox actionBox;
        private readonly Label speedLabel;
        private readonly NumericUpDown speedBox;
        private readonly Label noteLabel;
        private readonly Button okButton;
        private readonly Button cancelButton;
        /// <summary>
        /// When false, PopulateValues fixes the category and only that category's radio button
        /// stays enabled.
        /// </summary>
        private readonly bool isNew;

        /// <summary>
        /// Stays null on Cancel or when the window is closed otherwise; after Save it is the
        /// working object itself.
        /// </summary>
        internal ActivityEventInfo Result { get; private set; }

        public ActivityEventPropertiesWindow(ActivityDocument document, ActivityEventInfo source)
        {
            if (document == null) throw new ArgumentNullException("document");
            this.document = document;
            isNew = source == null;
            // A new event starts at 60 seconds with all other fields at their defaults.
            working = source != null ? source.Clone() : new ActivityEventInfo { TimeSeconds = 60 };

            Text = isNew ? TrackViewer.catalog.GetString("Activity Editor - new event") : TrackViewer.catalog.GetString("Activity Editor - edit event");
            Width = 650;
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            MinimizeBox = false;
            // Manual positioning, because the Load and Shown handlers place the window via
            // ActivityEventWindowPlacement.
            StartPosition = FormStartPosition.Manual;
            ShowInTaskbar = true;
            ActivityEditorVisualStyle.Apply(this);

            TableLayoutPanel root = new TableLayoutPanel
            {
                Dock = DockStyle.Top,
                AutoSize = true,
                AutoSizeMode = AutoSizeMode.GrowAndShrink,
                Padding = new Padding(14, 14, 14, 10),
                ColumnCount = 1,
                RowCount = 8
            };
            // Eight auto-sized rows, filled in order: explanation, trigger group, name, condition
            // panels, note, advanced checkbox, advanced panel and buttons.
            for (int row = 0; row < 8; row++) root.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            Controls.Add(root);

            Label explanation = new Label
            {
                AutoSize = true,
                MaximumSize = new Size(600, 0),
                Text = TrackViewer.catalog.GetString("This window sets WHEN the event should trigger. After saving, select the event in the list and use 'What happens...' to set its result."),
                Margin = new Padding(0, 0, 0, 10)
            };
            ActivityEditorVisualStyle.StyleInfoLabel(explanation);
            root.Controls.Add(explanation, 0, 0);

            GroupBox whenGroup = new GroupBox
            {
                Text = TrackViewer.catalog.GetString("When should the event trigger?"),
                AutoSize = true,
                AutoSizeMode = AutoSizeMode.GrowAndShrink,
                Dock = DockStyle.Top,
                Padding = new Padding(10, 8, 10, 10),
                Margin = new Padding(0, 0, 0, 10)
            };
            FlowLayoutPanel radioPanel = new FlowLayoutPanel
            {
                AutoSize = true,
                AutoSizeMode = AutoSizeMode.GrowAndShrink,
                Dock = DockStyle.Top,
                FlowDirection = FlowDirection.TopDown,
                WrapContents = false,
                Margin = new Padding(0)
            };
            timeRadio = new RadioButton { AutoSize = true, Text = TrackViewer.catalog.GetString("After a certain time from activity start"), Margin = new Padding(4, 3, 4, 3) };
            locationRadio = new RadioButton { AutoSize = true, Text = TrackViewer.catalog.GetString("At a location on the map"), Margin = new Padding(4, 3, 4, 3) };
            actionRadio = new RadioButton { AutoSize = true, Text = TrackViewer.catalog.GetString("After a condition is met"), Margin = new Padding(4, 3, 4, 3) };
            radioPanel.Controls.Add(timeRadio);
            radioPanel.Controls.Add(locationRadio);
            radioPanel.Controls.Add(actionRadio);
            whenGroup.Controls.Add(radioPanel);
            root.Controls.Add(whenGroup, 0, 1);

            TableLayoutPanel nameRow = CreateTwoColumnPanel(180);
            nameRow.Margin = new Padding(0, 0, 0, 10);
            nameRow.Controls.Add(MakeLabel(TrackViewer.catalog.GetString("Event name (optional):")), 0, 0);
            nameBox = new TextBox { Dock = DockStyle.Fill };
            nameRow.Controls.Add(nameBox, 1, 0);
            root.Controls.Add(nameRow, 0, 2);

            // Holds all three condition panels; only one is visible at a time, and a top-down flow
            // panel leaves no gap for the hidden ones.
            FlowLayoutPanel conditionHost = new FlowLayoutPanel
            {
                AutoSize = true,
                AutoSizeMode = AutoSizeMode.GrowAndShrink,
                Dock = DockStyle.Top,
                FlowDirection = FlowDirection.TopDown,
                WrapContents = false,
                Margin = new Padding(0)
            };
            root.Controls.Add(conditionHost, 0, 3);

            timePanel = CreateTwoColumnPanel(210);
            // All three condition panels get the same fixed 600-pixel width, so switching category
            // changes only the height.
            timePanel.Width = 600;
            timePanel.MinimumSize = new Size(600, 0);
            timePanel.Margin = new Padding(0, 0, 0, 10);
            timePanel.Controls.Add(MakeLabel(TrackViewer.catalog.GetString("Trigger after (HH:MM:SS):")), 0, 0);
            timeBox = new TextBox { Dock = DockStyle.Top };
            timePanel.Controls.Add(timeBox, 1, 0);
            timePanel.Controls.Add(MakeLabel(TrackViewer.catalog.GetString("Special OpenRails Evolution function:")), 0, 1);
            timedSpecialBox = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList };
            // PopulateValues looks items up by Action, but it falls back to index 0, so "No
            // special function" must stay first.
            timedSpecialBox.Items.Add(new TimedSpecialChoice { Text = TrackViewer.catalog.GetString("No special function"), Action = TimedSpecialAction.None });
            timedSpecialBox.Items.Add(new TimedSpecialChoice { Text = TrackViewer.catalog.GetString("Full brake test (UZB)"), Action = TimedSpecialAction.FullBrakeTest });
            timedSpecialBox.Items.Add(new TimedSpecialChoice { Text = TrackViewer.catalog.GetString("Simple brake test (JZB)"), Action = TimedSpecialAction.SimpleBrakeTest });
            timedSpecialBox.Items.Add(new TimedSpecialChoice { Text = TrackViewer.catalog.GetString("Shunter - toggle"), Action = TimedSpecialAction.ToggleShunter });
            // Wider than the box itself, so the long item texts are not cut off in the list.
            FitComboDropDown(timedSpecialBox, 300);
            timePanel.Controls.Add(timedSpecialBox, 1, 1);
            Label timedNote = new Label
            {
                AutoSize = true,
                MaximumSize = new Size(350, 0),
                ForeColor = SystemColors.GrayText,
                Text = TrackViewer.catalog.GetString("Brake tests start once. Shunter toggles its current state; use another time event to turn it off again."),
                Margin = new Padding(0, 4, 0, 2)
            };
            timePanel.Controls.Add(timedNote, 1, 2);
            conditionHost.Controls.Add(timePanel);

            locationPanel = CreateTwoColumnPanel(210);
            locationPanel.Width = 600;
            locationPanel.MinimumSize = new Size(600, 0);
            locationPanel.Margin = new Padding(0, 0, 0, 10);
            locationPanel.Controls.Add(MakeLabel(TrackViewer.catalog.GetString("Radius around point (m):")), 0, 0);
            // Starts at 20 m; PopulateValues then overwrites it with the event's clamped radius.
            radiusBox = new NumericUpDown { Minimum = 1, Maximum = 5000, DecimalPlaces = 0, Value = 20, Dock = DockStyle.Left, Width = 110 };
            locationPanel.Controls.Add(radiusBox, 1, 0);
            locationPanel.Controls.Add(MakeLabel(TrackViewer.catalog.GetString("Train:")), 0, 1);
            trainBox = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList };
            locationPanel.Controls.Add(trainBox, 1, 1);
            locationPanel.Controls.Add(MakeLabel(TrackViewer.catalog.GetString("Behavior:")), 0, 2);
            stopBox = new CheckBox { AutoSize = true, Text = TrackViewer.catalog.GetString("Require the train to stop inside the area"), Anchor = AnchorStyles.Left, Margin = new Padding(0, 5, 0, 4) };
            locationPanel.Controls.Add(stopBox, 1, 2);
            conditionHost.Controls.Add(locationPanel);

            actionPanel = CreateTwoColumnPanel(210);
            actionPanel.Width = 600;
            actionPanel.MinimumSize = new Size(600, 0);
            actionPanel.Margin = new Padding(0, 0, 0, 10);
            actionPanel.Controls.Add(MakeLabel(TrackViewer.catalog.GetString("Trigger after:")), 0, 0);
            actionBox = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList };
            // Index 0 (AllStops) is both PopulateValues' fallback and the value GetSelectedAction
            // returns when nothing is selected.
            actionBox.Items.Add(new ActionChoice { Text = TrackViewer.catalog.GetString("All scheduled stops are completed"), Type = EventType.AllStops });
            actionBox.Items.Add(new ActionChoice { Text = TrackViewer.catalog.GetString("Speed is reached"), Type = EventType.ReachSpeed });
            actionBox.Items.Add(new ActionChoice { Text = TrackViewer.catalog.GetString("Selected wagons are picked up"), Type = EventType.PickUpWagons });
            actionBox.Items.Add(new ActionChoice { Text = TrackViewer.catalog.GetString("The selected train is assembled"), Type = EventType.AssembleTrain });
            actionBox.Items.Add(new ActionChoice { Text = TrackViewer.catalog.GetString("The selected train is assembled at a siding"), Type = EventType.AssembleTrainAtLocation });
            actionBox.Items.Add(new ActionChoice { Text = TrackViewer.catalog.GetString("Selected wagons are dropped off at a siding"), Type = EventType.DropOffWagonsAtLocation });
            FitComboDropDown(actionBox, 360);
            actionPanel.Controls.Add(actionBox, 1, 0);
            // Label and box are shown only for the ReachSpeed action; UpdateConditionUi toggles
            // them.
            speedLabel = MakeLabel(TrackViewer.catalog.GetString("Speed (km/h):"));
            actionPanel.Controls.Add(speedLabel, 0, 1);
            // Entered in km/h from 1 to 500; Ok_Click converts the value to metres per second.
            speedBox = new NumericUpDown { Minimum = 1, Maximum = 500, DecimalPlaces = 0, Value = 80, Dock = DockStyle.Left, Width = 110 };
            actionPanel.Controls.Add(speedBox, 1, 1);
            conditionHost.Controls.Add(actionPanel);

            // The text is set by UpdateConditionUi for each category and action.
            noteLabel = new Label
            {
                AutoSize = true,
                MaximumSize = new Size(600, 0),
                ForeColor = SystemColors.GrayText,
                Margin = new Padding(2, 0, 2, 8)
            };
            root.Controls.Add(noteLabel, 0, 4);

            advancedCheck = new CheckBox { AutoSize = true, Text = TrackViewer.catalog.GetString("Advanced settings"), Margin = new Padding(2, 0, 0, 4) };
            root.Controls.Add(advancedCheck, 0, 5);

            // Hidden until advancedCheck is ticked; PopulateValues ticks it when the activation
            // level is not 1.
            advancedPanel = new Panel { AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink, Dock = DockStyle.Top, Visible = false, Margin = new Padding(0, 0, 0, 8) };
            TableLayoutPanel advancedRow = CreateTwoColumnPanel(210);
            advancedRow.Controls.Add(MakeLabel(TrackViewer.catalog.GetString("Activation level:")), 0, 0);
            // A range of -100 to 100; PopulateValues clamps out-of-range levels into it.
            activationBox = new NumericUpDown { Minimum = -100, Maximum = 100, Dock = DockStyle.Left, Width = 100 };
            advancedRow.Controls.Add(activationBox, 1, 0);
            Label activationHelp = new Label
            {
                AutoSize = true,
                MaximumSize = new Size(560, 0),
                Text = TrackViewer.catalog.GetString("Normally leave this at 1. Change it only when creating linked events."),
                ForeColor = SystemColors.GrayText,
                Margin = new Padding(10, 5, 10, 8)
            };
            TableLayoutPanel advancedContent = new TableLayoutPanel { AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink, Dock = DockStyle.Top, ColumnCount = 1, RowCount = 2, Margin = new Padding(0) };
            advancedContent.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            advancedContent.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            advancedContent.Controls.Add(advancedRow, 0, 0);
            advancedContent.Controls.Add(activationHelp, 0, 1);
            advancedPanel.Controls.Add(advancedContent);
            root.Controls.Add(advancedPanel, 0, 6);

            FlowLayoutPanel buttons = new FlowLayoutPanel
            {
                AutoSize = true,
                Dock = DockStyle.Fill,
                FlowDirection = FlowDirection.RightToLeft,
                WrapContents = false,
                Margin = new Padding(0, 2, 0, 0)
            };
            okButton = new Button { Text = TrackViewer.catalog.GetString("Save"), Width = 145, Height = 30 };
            cancelButton = new Button { Text = TrackViewer.catalog.GetString("Cancel"), Width = 100, Height = 30 };
            okButton.Click += Ok_Click;
            // Closing here leaves Result null, which signals that nothing was saved.
            cancelButton.Click += delegate { DialogResult = DialogResult.Cancel; Close(); };
            buttons.Controls.Add(okButton);
            buttons.Controls.Add(cancelButton);
            root.Controls.Add(buttons, 0, 7);

            // Enter runs Ok_Click with its validation; Escape cancels.
            AcceptButton = okButton;
            CancelButton = cancelButton;

            // Must run before PopulateValues, whose train lookup scans trainBox.Items.
            PopulateTrainChoices();
            PopulateValues();

            if (!isNew)
            {
                // When editing, the category cannot change because the other radio buttons are
                // disabled.
                timeRadio.Enabled = (working.Category == ActivityEventCategory.Time);
                locationRadio.Enabled = (working.Category == ActivityEventCategory.Location);
                actionRadio.Enabled = (working.Category == ActivityEventCategory.Action);
            }

            // Attached after PopulateValues so setting the radios there fires no updates; the
            // explicit UpdateConditionUi call at the end refreshes the panels once.
            timeRadio.CheckedChanged += CategoryChanged;
            locationRadio.CheckedChanged += CategoryChanged;
            actionRadio.CheckedChanged += CategoryChanged;
            actionBox.SelectedIndexChanged += delegate { UpdateConditionUi(); };
            advancedCheck.CheckedChanged += delegate { advancedPanel.Visible = advancedCheck.Checked; FitWindowSoon(); };
            // Needed because PopulateValues may tick advancedCheck before its handler exists.
            advancedPanel.Visible = advancedCheck.Checked;
            Load += delegate { ActivityEventWindowPlacement.CenterOnEventManagerWorkingArea(this); };
            // Fitting waits for Shown because the calculation needs real control positions and a
            // created window handle.
            Shown += delegate { FitWindowToContent(); };
            UpdateConditionUi();
        }

        /// <summary>
        /// A bordered panel with a fixed-width label column and a value column that takes the rest
        /// of the width.
        /// </summary>
        private static TableLayoutPanel CreateTwoColumnPanel(int firstColumnWidth)
        {
            return new TableLayoutPanel
            {
                Dock = DockStyle.Top,
                AutoSize = true,
                AutoSizeMode = AutoSizeMode.GrowAndShrink,
                ColumnCount = 2,
                BackColor = SystemColors.Window,
                Padding = new Padding(10),
                BorderStyle = BorderStyle.FixedSingle,
                ColumnStyles =
                {
                    new ColumnStyle(SizeType.Absolute, firstColumnWidth),
                    new ColumnStyle(SizeType.Percent, 100)
                }
            };
        }

        private static Label MakeLabel(string text)
        {
            return new Label { Text = text, AutoSize = true, Anchor = AnchorStyles.Left, Margin = new Padding(0, 7, 6, 5) };
        }

        /// <summary>
        /// Sets the drop-down width to the largest of the box width, the minimum, and each item's
        /// text width plus the scroll bar width plus 24 pixels. For example, a 280-pixel item with
        /// a 17-pixel scroll bar needs 321, which beats a minimum of 300.
        /// </summary>
        private static void FitComboDropDown(ComboBox combo, int minimumWidth)
        {
            int width = Math.Max(combo.Width, minimumWidth);
            foreach (object item in combo.Items)
            {
                int itemWidth = TextRenderer.MeasureText(item == null ? string.Empty : item.ToString(), combo.Font).Width + SystemInformation.VerticalScrollBarWidth + 24;
                if (itemWidth > width) width = itemWidth;
            }
            combo.DropDownWidth = width;
        }

        private void CategoryChanged(object sender, EventArgs e)
        {
            // CheckedChanged fires on both the radio that lost the check and the one that gained
            // it; only the newly checked one triggers an update.
            if (sender is RadioButton && ((RadioButton)sender).Checked) UpdateConditionUi();
        }

        /// <summary>
        /// With no radio checked the result is Time, the same default as for new events.
        /// </summary>
        private ActivityEventCategory GetSelectedCategory()
        {
            if (locationRadio.Checked) return ActivityEventCategory.Location;
            if (actionRadio.Checked) return ActivityEventCategory.Action;
            return ActivityEventCategory.Time;
        }

        private void PopulateTrainChoices()
        {
            trainBox.Items.Clear();
            // The player entry has an empty service and start time -1; PopulateValues matches an
            // empty or null TrainService to it.
            trainBox.Items.Add(new TrainChoice { Text = TrackViewer.catalog.GetString("Player train"), Service = string.Empty, StartTime = -1 });
            if (document.TrafficServices != null)
            {
                foreach (ActivityTrafficService service in document.TrafficServices)
                {
                    // Null entries and services without an ID are skipped, so each AI item has a
                    // usable service name.
                    if (service == null || string.IsNullOrWhiteSpace(service.ServiceId)) continue;
                    trainBox.Items.Add(new TrainChoice
                    {
                        Text = TrackViewer.catalog.GetString("AI: ") + service.ServiceId + " (" + ActivityEventInfo.FormatTime(service.StartTimeSeconds) + ")",
                        Service = service.ServiceId,
                        StartTime = service.StartTimeSeconds
                    });
                }
            }
            FitComboDropDown(trainBox, 300);
        }

        private void PopulateValues()
        {
            timeRadio.Checked = working.Category == ActivityEventCategory.Time;
            locationRadio.Checked = working.Category == ActivityEventCategory.Location;
            actionRadio.Checked = working.Category == ActivityEventCategory.Action;
            nameBox.Text = working.Name ?? string.Empty;
            // Clamps into the box's range; for example, a level of 250 shows as 100.
            activationBox.Value = Math.Max(activationBox.Minimum, Math.Min(activationBox.Maximum, working.ActivationLevel));
            // Opens the advanced section whenever the level differs from the default 1, so a
            // changed value is not hidden.
            advancedCheck.Checked = (working.ActivationLevel != 1);
            timeBox.Text = ActivityEventInfo.FormatTime(working.TimeSeconds);
            TimedSpecialAction timedSpecialAction = TimedSpecialAction.None;
            // Checked in priority order; if several flags are set, only the first is shown, and
            // Ok_Click then saves only that one.
            if (working.ShunterFullTestBrake) timedSpecialAction = TimedSpecialAction.FullBrakeTest;
            else if (working.ShunterSimpleTestBrake) timedSpecialAction = TimedSpecialAction.SimpleBrakeTest;
            else if (working.Shunter) timedSpecialAction = TimedSpecialAction.ToggleShunter;
            int timedSpecialIndex = 0;
            for (int i = 0; i < timedSpecialBox.Items.Count; i++)
            {
                TimedSpecialChoice choice = timedSpecialBox.Items[i] as TimedSpecialChoice;
                if (choice != null && choice.Action == timedSpecialAction) { timedSpecialIndex = i; break; }
            }
            timedSpecialBox.SelectedIndex = timedSpecialIndex;
            // A radius of zero or less shows as 20 m, and other values are clamped to 1 through
            // 5000; for example, 8000 becomes 5000.
            radiusBox.Value = (decimal)Math.Max((float)radiusBox.Minimum, Math.Min((float)radiusBox.Maximum, working.RadiusM <= 0 ? 20f : working.RadiusM));
            stopBox.Checked = working.TriggerOnStop;

            // Index 0 (Player train) is the fallback when no entry matches.
            int selectedTrain = 0;
            for (int i = 0; i < trainBox.Items.Count; i++)
            {
                TrainChoice choice = trainBox.Items[i] as TrainChoice;
                // Service names are compared case-insensitively, and null is treated as the empty
                // player service.
                if (choice != null && string.Equals(choice.Service, working.TrainService ?? string.Empty, StringComparison.OrdinalIgnoreCase))
                {
                    // The start time must also match, unless this is the player entry or the event
                    // has a negative start time; this separates AI services that share a name.
                    if (string.IsNullOrWhiteSpace(choice.Service) || working.TrainStartingTime < 0 || choice.StartTime == working.TrainStartingTime)
                    {
                        selectedTrain = i;
                        break;
                    }
                }
            }
            trainBox.SelectedIndex = selectedTrain;

            int selectedAction = 0;
            for (int i = 0; i < actionBox.Items.Count; i++)
            {
                ActionChoice choice = actionBox.Items[i] as ActionChoice;
                if (choice != null && choice.Type == working.ActionType) { selectedAction = i; break; }
            }
            actionBox.SelectedIndex = selectedAction;
            // Converts metres per second to km/h (25 m/s gives 90 km/h); an unset speed of zero or
            // less shows the default 80, and the result is then clamped to 1 through 500.
            decimal speedKph = (decimal)Math.Max(1, working.SpeedMpS > 0 ? working.SpeedMpS * 3.6f : 80);
            speedBox.Value = Math.Max(speedBox.Minimum, Math.Min(speedBox.Maximum, speedKph));
        }

        /// <summary>
        /// Called after each category or action change; shows the matching panel and sets the
        /// guidance note and Save button text.
        /// </summary>
        private void UpdateConditionUi()
        {
            ActivityEventCategory category = GetSelectedCategory();
            timePanel.Visible = (category == ActivityEventCategory.Time);
            locationPanel.Visible = (category == ActivityEventCategory.Location);
            actionPanel.Visible = (category == ActivityEventCategory.Action);

            // The speed row follows the action box even while the action panel itself is hidden.
            bool speedCondition = (GetSelectedAction() == EventType.ReachSpeed);
            speedLabel.Visible = speedCondition;
            speedBox.Visible = speedCondition;
            speedBox.Enabled = speedCondition;

            if (category == ActivityEventCategory.Location)
            {
                // Without a position, Save is relabelled "Continue to map"; Ok_Click behaves the
                // same, and the note tells the user that the track is picked after the window
                // closes.
                if (working.Position == null)
                {
                    noteLabel.Text = TrackViewer.catalog.GetString("After clicking 'Continue to map', the window closes. Move around the map as needed, then click the railway track where the event should trigger.");
                    okButton.Text = TrackViewer.catalog.GetString("Continue to map");
                }
                else
                {
                    noteLabel.Text = TrackViewer.catalog.GetString("This event already has a map position. Saving keeps it; use 'Move on map' in the event list to change it.");
                    okButton.Text = TrackViewer.catalog.GetString("Save");
                }
            }
            else if (category == ActivityEventCategory.Action)
            {
                EventType action = GetSelectedAction();
                // Work-order actions get a note pointing to the event list's wagon and siding
                // step; other actions need nothing more.
                if (ActivityEventInfo.IsSupportedWorkOrderAction(action))
                {
                    if (ActivityEventInfo.RequiresSiding(action))
                        noteLabel.Text = TrackViewer.catalog.GetString("Save this condition first. Then use 'Wagons / siding...' in the event list: select the required wagons directly in the map and then click the target siding marker. No UID or siding number is entered manually.");
                    else
                        noteLabel.Text = TrackViewer.catalog.GetString("Save this condition first. Then use 'Wagons / siding...' in the event list and click the required player/static wagons directly in the map. No wagon UID is entered manually.");
                }
                else
                {
                    noteLabel.Text = TrackViewer.catalog.GetString("Nothing is placed on the map. The event triggers automatically when the selected condition is met.");
                }
                okButton.Text = TrackViewer.catalog.GetString("Save");
            }
            else
            {
                noteLabel.Text = TrackViewer.catalog.GetString("Nothing is placed on the map. The event triggers automatically after the entered time has elapsed.");
                okButton.Text = TrackViewer.catalog.GetString("Save");
            }
            // Deferred, because the visibility changes above have not been laid out yet.
            FitWindowSoon();
        }

        private void FitWindowSoon()
        {
            // Before the handle exists BeginInvoke cannot be used; the Shown handler covers the
            // first fit.
            if (!IsHandleCreated || IsDisposed) return;
            // Posted to the message queue, so fitting runs after the current event handler returns
            // and pending layout has happened.
            BeginInvoke(new MethodInvoker(delegate { FitWindowToContent(); }));
        }

        private void FitWindowToContent()
        {
            // The deferred call may arrive after the window has been closed and disposed.
            if (cancelButton == null || cancelButton.IsDisposed || IsDisposed) return;
            PerformLayout();
            // Converts Cancel's bottom edge to client coordinates via screen coordinates and sets
            // the client height 12 pixels below it; the width stays unchanged.
            Point buttonBottom = cancelButton.PointToScreen(new Point(0, cancelButton.Height));
            Point windowBottom = PointToClient(buttonBottom);
            ClientSize = new Size(ClientSize.Width, windowBottom.Y + 12);
            // Re-centres, because the height change moves the window's centre.
            ActivityEventWindowPlacement.CenterOnEventManagerWorkingArea(this);
        }

        private EventType GetSelectedAction()
        {
            ActionChoice choice = actionBox.SelectedItem as ActionChoice;
            // Falls back to AllStops, the first action item, when nothing is selected.
            return choice == null ? EventType.AllStops : choice.Type;
        }

        private TimedSpecialAction GetSelectedTimedSpecialAction()
        {
            TimedSpecialChoice choice = timedSpecialBox.SelectedItem as TimedSpecialChoice;
            return choice == null ? TimedSpecialAction.None : choice.Action;
        }

        private void Ok_Click(object sender, EventArgs e)
        {
            ActivityEventCategory category = GetSelectedCategory();
            // Captured before the working event is overwritten, so a change of action can clear
            // wagons and siding further down.
            EventType previousAction = working.ActionType;
            int time = 0;
            // Time is parsed only for Time events; for other categories it stays 0 and is never
            // written.
            if (category == ActivityEventCategory.Time && !TryParseTime(timeBox.Text, out time))
            {
                MessageBox.Show(this, TrackViewer.catalog.GetString("Enter the time as HH:MM:SS."), Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                timeBox.Focus();
                return;
            }

            // On a category change, the map position is kept only for Location events, and wagons
            // and siding only for Action events.
            if (working.Category != category)
            {
                if (category != ActivityEventCategory.Location) working.Position = null;
                if (category != ActivityEventCategory.Action) { working.Wagons.Clear(); working.SidingId = null; }
            }
            working.Category = category;
            working.Name = nameBox.Text == null ? string.Empty : nameBox.Text.Trim();
            // The activation level is saved even while the advanced section is hidden, keeping the
            // value PopulateValues loaded.
            working.ActivationLevel = (int)activationBox.Value;

            // Only the chosen category's fields are written; the other fields keep whatever the
            // working event already held.
            if (category == ActivityEventCategory.Time)
            {
                working.TimeSeconds = time;
            }
            else if (category == ActivityEventCategory.Location)
            {
                working.RadiusM = (float)radiusBox.Value;
                working.TriggerOnStop = stopBox.Checked;
                TrainChoice train = trainBox.SelectedItem as TrainChoice;
                working.TrainService = train == null ? string.Empty : train.Service;
                // A missing selection saves the player train: an empty service with start time -1.
                working.TrainStartingTime = train == null ? -1 : train.StartTime;
            }
            else
            {
                working.ActionType = GetSelectedAction();
                // Converts km/h to metres per second (90 gives 25); other actions keep their
                // previous SpeedMpS.
                if (working.ActionType == EventType.ReachSpeed) working.SpeedMpS = (float)speedBox.Value / 3.6f;
                // Wagons and siding are cleared only when the action really changed and the new
                // action does not use them.
                if (previousAction != working.ActionType)
                {
                    if (!ActivityEventInfo.RequiresWagons(working.ActionType)) working.Wagons.Clear();
                    if (!ActivityEventInfo.RequiresSiding(working.ActionType)) working.SidingId = null;
                }
            }

            // All three flags are reset first, then at most one is set, and only for Time events,
            // so leaving the Time category clears them.
            working.ShunterFullTestBrake = false;
            working.ShunterSimpleTestBrake = false;
            working.Shunter = false;
            if (category == ActivityEventCategory.Time)
            {
                switch (GetSelectedTimedSpecialAction())
                {
                    case TimedSpecialAction.FullBrakeTest: working.ShunterFullTestBrake = true; break;
                    case TimedSpecialAction.SimpleBrakeTest: working.ShunterSimpleTestBrake = true; break;
                    case TimedSpecialAction.ToggleShunter: working.Shunter = true; break;
                }
            }
            // Result is the working object itself, not a further copy.
            Result = working;
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Accepts exactly three colon-separated integers in invariant culture: hours of 0 or more
        /// without an upper limit, and minutes and seconds from 0 to 59. For example, "01:30:05"
        /// gives 3600 + 1800 + 5 = 5405, while "90:00" fails because it has only two parts.
        /// </summary>
        private static bool TryParseTime(string text, out int seconds)
        {
            seconds = 0;
            if (string.IsNullOrWhiteSpace(text)) return false;
            string[] parts = text.Trim().Split(':');
            if (parts.Length != 3) return false;
            int hours;
            if (!int.TryParse(parts[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out hours) || hours < 0) return false;
            int minutes;
            if (!int.TryParse(parts[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out minutes) || minutes < 0 || minutes > 59) return false;
            int secondsPart;
            if (!int.TryParse(parts[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out secondsPart) || secondsPart < 0 || secondsPart > 59) return false;
            seconds = hours * 3600 + minutes * 60 + secondsPart;
            return true;
        }

        /// <summary>
        /// ToString returns Text, which the ComboBox shows; Service and StartTime identify the
        /// train on saving.
        /// </summary>
        private sealed class TrainChoice
        {
            public string Text;
            public string Service;
            public int StartTime;
            public override string ToString() { return Text; }
        }

        /// <summary>
        /// A display text paired with the EventType it saves as the action condition.
        /// </summary>
        private sealed class ActionChoice
        {
            public string Text;
            public EventType Type;
            public override string ToString() { return Text; }
        }

        /// <summary>
        /// Exactly one of these is saved as a shunter flag on Time events; None saves all three
        /// flags as false.
        /// </summary>
        private enum TimedSpecialAction
        {
            None,
            FullBrakeTest,
            SimpleBrakeTest,
            ToggleShunter
        }

        private sealed class TimedSpecialChoice
        {
            public string Text;
            public TimedSpecialAction Action;
            public override string ToString() { return Text; }
        }
    }
}
