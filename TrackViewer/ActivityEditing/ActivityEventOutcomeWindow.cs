/*
 * Edits the outcome of one activity event: an optional in-game message, whether the activity
 * continues, succeeds or fails (with completion text), and links that activate or change the
 * activation level of other events. The constructor builds the layout and loads the event's
 * outcomes into `working`. It then fills the combo boxes and controls, and copies the outcome link
 * lists into the `links` list, which `RefreshLinks` mirrors row for row into the list view. Add
 * and remove edit only `links`. Save validates the input, writes everything back into `working`,
 * and sets `Result` and `TriggeredTextResult` before closing with OK. The caller reads both
 * properties after the dialog closes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace NORVELIN.TrackViewer.ActivityEditing
{
    internal sealed class ActivityEventOutcomeWindow : Form
    {
        private readonly ActivityDocument document;
        private readonly ActivityEventInfo eventInfo;
        /// <summary>
        /// Outcome object the controls load from and Save writes into. It is a `Clone()` of the
        /// event's outcomes, or a new empty one when the event has none, and becomes `Result` only
        /// if it ends up holding a value.
        /// </summary>
        private readonly ActivityEventOutcomeInfo working;
        private readonly CheckBox showMessageCheck;
        private readonly TextBox messageBox;
        private readonly RadioButton continueRadio;
        private readonly RadioButton successRadio;
        private readonly RadioButton failureRadio;
        private readonly Panel completionPanel;
        private readonly TextBox completionBox;
        private readonly ComboBox targetBox;
        private readonly ComboBox actionBox;
        private readonly Button addLinkButton;
        private readonly Button removeLinkButton;
        private readonly ListView linksList;
        private readonly Label linkHelp;
        private readonly Button saveButton;
        private readonly Button cancelButton;
        /// <summary>
        /// Working set of links, in the same order as the rows of `linksList`.
        /// `RemoveLinkButton_Click` relies on this by using a list view index directly as an index
        /// here. `PopulateValues` loads the links grouped by action (Activate, Increase, Decrease,
        /// Restore), and added links are appended at the end.
        /// </summary>
        private readonly List<OutcomeLinkRow> links = new List<OutcomeLinkRow>();

        /// <summary>
        /// Stays null until Save succeeds. Save sets it to `working`, or to null when `HasAnyValue`
        /// reports nothing set, so null also means "no outcome".
        /// </summary>
        internal ActivityEventOutcomeInfo Result { get; private set; }
        /// <summary>
        /// Set only by Save. For "continue" it keeps the event's existing `TextTriggered` (or an
        /// empty string); for success or failure it is the trimmed completion text. It is returned
        /// separately because it belongs to the event, not to the outcome object.
        /// </summary>
        internal string TriggeredTextResult { get; private set; }

        public ActivityEventOutcomeWindow(ActivityDocument document, ActivityEventInfo eventInfo)
        {
            if (document == null) throw new ArgumentNullException("document");
            if (eventInfo == null) throw new ArgumentNullException("eventInfo");

            this.document = document;
            this.eventInfo = eventInfo;
            // Starting from a new object when `Outcomes` is null lets every later method use
            // `working` without null checks.
            this.working = eventInfo.Outcomes == null
                ? new ActivityEventOutcomeInfo()
                : eventInfo.Outcomes.Clone();

            Text = TrackViewer.catalog.GetString("Activity Editor - event result");
            Width = 780;
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            MinimizeBox = false;
            // Manual placement because the Load handler positions the window through
            // `ActivityEventWindowPlacement` instead.
            StartPosition = FormStartPosition.Manual;
            ShowInTaskbar = true;
            ActivityEditorVisualStyle.Apply(this);

            TableLayoutPanel root = new TableLayoutPanel();
            root.Dock = DockStyle.Top;
            root.AutoSize = true;
            root.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            root.Padding = new Padding(14, 14, 14, 10);
            root.ColumnCount = 1;
            // Six auto-sized rows, from top to bottom: intro text, message group, result group,
            // links group, preservation note and button bar.
            root.RowCount = 6;

            for (int row = 0; row < root.RowCount; row++)
            {
                root.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            }
            Controls.Add(root);

            Label intro = new Label();
            intro.AutoSize = true;
            intro.MaximumSize = new Size(730, 0);
            intro.Text = TrackViewer.catalog.GetString("Choose what should happen when this event is fulfilled. A message, activity result and links to other events can be combined.");
            intro.Margin = new Padding(0, 0, 0, 10);
            ActivityEditorVisualStyle.StyleInfoLabel(intro);
            root.Controls.Add(intro, 0, 0);

            GroupBox messageGroup = new GroupBox();
            messageGroup.Text = TrackViewer.catalog.GetString("Message in game");
            messageGroup.AutoSize = true;
            messageGroup.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            messageGroup.Dock = DockStyle.Top;
            messageGroup.Padding = new Padding(10, 8, 10, 10);
            messageGroup.Margin = new Padding(0, 0, 0, 10);

            TableLayoutPanel messagePanel = new TableLayoutPanel();
            messagePanel.AutoSize = true;
            messagePanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            messagePanel.Dock = DockStyle.Top;
            messagePanel.ColumnCount = 1;
            messagePanel.RowCount = 3;
            messagePanel.Margin = new Padding(0);
            messagePanel.Padding = new Padding(0);
            messagePanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            // The middle row has a fixed 88-pixel height, so the multiline message box, which
            // docks Fill, gets a set height instead of sizing to its text.
            messagePanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 88f));
            messagePanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));

            showMessageCheck = new CheckBox();
            showMessageCheck.AutoSize = true;
            showMessageCheck.Text = TrackViewer.catalog.GetString("Show a message when the event triggers");
            showMessageCheck.Margin = new Padding(2, 2, 2, 6);

            messageBox = new TextBox();
            messageBox.Multiline = true;
            messageBox.ScrollBars = ScrollBars.Vertical;
            messageBox.Dock = DockStyle.Fill;
            messageBox.Margin = new Padding(2, 0, 2, 4);

            Label messageHelp = new Label();
            messageHelp.AutoSize = true;
            messageHelp.MaximumSize = new Size(700, 0);
            messageHelp.Text = TrackViewer.catalog.GetString("This pop-up message is intended mainly for events after which the activity continues. If the event ends the activity, Open Rails shows the completion window instead.");
            messageHelp.ForeColor = SystemColors.GrayText;
            messageHelp.Margin = new Padding(2, 2, 2, 0);

            messagePanel.Controls.Add(showMessageCheck, 0, 0);
            messagePanel.Controls.Add(messageBox, 0, 1);
            messagePanel.Controls.Add(messageHelp, 0, 2);
            messageGroup.Controls.Add(messagePanel);
            root.Controls.Add(messageGroup, 0, 1);

            GroupBox resultGroup = new GroupBox();
            resultGroup.Text = TrackViewer.catalog.GetString("Activity result");
            resultGroup.AutoSize = true;
            resultGroup.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            resultGroup.Dock = DockStyle.Top;
            resultGroup.Padding = new Padding(10, 8, 10, 10);
            resultGroup.Margin = new Padding(0, 0, 0, 10);

            FlowLayoutPanel resultPanel = new FlowLayoutPanel();
            resultPanel.AutoSize = true;
            resultPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            resultPanel.Dock = DockStyle.Top;
            resultPanel.FlowDirection = FlowDirection.TopDown;
            resultPanel.WrapContents = false;
            resultPanel.Margin = new Padding(0);

            continueRadio = new RadioButton();
            continueRadio.AutoSize = true;
            continueRadio.Text = TrackViewer.catalog.GetString("Continue the activity");
            continueRadio.Margin = new Padding(2, 2, 2, 3);

            successRadio = new RadioButton();
            successRadio.AutoSize = true;
            successRadio.Text = TrackViewer.catalog.GetString("Finish the activity successfully");
            successRadio.Margin = new Padding(2, 2, 2, 3);

            failureRadio = new RadioButton();
            failureRadio.AutoSize = true;
            failureRadio.Text = TrackViewer.catalog.GetString("End the activity as failed");
            failureRadio.Margin = new Padding(2, 2, 2, 3);

            // Holds the completion text. It is shown only while success or failure is selected;
            // `UpdateCompletionPanel` toggles it.
            completionPanel = new Panel();
            completionPanel.AutoSize = true;
            completionPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            completionPanel.Width = 710;
            completionPanel.Margin = new Padding(20, 2, 0, 4);

            TableLayoutPanel completionLayout = new TableLayoutPanel();
            completionLayout.AutoSize = true;
            completionLayout.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            completionLayout.Dock = DockStyle.Top;
            completionLayout.ColumnCount = 1;
            completionLayout.RowCount = 3;
            completionLayout.Margin = new Padding(0);
            completionLayout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            // Fixed 64-pixel row for the docked multiline completion box, the same approach as the
            // message panel.
            completionLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 64f));
            completionLayout.RowStyles.Add(new RowStyle(SizeType.AutoSize));

            Label completionLabel = new Label();
            completionLabel.AutoSize = true;
            completionLabel.Text = TrackViewer.catalog.GetString("Text in the completion window:");
            completionLabel.Margin = new Padding(0, 2, 0, 4);

            completionBox = new TextBox();
            completionBox.Multiline = true;
            completionBox.ScrollBars = ScrollBars.Vertical;
            completionBox.Dock = DockStyle.Fill;
            completionBox.Margin = new Padding(0, 0, 4, 4);

            Label completionHelp = new Label();
            completionHelp.AutoSize = true;
            completionHelp.MaximumSize = new Size(680, 0);
            completionHelp.Text = TrackViewer.catalog.GetString("For a failed activity this text is also stored as the ActivityFail value.");
            completionHelp.ForeColor = SystemColors.GrayText;
            completionHelp.Margin = new Padding(0, 2, 0, 0);

            completionLayout.Controls.Add(completionLabel, 0, 0);
            completionLayout.Controls.Add(completionBox, 0, 1);
            completionLayout.Controls.Add(completionHelp, 0, 2);
            completionPanel.Controls.Add(completionLayout);

            resultPanel.Controls.Add(continueRadio);
            resultPanel.Controls.Add(successRadio);
            resultPanel.Controls.Add(failureRadio);
            resultPanel.Controls.Add(completionPanel);
            resultGroup.Controls.Add(resultPanel);
            root.Controls.Add(resultGroup, 0, 2);

            GroupBox linksGroup = new GroupBox();
            linksGroup.Text = TrackViewer.catalog.GetString("Links to other events");
            linksGroup.AutoSize = true;
            linksGroup.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            linksGroup.Dock = DockStyle.Top;
            linksGroup.Padding = new Padding(10, 8, 10, 10);
            linksGroup.Margin = new Padding(0, 0, 0, 10);

            TableLayoutPanel linksPanel = new TableLayoutPanel();
            linksPanel.AutoSize = true;
            linksPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            linksPanel.Dock = DockStyle.Top;
            linksPanel.ColumnCount = 1;
            linksPanel.RowCount = 5;
            linksPanel.Margin = new Padding(0);
            for (int row = 0; row < linksPanel.RowCount; row++)
            {
                linksPanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            }

            linkHelp = new Label();
            linkHelp.AutoSize = true;
            linkHelp.MaximumSize = new Size(700, 0);
            linkHelp.Text = TrackViewer.catalog.GetString("Optionally connect this event to another event. You can activate it or change its activation level.");
            linkHelp.ForeColor = SystemColors.GrayText;
            linkHelp.Margin = new Padding(0, 0, 0, 6);
            linksPanel.Controls.Add(linkHelp, 0, 0);

            TableLayoutPanel addLinkPanel = new TableLayoutPanel();
            addLinkPanel.AutoSize = true;
            addLinkPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            addLinkPanel.Width = 710;
            addLinkPanel.MinimumSize = new Size(710, 0);
            addLinkPanel.ColumnCount = 3;
            addLinkPanel.RowCount = 2;
            addLinkPanel.Margin = new Padding(0, 0, 0, 6);
            // Target and action share the width left over after the 110-pixel button column, in a
            // 48:36 ratio.
            addLinkPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 48f));
            addLinkPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 36f));
            addLinkPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 110f));
            addLinkPanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            addLinkPanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));

            Label targetLabel = new Label();
            targetLabel.Text = TrackViewer.catalog.GetString("Target event:");
            targetLabel.AutoSize = true;
            targetLabel.Margin = new Padding(0, 0, 0, 3);
            addLinkPanel.Controls.Add(targetLabel, 0, 0);

            Label actionLabel = new Label();
            actionLabel.Text = TrackViewer.catalog.GetString("Action:");
            actionLabel.AutoSize = true;
            actionLabel.Margin = new Padding(6, 0, 0, 3);
            addLinkPanel.Controls.Add(actionLabel, 1, 0);

            targetBox = new ComboBox();
            targetBox.Dock = DockStyle.Fill;
            targetBox.DropDownStyle = ComboBoxStyle.DropDownList;
            targetBox.Margin = new Padding(0, 0, 6, 0);

            actionBox = new ComboBox();
            actionBox.Dock = DockStyle.Fill;
            actionBox.DropDownStyle = ComboBoxStyle.DropDownList;
            actionBox.Margin = new Padding(6, 0, 6, 0);

            addLinkButton = new Button();
            addLinkButton.Text = TrackViewer.catalog.GetString("Add link");
            addLinkButton.Width = 100;
            addLinkButton.Height = 28;
            addLinkButton.Margin = new Padding(6, 0, 0, 0);

            addLinkPanel.Controls.Add(targetBox, 0, 1);
            addLinkPanel.Controls.Add(actionBox, 1, 1);
            // Put the explicit button in its own column so it cannot overlap the combo boxes.
            addLinkPanel.Controls.Add(addLinkButton, 2, 1);
            linksPanel.Controls.Add(addLinkPanel, 0, 1);

            // Row i of this list always shows links[i]; only `RefreshLinks` fills it.
            linksList = new ListView();
            linksList.Width = 710;
            linksList.Height = 105;
            linksList.View = View.Details;
            linksList.FullRowSelect = true;
            linksList.HideSelection = false;
            linksList.MultiSelect = false;
            linksList.GridLines = true;
            linksList.BorderStyle = BorderStyle.FixedSingle;
            linksList.Margin = new Padding(0, 0, 0, 6);
            // The two columns total 680 pixels, which fits within the 710-pixel list width.
            linksList.Columns.Add(TrackViewer.catalog.GetString("Target event"), 360);
            linksList.Columns.Add(TrackViewer.catalog.GetString("Action"), 320);
            linksPanel.Controls.Add(linksList, 0, 2);

            FlowLayoutPanel linkButtons = new FlowLayoutPanel();
            linkButtons.AutoSize = true;
            linkButtons.FlowDirection = FlowDirection.LeftToRight;
            linkButtons.WrapContents = false;
            linkButtons.Margin = new Padding(0);

            removeLinkButton = new Button();
            removeLinkButton.Text = TrackViewer.catalog.GetString("Remove link");
            removeLinkButton.Width = 120;
            removeLinkButton.Height = 28;

            linkButtons.Controls.Add(removeLinkButton);
            linksPanel.Controls.Add(linkButtons, 0, 3);

            Label linkNote = new Label();
            linkNote.AutoSize = true;
            linkNote.MaximumSize = new Size(700, 0);
            linkNote.Text = TrackViewer.catalog.GetString("Activation level normally stays at 1. Linked events use the standard Open Rails Activate/Increase/Decrease/Restore outcomes.");
            linkNote.ForeColor = SystemColors.GrayText;
            linkNote.Margin = new Padding(0, 6, 0, 0);
            linksPanel.Controls.Add(linkNote, 0, 4);

            linksGroup.Controls.Add(linksPanel);
            root.Controls.Add(linksGroup, 0, 3);

            Label note = new Label();
            note.AutoSize = true;
            note.MaximumSize = new Size(730, 0);
            note.ForeColor = SystemColors.GrayText;
            note.Text = TrackViewer.catalog.GetString("Any existing sound, weather or waiting-train outcome is preserved and is not changed in this step.");
            note.Margin = new Padding(2, 0, 2, 8);
            root.Controls.Add(note, 0, 4);

            // With RightToLeft flow, Save (added first) sits at the right edge and Cancel to its
            // left.
            FlowLayoutPanel buttons = new FlowLayoutPanel();
            buttons.AutoSize = true;
            buttons.Dock = DockStyle.Fill;
            buttons.FlowDirection = FlowDirection.RightToLeft;
            buttons.WrapContents = false;
            buttons.Margin = new Padding(0, 2, 0, 0);

            saveButton = new Button();
            saveButton.Text = TrackViewer.catalog.GetString("Save");
            saveButton.Width = 110;
            saveButton.Height = 30;

            cancelButton = new Button();
            cancelButton.Text = TrackViewer.catalog.GetString("Cancel");
            cancelButton.Width = 100;
            cancelButton.Height = 30;

            buttons.Controls.Add(saveButton);
            buttons.Controls.Add(cancelButton);
            root.Controls.Add(buttons, 0, 5);
            // Enter clicks Save and Escape clicks Cancel, so both keys go through the same
            // handlers as the buttons.
            AcceptButton = saveButton;
            CancelButton = cancelButton;

            // The combos are filled before `PopulateValues` sets the control states and loads
            // `links`, and `RefreshLinks` then draws those links. The event handlers are attached
            // only afterwards, so the Checked changes made while loading fire none of them.
            PopulateTargets();
            PopulateActions();
            PopulateValues();
            RefreshLinks();
            showMessageCheck.CheckedChanged += delegate
            {
                messageBox.Enabled = showMessageCheck.Checked;
            };
            successRadio.CheckedChanged += delegate { UpdateCompletionPanel(); };
            failureRadio.CheckedChanged += delegate { UpdateCompletionPanel(); };
            addLinkButton.Click += AddLinkButton_Click;
            removeLinkButton.Click += RemoveLinkButton_Click;
            linksList.SelectedIndexChanged += delegate
            {
                removeLinkButton.Enabled = linksList.SelectedIndices.Count == 1;
            };
            saveButton.Click += SaveButton_Click;
            cancelButton.Click += delegate
            {
                DialogResult = DialogResult.Cancel;
                Close();
            };

            // Because no handler ran during loading, the message box enabling and the completion
            // panel visibility are synced here once by hand.
            messageBox.Enabled = showMessageCheck.Checked;
            UpdateCompletionPanel();
            removeLinkButton.Enabled = false;
            // Load centers the window first; Shown then fits its height to the laid-out content,
            // and `FitWindowToContent` recenters it again.
            Load += delegate { ActivityEventWindowPlacement.CenterOnEventManagerWorkingArea(this); };
            Shown += delegate { FitWindowToContent(); };
        }

        /// <summary>
        /// Offers every non-null event except the one being edited, labelled like "ID 7 - Arrive",
        /// or with "(unnamed)" for a blank name. With no candidates, Add link is disabled and the
        /// help text explains why.
        /// </summary>
        private void PopulateTargets()
        {
            targetBox.Items.Clear();
            if (document.Events != null)
            {
                foreach (ActivityEventInfo candidate in document.Events)
                {
                    if (candidate == null || candidate.Id == eventInfo.Id)
                    {
                        continue;
                    }

                    targetBox.Items.Add(new TargetChoice {
                        Id = candidate.Id,
                        Text = "ID " + candidate.Id.ToString(CultureInfo.InvariantCulture) + " - " + (string.IsNullOrWhiteSpace(candidate.Name) ? TrackViewer.catalog.GetString("(unnamed)") : candidate.Name)
                    });
                }
            }

            if (targetBox.Items.Count > 0)
            {
                targetBox.SelectedIndex = 0;
                addLinkButton.Enabled = true;
            }
            else
            {
                addLinkButton.Enabled = false;
                linkHelp.Text = TrackViewer.catalog.GetString("No other event is available. Create another event first if you want to make a link.");
            }
            // The drop-down is widened to at least 320 pixels, or to the longest label if that is
            // wider.
            FitComboDropDown(targetBox, 320);
        }

        /// <summary>
        /// The four entries follow the order of `LinkAction`. Activate is preselected after the
        /// drop-down width has been fitted.
        /// </summary>
        private void PopulateActions()
        {
            actionBox.Items.Clear();
            actionBox.Items.Add(new LinkActionChoice { Action = LinkAction.Activate, Text = TrackViewer.catalog.GetString("Activate event") });
            actionBox.Items.Add(new LinkActionChoice { Action = LinkAction.Increase, Text = TrackViewer.catalog.GetString("Increase activation level") });
            actionBox.Items.Add(new LinkActionChoice { Action = LinkAction.Decrease, Text = TrackViewer.catalog.GetString("Decrease activation level") });
            actionBox.Items.Add(new LinkActionChoice { Action = LinkAction.Restore, Text = TrackViewer.catalog.GetString("Restore activation level") });
            FitComboDropDown(actionBox, 260);
            actionBox.SelectedIndex = 0;
        }

        /// <summary>
        /// Makes the drop-down wide enough for the longest item so labels are not clipped.
        /// </summary>
        private static void FitComboDropDown(ComboBox combo, int minimumWidth)
        {
            // The width starts at the larger of the current width and the minimum, and only grows.
            // For example, with a 200-pixel combo and a minimum of 260, a 250-pixel label plus a
            // 17-pixel scroll bar plus 24 gives 291, which becomes the width.
            int width = Math.Max(combo.Width, minimumWidth);
            foreach (object item in combo.Items)
            {
                // Include the vertical scroll bar and a small margin so the last characters remain visible.
                int preferred = TextRenderer.MeasureText(item == null ? string.Empty : item.ToString(), combo.Font).Width + SystemInformation.VerticalScrollBarWidth + 24;
                if (preferred > width)
                {
                    width = preferred;
                }
            }
            combo.DropDownWidth = width;
        }

        /// <summary>
        /// Loads `working` and the event into the controls. The message is checked only for
        /// non-blank text, and the completion box prefers the event's `TextTriggered`, falling back
        /// to `ActivityFail` and then to empty.
        /// </summary>
        private void PopulateValues()
        {
            showMessageCheck.Checked = !string.IsNullOrWhiteSpace(working.DisplayMessage);
            messageBox.Text = working.DisplayMessage ?? string.Empty;
            completionBox.Text = string.IsNullOrWhiteSpace(eventInfo.TextTriggered) ? working.ActivityFail ?? string.Empty : eventInfo.TextTriggered;

            // Success takes precedence if both success and a fail text are set. Failure needs a
            // non-blank `ActivityFail`; anything else means continue.
            if (working.ActivitySuccess)
            {
                successRadio.Checked = true;
            }
            else if (!string.IsNullOrWhiteSpace(working.ActivityFail))
            {
                failureRadio.Checked = true;
            }
            else
            {
                continueRadio.Checked = true;
            }

            // Entries are copied as stored, so any repeats in the source lists are kept; the
            // duplicate check in `AddLinkButton_Click` applies only to new links.
            foreach (int target in working.ActivateList)
            {
                links.Add(new OutcomeLinkRow { TargetId = target, Action = LinkAction.Activate });
            }
            foreach (int target in working.IncActLevelList)
            {
                links.Add(new OutcomeLinkRow { TargetId = target, Action = LinkAction.Increase });
            }
            foreach (int target in working.DecActLevelList)
            {
                links.Add(new OutcomeLinkRow { TargetId = target, Action = LinkAction.Decrease });
            }
            foreach (int target in working.RestoreActLevelList)
            {
                links.Add(new OutcomeLinkRow { TargetId = target, Action = LinkAction.Restore });
            }
        }

        /// <summary>
        /// Appends one link from the two combo selections. Both must be selected. The same target
        /// may appear with different actions, but the same target and action pair is rejected.
        /// </summary>
        private void AddLinkButton_Click(object sender, EventArgs e)
        {
            TargetChoice target = targetBox.SelectedItem as TargetChoice;
            LinkActionChoice action = actionBox.SelectedItem as LinkActionChoice;
            if (target == null || action == null)
            {
                MessageBox.Show(this, TrackViewer.catalog.GetString("Select a target event and an action."), Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            if (links.Any(item => item.TargetId == target.Id && item.Action == action.Action))
            {
                MessageBox.Show(this, TrackViewer.catalog.GetString("This link already exists."), Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            links.Add(new OutcomeLinkRow { TargetId = target.Id, Action = action.Action });
            // The list view is rebuilt, and the window is refit after the click finishes, since a
            // new row can change the layout.
            RefreshLinks();
            FitWindowSoon();
        }

        /// <summary>
        /// Removes the selected link. The list view index is valid for `links` because
        /// `RefreshLinks` builds rows in list order; the range check only guards against a
        /// mismatch.
        /// </summary>
        private void RemoveLinkButton_Click(object sender, EventArgs e)
        {
            if (linksList.SelectedIndices.Count != 1)
            {
                return;
            }

            int selected = linksList.SelectedIndices[0];
            if (selected < 0 || selected >= links.Count)
            {
                return;
            }

            links.RemoveAt(selected);
            RefreshLinks();
        }

        /// <summary>
        /// Rebuilds every row from `links`, with BeginUpdate/EndUpdate holding redraws until all
        /// rows are added. Clearing the items also clears the selection, so Remove link ends up
        /// disabled.
        /// </summary>
        private void RefreshLinks()
        {
            linksList.BeginUpdate();
            linksList.Items.Clear();
            foreach (OutcomeLinkRow link in links)
            {
                ListViewItem item = new ListViewItem(GetTargetText(link.TargetId));
                item.SubItems.Add(GetActionText(link.Action));
                linksList.Items.Add(item);
            }
            linksList.EndUpdate();
            removeLinkButton.Enabled = linksList.SelectedIndices.Count == 1;
        }

        /// <summary>
        /// Resolves an id to its label, for example "ID 7 - Arrive". Links whose target is no
        /// longer in the document are still shown, as "(missing event)", and are still saved.
        /// </summary>
        private string GetTargetText(int id)
        {
            ActivityEventInfo target = document.Events == null ? null : document.Events.FirstOrDefault(item => item != null && item.Id == id);
            return target == null
                ? "ID " + id.ToString(CultureInfo.InvariantCulture) + " - " + TrackViewer.catalog.GetString("(missing event)")
                : "ID " + id.ToString(CultureInfo.InvariantCulture) + " - " + (string.IsNullOrWhiteSpace(target.Name) ? TrackViewer.catalog.GetString("(unnamed)") : target.Name);
        }

        /// <summary>
        /// The default branch covers Activate, matching the default in `SaveButton_Click`.
        /// </summary>
        private static string GetActionText(LinkAction action)
        {
            switch (action)
            {
                case LinkAction.Increase:
                    return TrackViewer.catalog.GetString("Increase activation level");
                case LinkAction.Decrease:
                    return TrackViewer.catalog.GetString("Decrease activation level");
                case LinkAction.Restore:
                    return TrackViewer.catalog.GetString("Restore activation level");
                default:
                    return TrackViewer.catalog.GetString("Activate event");
            }
        }

        /// <summary>
        /// Hooked to the success and failure radios only. Choosing continue unchecks one of them,
        /// which fires this handler too, so the panel also hides then. The window is refit because
        /// the panel's visibility changes the content height.
        /// </summary>
        private void UpdateCompletionPanel()
        {
            completionPanel.Visible = successRadio.Checked || failureRadio.Checked;
            FitWindowSoon();
        }

        private void SaveButton_Click(object sender, EventArgs e)
        {
            // A checked message must have text, and a failure must have completion text. Success
            // may have empty completion text.
            if (showMessageCheck.Checked && string.IsNullOrWhiteSpace(messageBox.Text))
            {
                MessageBox.Show(this, TrackViewer.catalog.GetString("Enter the message text or turn off 'Show a message'."), Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                messageBox.Focus();
                return;
            }

            if (failureRadio.Checked && string.IsNullOrWhiteSpace(completionBox.Text))
            {
                MessageBox.Show(this, TrackViewer.catalog.GetString("Enter the text for the failed activity completion window."), Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                completionBox.Focus();
                return;
            }

            // Unchecked message or non-failure results store empty strings, not the old values, so
            // the earlier text is cleared.
            working.DisplayMessage = showMessageCheck.Checked ? messageBox.Text.Trim() : string.Empty;
            working.ActivitySuccess = successRadio.Checked;
            working.ActivityFail = failureRadio.Checked ? completionBox.Text.Trim() : string.Empty;
            // For continue, the hidden completion box is ignored and the event's existing text is
            // kept. For example, a failure with "  Too late " gives `ActivityFail` and
            // `TriggeredTextResult` both equal to "Too late".
            TriggeredTextResult = !successRadio.Checked && !failureRadio.Checked ? eventInfo.TextTriggered ?? string.Empty : completionBox.Text.Trim();

            // The four link lists are cleared and refilled from `links`, so removed links
            // disappear and the list order follows the rows shown.
            working.ActivateList.Clear();
            working.IncActLevelList.Clear();
            working.DecActLevelList.Clear();
            working.RestoreActLevelList.Clear();
            foreach (OutcomeLinkRow link in links)
            {
                switch (link.Action)
                {
                    case LinkAction.Increase:
                        working.IncActLevelList.Add(link.TargetId);
                        break;
                    case LinkAction.Decrease:
                        working.DecActLevelList.Add(link.TargetId);
                        break;
                    case LinkAction.Restore:
                        working.RestoreActLevelList.Add(link.TargetId);
                        break;
                    default:
                        working.ActivateList.Add(link.TargetId);
                        break;
                }
            }

            // An outcome with nothing set is reported as null rather than as an empty object.
            Result = working.HasAnyValue ? working : null;
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Layout changes while handling the button are safer after Windows Forms
        /// has finished the current click and layout pass.
        /// </summary>
        private void FitWindowSoon()
        {
            // `BeginInvoke` needs a window handle, so this does nothing before the handle exists
            // or after disposal. Before the handle exists, the Shown handler does the fitting
            // instead.
            if (!IsHandleCreated || IsDisposed)
            {
                return;
            }

            // Queues the fit on the message loop so it runs after the current event handler has
            // returned.
            BeginInvoke((MethodInvoker)delegate { FitWindowToContent(); });
        }

        /// <summary>
        /// Fit the window directly under the visible content so no panel
        /// can be clipped after dynamic layout changes.
        /// </summary>
        private void FitWindowToContent()
        {
            // Skips fitting while the window or the Cancel button is being disposed, when their
            // positions can no longer be measured.
            if (cancelButton == null || cancelButton.IsDisposed || IsDisposed)
            {
                return;
            }

            // Forces a layout pass so the button's position reflects any panel just shown or
            // hidden.
            PerformLayout();

            // Use screen coordinates to avoid client/container offset mistakes.
            Point bottomScreen = cancelButton.PointToScreen(new Point(0, cancelButton.Height));
            Point bottomClient = PointToClient(bottomScreen);
            // Only the height changes. For example, a Cancel bottom edge at client y 640 gives a
            // client height of 652, leaving a 12-pixel margin.
            ClientSize = new Size(ClientSize.Width, bottomClient.Y + 12);
            ActivityEventWindowPlacement.CenterOnEventManagerWorkingArea(this);
        }

        /// <summary>
        /// The order matches the entries added in `PopulateActions`.
        /// </summary>
        private enum LinkAction
        {
            Activate,
            Increase,
            Decrease,
            Restore
        }

        /// <summary>
        /// Combo item for a target event; `ToString` supplies the text the ComboBox displays, and
        /// `Id` is read back when a link is added.
        /// </summary>
        private sealed class TargetChoice
        {
            public int Id;
            public string Text;

            public override string ToString()
            {
                return Text;
            }
        }

        /// <summary>
        /// Combo item pairing an action with its localized label, displayed through `ToString`.
        /// </summary>
        private sealed class LinkActionChoice
        {
            public LinkAction Action;
            public string Text;

            public override string ToString()
            {
                return Text;
            }
        }

        /// <summary>
        /// One link row: the target event id and what to do to it. It is converted to the matching
        /// outcome list on Save.
        /// </summary>
        private sealed class OutcomeLinkRow
        {
            public int TargetId;
            public LinkAction Action;
        }
    }
}
