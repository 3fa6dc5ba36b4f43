/*
 * A dialog that edits the sound and weather outcome of a single activity event. The constructor
 * takes the event from the controller, places its outcomes (through Clone, or a new empty object
 * when there are none) in `working`, and builds the controls. PopulateValues then copies `working`
 * into the controls. Edits stay in `working` and the control state until Save checks them, writes
 * them back into `working` and passes them to CommitEventSoundWeather. Picking a fixed sound place
 * on the map is started and cancelled through the controller. SetMapSelectionStatus and
 * SetSoundLocation are the internal entry points that report that selection's progress and result
 * back to this window.
 */
using Norvelin.Formats.Msts;
using NORVELIN.Common;
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

namespace NORVELIN.TrackViewer.ActivityEditing
{
    /// <summary>
    /// Fixed-size form with one column of five auto-sized rows: the intro text, the sound group,
    /// the weather group, the status line and the Save/Cancel buttons.
    /// </summary>
    internal sealed class ActivityEventSoundWeatherWindow : Form
    {
        /// <summary>
        /// Supplies the event, starts and cancels map selection, receives the commit and is told
        /// when the window closes.
        /// </summary>
        private readonly ActivityEditorController controller;
        /// <summary>
        /// Index of the edited event. It is checked against the controller in the constructor and
        /// passed unchanged to every controller call.
        /// </summary>
        private readonly int eventIndex;
        /// <summary>
        /// Working outcome object that every edit in this window reads and writes. Save hands it to
        /// the controller as a whole.
        /// </summary>
        private readonly ActivityEventOutcomeInfo working;
        /// <summary>
        /// Full path from the file dialog. It stays null until the user browses, so a save that
        /// keeps an existing sound passes null, and Remove sound resets it to null.
        /// </summary>
        private string selectedSoundSourcePath;

        private readonly CheckBox soundEnabled;
        private readonly TextBox soundFileBox;
        private readonly Button browseSoundButton;
        private readonly ComboBox soundTypeBox;
        /// <summary>
        /// Holds the location text, the map button and the help line. It is visible only when sound
        /// is enabled and the type is Location.
        /// </summary>
        private readonly Panel soundLocationPanel;
        private readonly Label soundLocationValue;
        private readonly Button selectSoundLocationButton;
        private readonly Button clearSoundButton;

        private readonly CheckBox weatherEnabled;
        private readonly CheckBox overcastEnabled;
        private readonly NumericUpDown overcastValue;
        private readonly NumericUpDown overcastTime;
        private readonly CheckBox fogEnabled;
        private readonly NumericUpDown fogValue;
        private readonly NumericUpDown fogTime;
        private readonly CheckBox precipitationEnabled;
        private readonly NumericUpDown precipitationValue;
        private readonly ComboBox precipitationType;
        private readonly NumericUpDown precipitationTime;

        private readonly Label statusLabel;
        private readonly Button saveButton;
        private readonly Button cancelButton;

        /// <summary>
        /// Read-only index of the event this window edits. It is fixed at construction.
        /// </summary>
        internal int EventIndex
        {
            get { return eventIndex; }
        }

        /// <summary>
        /// Throws ArgumentNullException for a null controller and ArgumentOutOfRangeException when
        /// GetEventForUi returns no event for the index.
        /// </summary>
        public ActivityEventSoundWeatherWindow(ActivityEditorController controller, int eventIndex)
        {
            if (controller == null)
                throw new ArgumentNullException("controller");

            ActivityEventInfo eventInfo = controller.GetEventForUi(eventIndex);
            if (eventInfo == null)
                throw new ArgumentOutOfRangeException("eventIndex");

            this.controller = controller;
            this.eventIndex = eventIndex;
            // Without existing outcomes, editing starts from a fresh outcome object, so Sound and
            // WeatherChange begin unset and both checkboxes load unchecked.
            working = eventInfo.Outcomes != null ? eventInfo.Outcomes.Clone() : new ActivityEventOutcomeInfo();

            Text = TrackViewer.catalog.GetString("Activity Editor - sound and weather");
            Width = 820;
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            MinimizeBox = false;
            StartPosition = FormStartPosition.Manual;
            ShowInTaskbar = true;
            ActivityEditorVisualStyle.Apply(this);

            TableLayoutPanel layout = new TableLayoutPanel();
            layout.Dock = DockStyle.Top;
            layout.AutoSize = true;
            layout.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            layout.Padding = new Padding(14, 14, 14, 10);
            layout.ColumnCount = 1;
            layout.RowCount = 5;
            // Every row is AutoSize, so the form's height follows its content. FitWindowToContent
            // relies on this when it measures the buttons.
            for (int i = 0; i < layout.RowCount; i++)
                layout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            Controls.Add(layout);

            Label info = new Label();
            info.AutoSize = true;
            info.MaximumSize = new Size(770, 0);
            info.Text = TrackViewer.catalog.GetString("Choose an optional WAV sound or a dynamic weather change for this event. The editor writes the standard Open Rails outcome syntax; no file paths or coordinates have to be entered manually.");
            info.Margin = new Padding(0, 0, 0, 10);
            ActivityEditorVisualStyle.StyleInfoLabel(info);
            layout.Controls.Add(info, 0, 0);

            GroupBox soundBox = new GroupBox();
            soundBox.Text = TrackViewer.catalog.GetString("WAV sound");
            soundBox.AutoSize = true;
            soundBox.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            soundBox.Dock = DockStyle.Top;
            soundBox.Padding = new Padding(10);
            soundBox.Margin = new Padding(0, 0, 0, 10);

            // Three columns: labels, a stretching middle column for the file box and the type
            // list, and the Browse button.
            TableLayoutPanel sound = new TableLayoutPanel();
            sound.Dock = DockStyle.Top;
            sound.AutoSize = true;
            sound.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            sound.ColumnCount = 3;
            sound.RowCount = 5;
            sound.Margin = new Padding(0);
            sound.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            sound.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            sound.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            for (int i = 0; i < sound.RowCount; i++)
                sound.RowStyles.Add(new RowStyle(SizeType.AutoSize));

            soundEnabled = new CheckBox();
            soundEnabled.AutoSize = true;
            soundEnabled.Text = TrackViewer.catalog.GetString("Play a WAV sound when the event triggers");
            soundEnabled.Margin = new Padding(2, 2, 2, 8);
            sound.Controls.Add(soundEnabled, 0, 0);
            sound.SetColumnSpan(soundEnabled, 3);

            Label fileLabel = new Label();
            fileLabel.AutoSize = true;
            fileLabel.Text = TrackViewer.catalog.GetString("Sound file:");
            fileLabel.Margin = new Padding(2, 6, 8, 2);
            sound.Controls.Add(fileLabel, 0, 1);
            soundFileBox = new TextBox();
            // Read-only because the file name can only come from the file dialog or the loaded
            // outcome, and Save checks only this text.
            soundFileBox.ReadOnly = true;
            soundFileBox.Dock = DockStyle.Fill;
            soundFileBox.Margin = new Padding(0, 2, 6, 4);
            browseSoundButton = new Button();
            browseSoundButton.Text = TrackViewer.catalog.GetString("Browse...");
            browseSoundButton.Width = 105;
            browseSoundButton.Height = 28;
            browseSoundButton.Margin = new Padding(0, 0, 0, 4);
            sound.Controls.Add(soundFileBox, 1, 1);
            sound.Controls.Add(browseSoundButton, 2, 1);

            Label typeLabel = new Label();
            typeLabel.AutoSize = true;
            typeLabel.Text = TrackViewer.catalog.GetString("Play as:");
            typeLabel.Margin = new Padding(2, 6, 8, 2);
            sound.Controls.Add(typeLabel, 0, 2);
            soundTypeBox = new ComboBox();
            soundTypeBox.DropDownStyle = ComboBoxStyle.DropDownList;
            soundTypeBox.Width = 300;
            soundTypeBox.Margin = new Padding(0, 2, 6, 4);
            // Each item pairs a sound file type with its display text. SelectSoundType and
            // SelectedSoundType map between the two, and the first item is the fallback.
            soundTypeBox.Items.Add(new SoundTypeChoice(NORVELINActSoundFileTypes.Everywhere, TrackViewer.catalog.GetString("On-board announcement")));
            soundTypeBox.Items.Add(new SoundTypeChoice(NORVELINActSoundFileTypes.Cab, TrackViewer.catalog.GetString("Driver's cab")));
            soundTypeBox.Items.Add(new SoundTypeChoice(NORVELINActSoundFileTypes.Pass, TrackViewer.catalog.GetString("Passenger view")));
            soundTypeBox.Items.Add(new SoundTypeChoice(NORVELINActSoundFileTypes.Ground, TrackViewer.catalog.GetString("At the train")));
            soundTypeBox.Items.Add(new SoundTypeChoice(NORVELINActSoundFileTypes.Location, TrackViewer.catalog.GetString("Fixed place on the map")));
            // Widens only the drop-down list, not the closed box, so longer translated labels are
            // not cut off.
            FitComboDropDown(soundTypeBox, 300);
            sound.Controls.Add(soundTypeBox, 1, 2);
            sound.SetColumnSpan(soundTypeBox, 2);

            soundLocationPanel = new Panel();
            soundLocationPanel.AutoSize = true;
            soundLocationPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            soundLocationPanel.Dock = DockStyle.Top;
            soundLocationPanel.Margin = new Padding(0, 2, 0, 2);
            TableLayoutPanel locationLayout = new TableLayoutPanel();
            locationLayout.AutoSize = true;
            locationLayout.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            locationLayout.Dock = DockStyle.Top;
            locationLayout.ColumnCount = 2;
            locationLayout.RowCount = 2;
            locationLayout.Margin = new Padding(0);
            locationLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            locationLayout.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            soundLocationValue = new Label();
            soundLocationValue.AutoSize = true;
            soundLocationValue.Margin = new Padding(2, 6, 8, 4);
            soundLocationValue.MaximumSize = new Size(560, 0);
            selectSoundLocationButton = new Button();
            selectSoundLocationButton.Text = TrackViewer.catalog.GetString("Select place on map...");
            selectSoundLocationButton.Width = 175;
            selectSoundLocationButton.Height = 30;
            Label mapHelp = new Label();
            mapHelp.AutoSize = true;
            mapHelp.MaximumSize = new Size(700, 0);
            mapHelp.ForeColor = SystemColors.GrayText;
            mapHelp.Text = TrackViewer.catalog.GetString("After pressing the button, move around the map and click the railway track near the place where the sound should come from. Right-click cancels selection.");
            mapHelp.Margin = new Padding(2, 2, 2, 2);
            locationLayout.Controls.Add(soundLocationValue, 0, 0);
            locationLayout.Controls.Add(selectSoundLocationButton, 1, 0);
            locationLayout.Controls.Add(mapHelp, 0, 1);
            locationLayout.SetColumnSpan(mapHelp, 2);
            soundLocationPanel.Controls.Add(locationLayout);
            sound.Controls.Add(soundLocationPanel, 0, 3);
            sound.SetColumnSpan(soundLocationPanel, 3);

            FlowLayoutPanel soundButtons = new FlowLayoutPanel();
            soundButtons.AutoSize = true;
            soundButtons.FlowDirection = FlowDirection.LeftToRight;
            soundButtons.WrapContents = false;
            soundButtons.Dock = DockStyle.Top;
            soundButtons.Margin = new Padding(0, 2, 0, 0);
            clearSoundButton = new Button();
            clearSoundButton.Text = TrackViewer.catalog.GetString("Remove sound");
            clearSoundButton.Width = 125;
            clearSoundButton.Height = 28;
            soundButtons.Controls.Add(clearSoundButton);
            sound.Controls.Add(soundButtons, 0, 4);
            sound.SetColumnSpan(soundButtons, 3);
            soundBox.Controls.Add(sound);
            layout.Controls.Add(soundBox, 0, 1);

            GroupBox weatherBox = new GroupBox();
            weatherBox.Text = TrackViewer.catalog.GetString("Weather change");
            weatherBox.AutoSize = true;
            weatherBox.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            weatherBox.Dock = DockStyle.Top;
            weatherBox.Padding = new Padding(10);
            weatherBox.Margin = new Padding(0, 0, 0, 10);

            // Four columns: value checkbox, value with unit, the "transition (s):" label, and the
            // time box, which stretches.
            TableLayoutPanel weather = new TableLayoutPanel();
            weather.Dock = DockStyle.Top;
            weather.AutoSize = true;
            weather.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            weather.ColumnCount = 4;
            weather.RowCount = 5;
            weather.Margin = new Padding(0);
            weather.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            weather.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            weather.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            weather.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            for (int i = 0; i < weather.RowCount; i++)
                weather.RowStyles.Add(new RowStyle(SizeType.AutoSize));

            weatherEnabled = new CheckBox();
            weatherEnabled.AutoSize = true;
            weatherEnabled.Text = TrackViewer.catalog.GetString("Change weather when the event triggers");
            weatherEnabled.Margin = new Padding(2, 2, 2, 8);
            weather.Controls.Add(weatherEnabled, 0, 0);
            weather.SetColumnSpan(weatherEnabled, 4);

            overcastEnabled = new CheckBox();
            overcastEnabled.AutoSize = true;
            overcastEnabled.Text = TrackViewer.catalog.GetString("Cloudiness");
            overcastEnabled.Margin = new Padding(2, 6, 8, 4);
            // Cloudiness is edited as a whole percent from 0 to 100. It is stored as a fraction,
            // so 35 % is saved as 0.35.
            overcastValue = MakeNumeric(0, 100, 0, 1);
            // Transition times run from 0 to 7200 seconds, with a default of 30. Zero applies the
            // change at once.
            overcastTime = MakeNumeric(0, 7200, 30, 1);
            weather.Controls.Add(overcastEnabled, 0, 1);
            weather.Controls.Add(WrapWithSuffix(overcastValue, "%"), 1, 1);
            weather.Controls.Add(new Label { AutoSize = true, Text = TrackViewer.catalog.GetString("transition (s):"), Margin = new Padding(10, 7, 4, 2) }, 2, 1);
            weather.Controls.Add(overcastTime, 3, 1);

            fogEnabled = new CheckBox();
            fogEnabled.AutoSize = true;
            fogEnabled.Text = TrackViewer.catalog.GetString("Fog visibility");
            fogEnabled.Margin = new Padding(2, 6, 8, 4);
            // Fog visibility in metres, from 10 to 100000, with a default of 1000. It is stored
            // without scaling.
            fogValue = MakeNumeric(10, 100000, 1000, 1);
            fogTime = MakeNumeric(0, 7200, 30, 1);
            weather.Controls.Add(fogEnabled, 0, 2);
            weather.Controls.Add(WrapWithSuffix(fogValue, "m"), 1, 2);
            weather.Controls.Add(new Label { AutoSize = true, Text = TrackViewer.catalog.GetString("transition (s):"), Margin = new Padding(10, 7, 4, 2) }, 2, 2);
            weather.Controls.Add(fogTime, 3, 2);

            precipitationEnabled = new CheckBox();
            precipitationEnabled.AutoSize = true;
            precipitationEnabled.Text = TrackViewer.catalog.GetString("Precipitation");
            precipitationEnabled.Margin = new Padding(2, 6, 8, 4);
            precipitationValue = MakeNumeric(0, 100, 0, 1);
            precipitationType = new ComboBox();
            precipitationType.DropDownStyle = ComboBoxStyle.DropDownList;
            precipitationType.Width = 110;
            precipitationType.Margin = new Padding(8, 2, 4, 4);
            precipitationType.Items.Add(TrackViewer.catalog.GetString("Rain"));
            precipitationType.Items.Add(TrackViewer.catalog.GetString("Snow"));
            FitComboDropDown(precipitationType, 110);
            // Rain is the default. PopulateValues switches to Snow only when it loads a stored
            // liquidity.
            precipitationType.SelectedIndex = 0;
            FlowLayoutPanel precipitationPanel = new FlowLayoutPanel();
            precipitationPanel.AutoSize = true;
            precipitationPanel.FlowDirection = FlowDirection.LeftToRight;
            precipitationPanel.WrapContents = false;
            precipitationPanel.Margin = new Padding(0);
            precipitationPanel.Controls.Add(precipitationValue);
            precipitationPanel.Controls.Add(new Label { AutoSize = true, Text = "%", Margin = new Padding(2, 7, 0, 0) });
            precipitationPanel.Controls.Add(precipitationType);
            precipitationTime = MakeNumeric(0, 7200, 30, 1);
            weather.Controls.Add(precipitationEnabled, 0, 3);
            weather.Controls.Add(precipitationPanel, 1, 3);
            weather.Controls.Add(new Label { AutoSize = true, Text = TrackViewer.catalog.GetString("transition (s):"), Margin = new Padding(10, 7, 4, 2) }, 2, 3);
            weather.Controls.Add(precipitationTime, 3, 3);

            Label weatherHelp = new Label();
            weatherHelp.AutoSize = true;
            weatherHelp.MaximumSize = new Size(730, 0);
            weatherHelp.ForeColor = SystemColors.GrayText;
            weatherHelp.Text = TrackViewer.catalog.GetString("Only the checked weather values are changed. A transition time of 0 applies the target immediately. Existing advanced fog parameters are preserved when reopening an activity.");
            weatherHelp.Margin = new Padding(2, 4, 2, 2);
            weather.Controls.Add(weatherHelp, 0, 4);
            weather.SetColumnSpan(weatherHelp, 4);
            weatherBox.Controls.Add(weather);
            layout.Controls.Add(weatherBox, 0, 2);

            statusLabel = new Label();
            statusLabel.AutoSize = true;
            statusLabel.MaximumSize = new Size(770, 0);
            statusLabel.ForeColor = SystemColors.GrayText;
            statusLabel.Text = TrackViewer.catalog.GetString("Ready.");
            statusLabel.Margin = new Padding(2, 0, 2, 8);
            layout.Controls.Add(statusLabel, 0, 3);

            FlowLayoutPanel buttons = new FlowLayoutPanel();
            buttons.AutoSize = true;
            buttons.Dock = DockStyle.Fill;
            // Right-to-left flow puts the first-added Save button at the far right, with Cancel to
            // its left.
            buttons.FlowDirection = FlowDirection.RightToLeft;
            buttons.WrapContents = false;
            buttons.Margin = new Padding(0);
            saveButton = new Button();
            saveButton.Text = TrackViewer.catalog.GetString("Save");
            saveButton.Width = 110;
            saveButton.Height = 30;
            cancelButton = new Button();
            cancelButton.Text = TrackViewer.catalog.GetString("Cancel");
            cancelButton.Width = 110;
            cancelButton.Height = 30;
            buttons.Controls.Add(saveButton);
            buttons.Controls.Add(cancelButton);
            layout.Controls.Add(buttons, 0, 4);

            // Values are loaded before any handler is attached, so setting Checked and
            // SelectedIndex here fires none of the handlers. The three calls that follow set the
            // enabled state and location text explicitly.
            PopulateValues();
            UpdateSoundControls();
            UpdateWeatherControls();
            RefreshSoundLocationText();

            // Showing or hiding controls changes the content height, so the window is resized
            // after the layout has caught up.
            soundEnabled.CheckedChanged += delegate
            {
                UpdateSoundControls();
                FitWindowSoon();
            };
            // The type decides whether the location panel is shown, so the panel, its text and the
            // window height are refreshed.
            soundTypeBox.SelectedIndexChanged += delegate
            {
                UpdateSoundControls();
                RefreshSoundLocationText();
                FitWindowSoon();
            };
            browseSoundButton.Click += BrowseSoundButton_Click;
            // Only starts the selection. The chosen point arrives later through SetSoundLocation,
            // and progress through SetMapSelectionStatus.
            selectSoundLocationButton.Click += delegate { controller.BeginEventSoundLocationSelection(eventIndex); };
            // Clears the path, the shown name and the whole Sound object, including any map
            // position. When sound was enabled, unchecking it fires CheckedChanged, which disables
            // the sound controls again.
            clearSoundButton.Click += delegate
            {
                selectedSoundSourcePath = null;
                soundFileBox.Text = string.Empty;
                working.Sound = null;
                soundEnabled.Checked = false;
                RefreshSoundLocationText();
            };
            weatherEnabled.CheckedChanged += delegate
            {
                UpdateWeatherControls();
                FitWindowSoon();
            };
            // The three per-value checkboxes only enable or disable their own inputs, which does
            // not change the layout height, so they do not resize the window.
            overcastEnabled.CheckedChanged += delegate { UpdateWeatherControls(); };
            fogEnabled.CheckedChanged += delegate { UpdateWeatherControls(); };
            precipitationEnabled.CheckedChanged += delegate { UpdateWeatherControls(); };
            saveButton.Click += SaveButton_Click;
            // Cancels any running map selection before closing. Changes held in `working` are
            // dropped because nothing is committed.
            cancelButton.Click += delegate
            {
                controller.CancelEventSoundLocationSelection(false);
                Close();
            };
            // Lets the controller release its reference to this window whenever it closes, whether
            // by Save, Cancel or the title bar.
            FormClosed += delegate { controller.ActivityEventSoundWeatherWindowClosed(this); };
            Load += delegate { ActivityEventWindowPlacement.CenterOnEventManagerWorkingArea(this); };
            // The first fit waits for Shown, when the handle exists and the controls have laid
            // out.
            Shown += delegate { FitWindowToContent(); };
        }

        /// <summary>
        /// The object initializer sets Minimum and Maximum before Value. NumericUpDown throws when
        /// Value is outside its current range, so setting 1000 for fog before Maximum 100000 would
        /// fail against the default maximum of 100. The clamp keeps a bad default inside the range.
        /// </summary>
        private static NumericUpDown MakeNumeric(decimal min, decimal max, decimal value, decimal increment)
        {
            return new NumericUpDown
            {
                Minimum = min,
                Maximum = max,
                Value = Math.Min(max, Math.Max(min, value)),
                Increment = increment,
                Width = 105,
                ThousandsSeparator = true,
                Margin = new Padding(0, 2, 0, 4)
            };
        }

        /// <summary>
        /// Puts a unit label, such as "%" or "m", to the right of the control inside a panel that
        /// does not wrap. The panel goes into the grid cell.
        /// </summary>
        private static Control WrapWithSuffix(Control value, string suffix)
        {
            FlowLayoutPanel panel = new FlowLayoutPanel();
            panel.AutoSize = true;
            panel.FlowDirection = FlowDirection.LeftToRight;
            panel.WrapContents = false;
            panel.Margin = new Padding(0);
            panel.Controls.Add(value);
            panel.Controls.Add(new Label { AutoSize = true, Text = suffix, Margin = new Padding(3, 7, 0, 0) });
            return panel;
        }

        /// <summary>
        /// Widens the drop-down until its longest item text fits, adding room for a scroll bar and
        /// 24 pixels. It never goes below the combo's width or the given minimum. For example, a
        /// 250-pixel label with a 17-pixel scroll bar needs 291 pixels and stays at the minimum of
        /// 300, while a 290-pixel label would raise it to 331.
        /// </summary>
        private static void FitComboDropDown(ComboBox combo, int minimumWidth)
        {
            int width = Math.Max(combo.Width, minimumWidth);
            foreach (object item in combo.Items)
            {
                string itemText = item != null ? item.ToString() : string.Empty;
                int neededWidth = TextRenderer.MeasureText(itemText, combo.Font).Width + SystemInformation.VerticalScrollBarWidth + 24;
                if (neededWidth > width)
                    width = neededWidth;
            }
            combo.DropDownWidth = width;
        }

        /// <summary>
        /// Copies `working` into the controls. A sound with type None loads as the first type,
        /// Everywhere. Each weather value counts as set only when it is 0 or above, since negative
        /// values mark it unchanged. Boxes whose values are unset keep their defaults.
        /// </summary>
        private void PopulateValues()
        {
            if (working.Sound != null)
            {
                soundEnabled.Checked = true;
                soundFileBox.Text = working.Sound.FileName ?? string.Empty;
                SelectSoundType(working.Sound.Type == NORVELINActSoundFileTypes.None ? NORVELINActSoundFileTypes.Everywhere : working.Sound.Type);
            }
            else
            {
                soundEnabled.Checked = false;
                SelectSoundType(NORVELINActSoundFileTypes.Everywhere);
            }

            ActivityWeatherChangeInfo weather = working.WeatherChange;
            weatherEnabled.Checked = weather != null;
            if (weather != null)
            {
                if (weather.Overcast >= 0)
                {
                    overcastEnabled.Checked = true;
                    // Stored fractions are scaled to percent and clamped to the box's range,
                    // because setting an out-of-range Value would throw. An overcast of 0.35 shows
                    // as 35, and 1.5 becomes 150 and is clamped to 100.
                    overcastValue.Value = ClampDecimal((decimal)(weather.Overcast * 100.0f), overcastValue.Minimum, overcastValue.Maximum);
                    overcastTime.Value = ClampDecimal((decimal)weather.OvercastTransitionTimeS, overcastTime.Minimum, overcastTime.Maximum);
                }
                if (weather.Fog >= 0)
                {
                    fogEnabled.Checked = true;
                    // Fog is stored in metres, so it is only clamped. For example, 200000 loads as
                    // 100000.
                    fogValue.Value = ClampDecimal((decimal)weather.Fog, fogValue.Minimum, fogValue.Maximum);
                    fogTime.Value = ClampDecimal((decimal)weather.FogTransitionTimeS, fogTime.Minimum, fogTime.Maximum);
                }
                if (weather.PrecipitationIntensity >= 0)
                {
                    precipitationEnabled.Checked = true;
                    precipitationValue.Value = ClampDecimal((decimal)(weather.PrecipitationIntensity * 100.0f), precipitationValue.Minimum, precipitationValue.Maximum);
                    precipitationTime.Value = ClampDecimal((decimal)weather.PrecipitationIntensityTransitionTimeS, precipitationTime.Minimum, precipitationTime.Maximum);
                    // A negative liquidity keeps the Rain default. Otherwise values below 0.5
                    // select Snow (index 1): 0.3 shows Snow, and 0.5 or more shows Rain.
                    if (weather.PrecipitationLiquidity >= 0)
                        precipitationType.SelectedIndex = weather.PrecipitationLiquidity < 0.5f ? 1 : 0;
                }
            }
        }

        /// <summary>
        /// Used only on loaded values, which can fall outside the ranges the boxes accept.
        /// </summary>
        private static decimal ClampDecimal(decimal value, decimal min, decimal max)
        {
            return Math.Min(max, Math.Max(min, value));
        }

        /// <summary>
        /// Selects the first item whose type matches. When none matches, it falls back to index 0,
        /// the Everywhere choice.
        /// </summary>
        private void SelectSoundType(NORVELINActSoundFileTypes type)
        {
            for (int i = 0; i < soundTypeBox.Items.Count; i++)
            {
                SoundTypeChoice choice = soundTypeBox.Items[i] as SoundTypeChoice;
                if (choice != null && choice.Type == type)
                {
                    soundTypeBox.SelectedIndex = i;
                    return;
                }
            }
            soundTypeBox.SelectedIndex = 0;
        }

        /// <summary>
        /// Type of the selected item. It reads as Everywhere when nothing is selected.
        /// </summary>
        private NORVELINActSoundFileTypes SelectedSoundType
        {
            get
            {
                SoundTypeChoice choice = soundTypeBox.SelectedItem as SoundTypeChoice;
                return choice != null ? choice.Type : NORVELINActSoundFileTypes.Everywhere;
            }
        }

        /// <summary>
        /// Keeps the full chosen path for the commit but shows only the file name. Picking a file
        /// also turns sound on, which fires CheckedChanged. The dialog only lets existing files be
        /// chosen, and a cancelled dialog changes nothing.
        /// </summary>
        private void BrowseSoundButton_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Title = TrackViewer.catalog.GetString("Select WAV sound");
                dialog.Filter = TrackViewer.catalog.GetString("WAV sound (*.wav)|*.wav|All files (*.*)|*.*");
                dialog.CheckFileExists = true;
                dialog.Multiselect = false;
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return;
                selectedSoundSourcePath = dialog.FileName;
                soundFileBox.Text = Path.GetFileName(dialog.FileName);
                soundEnabled.Checked = true;
            }
        }

        /// <summary>
        /// When sound is off, all its inputs are disabled. Remove sound is enabled only when there
        /// is a file name or a stored sound to clear. The map button follows the location panel's
        /// visibility.
        /// </summary>
        private void UpdateSoundControls()
        {
            bool enabled = soundEnabled.Checked;
            soundFileBox.Enabled = enabled;
            browseSoundButton.Enabled = enabled;
            soundTypeBox.Enabled = enabled;
            clearSoundButton.Enabled = enabled && (!string.IsNullOrWhiteSpace(soundFileBox.Text) || working.Sound != null);
            soundLocationPanel.Visible = enabled && SelectedSoundType == NORVELINActSoundFileTypes.Location;
            selectSoundLocationButton.Enabled = soundLocationPanel.Visible;
        }

        /// <summary>
        /// The master checkbox gates the three value checkboxes. Each value's inputs also need
        /// their own checkbox, and the precipitation type shares the precipitation checkbox.
        /// </summary>
        private void UpdateWeatherControls()
        {
            bool enabled = weatherEnabled.Checked;
            overcastEnabled.Enabled = enabled;
            fogEnabled.Enabled = enabled;
            precipitationEnabled.Enabled = enabled;
            overcastValue.Enabled = enabled && overcastEnabled.Checked;
            overcastTime.Enabled = enabled && overcastEnabled.Checked;
            fogValue.Enabled = enabled && fogEnabled.Checked;
            fogTime.Enabled = enabled && fogEnabled.Checked;
            precipitationValue.Enabled = enabled && precipitationEnabled.Checked;
            precipitationType.Enabled = enabled && precipitationEnabled.Checked;
            precipitationTime.Enabled = enabled && precipitationEnabled.Checked;
        }

        /// <summary>
        /// While selection is active, Save, Cancel and the weather master checkbox are disabled, so
        /// the window cannot close or switch to weather mid-selection. Afterwards, Browse and the
        /// map button are re-enabled from the current sound checkbox and type. The status text
        /// changes length, so the window is refitted.
        /// </summary>
        internal void SetMapSelectionStatus(bool active)
        {
            statusLabel.Text = active
                ? TrackViewer.catalog.GetString("Sound position selection is active. Move around the map and click the railway track near the sound source. Right-click cancels selection.")
                : TrackViewer.catalog.GetString("Ready.");
            saveButton.Enabled = !active;
            cancelButton.Enabled = !active;
            browseSoundButton.Enabled = !active && soundEnabled.Checked;
            selectSoundLocationButton.Enabled = !active && soundEnabled.Checked && SelectedSoundType == NORVELINActSoundFileTypes.Location;
            weatherEnabled.Enabled = !active;
            FitWindowSoon();
        }

        /// <summary>
        /// Creates the Sound object when needed so a position can be stored before any file is
        /// chosen. It copies the tile and the full X, Y, Z position into `working` and sets
        /// HasLocation. Save keeps that flag only for the Location type.
        /// </summary>
        internal void SetSoundLocation(WorldLocation location)
        {
            if (working.Sound == null)
                working.Sound = new ActivitySoundInfo();
            working.Sound.HasLocation = true;
            working.Sound.TileX = location.TileX;
            working.Sound.TileZ = location.TileZ;
            working.Sound.X = location.Location.X;
            working.Sound.Y = location.Location.Y;
            working.Sound.Z = location.Location.Z;
            RefreshSoundLocationText();
        }

        /// <summary>
        /// Formats with the invariant culture so the decimals always use a point, for example "tile
        /// -5, 12; position 123.5, -40.2". Y is stored but not shown.
        /// </summary>
        private void RefreshSoundLocationText()
        {
            if (working.Sound != null && working.Sound.HasLocation)
            {
                soundLocationValue.Text = string.Format(
                    CultureInfo.InvariantCulture,
                    TrackViewer.catalog.GetString("Selected: tile {0}, {1}; position {2:0.0}, {3:0.0}"),
                    working.Sound.TileX,
                    working.Sound.TileZ,
                    working.Sound.X,
                    working.Sound.Z);
            }
            else
            {
                soundLocationValue.Text = TrackViewer.catalog.GetString("No sound position selected yet.");
            }
        }

        /// <summary>
        /// Checks in order: sound and weather together, then the sound, then the weather. Any
        /// failure shows a message and returns without committing, and the window stays open.
        /// </summary>
        private void SaveButton_Click(object sender, EventArgs e)
        {
            // Turning on both sound and weather for one event is refused before anything is
            // written into `working`.
            if (soundEnabled.Checked && weatherEnabled.Checked)
            {
                MessageBox.Show(this,
                    TrackViewer.catalog.GetString("In this Open Rails version, sound and weather share one event trigger channel and cannot be started reliably by the same event. Use two events with the same condition if you need both."),
                    Text,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
                return;
            }

            if (soundEnabled.Checked)
            {
                if (string.IsNullOrWhiteSpace(soundFileBox.Text))
                {
                    MessageBox.Show(this, TrackViewer.catalog.GetString("Select a WAV sound file first."), Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                // The extension is checked on the shown name, ignoring case, so "horn.WAV" passes.
                if (!string.Equals(Path.GetExtension(soundFileBox.Text), ".wav", StringComparison.OrdinalIgnoreCase))
                {
                    MessageBox.Show(this, TrackViewer.catalog.GetString("This editor stage supports WAV files only."), Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                if (working.Sound == null)
                    working.Sound = new ActivitySoundInfo();
                // Only the file name is stored in the outcome. The full source path goes to the
                // controller separately as selectedSoundSourcePath.
                working.Sound.FileName = Path.GetFileName(soundFileBox.Text);
                working.Sound.Type = SelectedSoundType;
                // A position is kept only for the Location type. Switching to another type clears
                // the flag, and this check runs before the missing-position check.
                working.Sound.HasLocation = SelectedSoundType == NORVELINActSoundFileTypes.Location && working.Sound.HasLocation;
                if (SelectedSoundType == NORVELINActSoundFileTypes.Location && !working.Sound.HasLocation)
                {
                    MessageBox.Show(this, TrackViewer.catalog.GetString("Select the fixed sound position on the map first."), Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
            }
            else
            {
                working.Sound = null;
            }

            if (weatherEnabled.Checked)
            {
                if (!overcastEnabled.Checked && !fogEnabled.Checked && !precipitationEnabled.Checked)
                {
                    MessageBox.Show(this, TrackViewer.catalog.GetString("Choose at least one weather value to change."), Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                // Edits a Clone of the existing weather change, or a new one, so properties not
                // assigned below keep what Clone returns.
                ActivityWeatherChangeInfo weather = working.WeatherChange != null ? working.WeatherChange.Clone() : new ActivityWeatherChangeInfo();
                // Unchecked values are written as -1, the marker PopulateValues reads as unset.
                // For example, 35 % cloudiness saves as 0.35, and an unchecked fog saves as -1
                // with time -1.
                weather.Overcast = overcastEnabled.Checked ? (float)overcastValue.Value / 100.0f : -1.0f;
                weather.OvercastTransitionTimeS = overcastEnabled.Checked ? (int)overcastTime.Value : -1;
                weather.Fog = fogEnabled.Checked ? (float)fogValue.Value : -1.0f;
                weather.FogTransitionTimeS = fogEnabled.Checked ? (int)fogTime.Value : -1;
                weather.PrecipitationIntensity = precipitationEnabled.Checked ? (float)precipitationValue.Value / 100.0f : -1.0f;
                weather.PrecipitationIntensityTransitionTimeS = precipitationEnabled.Checked ? (int)precipitationTime.Value : -1;
                // Snow (index 1) is saved as liquidity 0 and Rain as 1. The liquidity transition
                // reuses the intensity transition time.
                weather.PrecipitationLiquidity = precipitationEnabled.Checked ? (precipitationType.SelectedIndex == 1 ? 0.0f : 1.0f) : -1.0f;
                weather.PrecipitationLiquidityTransitionTimeS = precipitationEnabled.Checked ? (int)precipitationTime.Value : -1;
                working.WeatherChange = weather;
            }
            else
            {
                working.WeatherChange = null;
            }

            // A false result from the controller leaves the window open with the edits still in
            // place. Only a successful commit closes it.
            if (!controller.CommitEventSoundWeather(eventIndex, working, selectedSoundSourcePath))
                return;
            Close();
        }

        /// <summary>
        /// Queues the fit with BeginInvoke so it runs after the current layout change has been
        /// applied. Before the handle exists, or after disposal, BeginInvoke cannot be used, so
        /// nothing is queued.
        /// </summary>
        private void FitWindowSoon()
        {
            if (!IsHandleCreated || IsDisposed)
                return;
            BeginInvoke((MethodInvoker)delegate { FitWindowToContent(); });
        }

        /// <summary>
        /// Sets the client height to the bottom of the Cancel button plus 12 pixels and keeps the
        /// width. For example, a button bottom at client y 540 gives a client height of 552. The
        /// window is then centred again, because its height has changed.
        /// </summary>
        private void FitWindowToContent()
        {
            if (cancelButton == null || cancelButton.IsDisposed || IsDisposed)
                return;
            // Forces a layout pass so the button position reflects any just-shown or just-hidden
            // controls.
            PerformLayout();
            Point buttonBottom = cancelButton.PointToScreen(new Point(0, cancelButton.Height));
            Point clientBottom = PointToClient(buttonBottom);
            ClientSize = new Size(ClientSize.Width, clientBottom.Y + 12);
            ActivityEventWindowPlacement.CenterOnEventManagerWorkingArea(this);
        }

        /// <summary>
        /// Combo item that pairs a sound type with its display text. ToString returns the text, so
        /// the ComboBox shows the label while the code reads Type.
        /// </summary>
        private sealed class SoundTypeChoice
        {
            public NORVELINActSoundFileTypes Type;
            public string Text;
            public override string ToString()
            {
                return Text;
            }

            public SoundTypeChoice(NORVELINActSoundFileTypes type, string text)
            {
                Type = type;
                Text = text;
            }
        }
    }
}
