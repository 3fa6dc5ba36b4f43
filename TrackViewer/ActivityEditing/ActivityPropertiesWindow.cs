/*
 * Edits an activity document's basic properties in a WPF dialog. The constructor builds the layout
 * and then copies the document's values into the controls, clamping indices and percentages into
 * ranges the controls accept. The player service section is read-only text. When OK is pressed,
 * every field is validated; the first failure shows a warning and leaves the document untouched.
 * Only when all fields pass are the values written back, DialogResult set to true and the window
 * closed. Weather is held both as an advanced index and as a legacy code, and two flags decide
 * whether an activity that has only the legacy value gets it overwritten.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using NORVELIN.Common;

namespace NORVELIN.TrackViewer.ActivityEditing
{
    internal sealed class ActivityPropertiesWindow : Window
    {
        /// <summary>
        /// The document is written only in Ok_Click, so closing with Cancel leaves it exactly as it
        /// was.
        /// </summary>
        private readonly ActivityDocument document;
        /// <summary>
        /// Chooses the title, the hint text and the wording of the service panel, and forces the
        /// weather to be written on OK.
        /// </summary>
        private readonly bool isNewActivity;

        private TextBox nameBox;
        private TextBox descriptionBox;
        private TextBox briefingBox;
        private TextBlock serviceDetails;

        private TextBox startTimeBox;
        private TextBox durationBox;
        private ComboBox seasonCombo;
        private ComboBox weatherCombo;
        private ComboBox difficultyCombo;
        /// <summary>
        /// Set while PopulateValues assigns the weather index, so the SelectionChanged handler does
        /// not take that assignment as a choice made by the user.
        /// </summary>
        private bool populatingWeather;
        /// <summary>
        /// True only after the user picks a weather, which lets Ok_Click overwrite a legacy-only
        /// weather value.
        /// </summary>
        private bool weatherSelectionChanged;

        private TextBox startingSpeedBox;
        private TextBox fuelWaterBox;
        private TextBox fuelCoalBox;
        private TextBox fuelDieselBox;
        private TextBox animalsBox;

        /// <summary>
        /// A null document throws ArgumentNullException before any UI is built.
        /// </summary>
        public ActivityPropertiesWindow(ActivityDocument document, bool isNewActivity)
        {
            if (document == null) throw new ArgumentNullException("document");

            this.document = document;
            this.isNewActivity = isNewActivity;
            Title = isNewActivity ? TrackViewer.catalog.GetString("New activity - basic information") : TrackViewer.catalog.GetString("Activity properties");

            Width = 760;
            Height = 720;
            MinWidth = 660;
            MinHeight = 600;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            ResizeMode = ResizeMode.CanResizeWithGrip;

            ActivityEditorVisualStyle.Apply(this);
            Content = BuildUi();
            // Must run after BuildUi, because it writes into the controls that BuildUi creates and
            // stores in the fields.
            PopulateValues();
        }

        private UIElement BuildUi()
        {
            // The buttons are docked to the bottom first, and the scroll viewer, added last, fills
            // the remaining space, so the buttons stay visible while the form scrolls.
            DockPanel root = new DockPanel { Margin = new Thickness(14, 14, 14, 8) };
            StackPanel buttons = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                HorizontalAlignment = HorizontalAlignment.Right,
                Margin = new Thickness(0, 8, 0, 0),
            };
            // IsCancel lets Escape close the window without writing to the document; IsDefault
            // makes Enter run Ok_Click.
            Button cancelButton = new Button { Content = TrackViewer.catalog.GetString("Cancel"), Width = 100, Height = 30, Margin = new Thickness(8, 0, 0, 0), IsCancel = true };
            Button okButton = new Button { Content = TrackViewer.catalog.GetString("OK"), Width = 100, Height = 30, Margin = new Thickness(8, 0, 0, 0), IsDefault = true };
            okButton.Click += Ok_Click;
            buttons.Children.Add(cancelButton);
            buttons.Children.Add(okButton);
            DockPanel.SetDock(buttons, Dock.Bottom);
            root.Children.Add(buttons);

            // With horizontal scrolling disabled, the content takes the viewer's width, so
            // wrapping text and star columns follow the window's width.
            ScrollViewer scroll = new ScrollViewer
            {
                VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled,
                Background = Brushes.White,
                BorderBrush = ActivityEditorVisualStyle.BorderBrush,
                BorderThickness = new Thickness(1),
                Padding = new Thickness(10),
            };
            root.Children.Add(scroll);

            StackPanel content = new StackPanel();
            scroll.Content = content;

            content.Children.Add(ActivityEditorVisualStyle.CreateInfoBox(isNewActivity
                ? TrackViewer.catalog.GetString("Set the basic properties of the activity. Fuel and animal values are percentages from 0 to 100. The editor will create the Player path and related files in the following steps.")
                : TrackViewer.catalog.GetString("Edit the basic properties of the activity here. Fuel and animal values are percentages from 0 to 100. Player files and the remaining activity content are preserved.")));

            GroupBox basicGroup = CreateGroup(TrackViewer.catalog.GetString("Basic information"));
            // The label column is 165 wide here; each section picks its own label width.
            Grid basicGrid = CreatePropertyGrid(165);
            int basicRow = 0;
            nameBox = AddTextRow(basicGrid, ref basicRow, TrackViewer.catalog.GetString("Name:"), false, 0);
            descriptionBox = AddTextRow(basicGrid, ref basicRow, TrackViewer.catalog.GetString("Description:"), true, 70);
            briefingBox = AddTextRow(basicGrid, ref basicRow, TrackViewer.catalog.GetString("Briefing:"), true, 120);
            basicGroup.Content = basicGrid;
            content.Children.Add(basicGroup);

            GroupBox serviceGroup = CreateGroup(TrackViewer.catalog.GetString("Player service"));
            serviceDetails = new TextBlock
            {
                Margin = new Thickness(2),
                Foreground = Brushes.DimGray,
                TextWrapping = TextWrapping.Wrap,
            };
            serviceGroup.Content = new Border
            {
                BorderBrush = ActivityEditorVisualStyle.BorderBrush,
                BorderThickness = new Thickness(1),
                Background = ActivityEditorVisualStyle.InfoBackground,
                Padding = new Thickness(9),
                Child = serviceDetails,
            };
            content.Children.Add(serviceGroup);

            GroupBox timeConditionsGroup = CreateGroup(TrackViewer.catalog.GetString("Time and environment"));
            // Two equal star columns with a fixed 16-pixel gutter between them; timing goes in
            // column 0 and environment in column 2.
            Grid timeConditionsGrid = new Grid();
            timeConditionsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            timeConditionsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(16) });
            timeConditionsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            Grid timingGrid = CreatePropertyGrid(145);
            int timingRow = 0;
            startTimeBox = AddTextRow(timingGrid, ref timingRow, TrackViewer.catalog.GetString("Start (HH:MM:SS):"), false, 0);
            ActivityTrafficTimetableWindow.ConfigureTimeEditor(startTimeBox);
            // Eight characters is exactly the length of HH:MM:SS.
            startTimeBox.MaxLength = 8;
            durationBox = AddTextRow(timingGrid, ref timingRow, TrackViewer.catalog.GetString("Duration (HH:MM):"), false, 0);
            startingSpeedBox = AddTextRow(timingGrid, ref timingRow, TrackViewer.catalog.GetString("Starting speed (m/s):"), false, 0);
            Grid.SetColumn(timingGrid, 0);
            timeConditionsGrid.Children.Add(timingGrid);

            Grid environmentGrid = CreatePropertyGrid(105);
            int environmentRow = 0;
            seasonCombo = new ComboBox { Margin = new Thickness(4) };
            // The order of the items sets the stored value: Ok_Click writes the selected index as
            // the season, 0 for Spring to 3 for Winter, and AdvancedWeatherToLegacyWeather treats
            // 3 as winter.
            seasonCombo.ItemsSource = new string[] { TrackViewer.catalog.GetString("Spring"), TrackViewer.catalog.GetString("Summer"), TrackViewer.catalog.GetString("Autumn"), TrackViewer.catalog.GetString("Winter") };
            AddControlRow(environmentGrid, ref environmentRow, TrackViewer.catalog.GetString("Season:"), seasonCombo, GridLength.Auto);
            weatherCombo = new ComboBox { Margin = new Thickness(4) };
            // The seven entries are the advanced weather indices 0 to 6; indices 0 to 2 (Clear,
            // Cloudy, Overcast) map to legacy weather 0.
            weatherCombo.ItemsSource = new string[] { TrackViewer.catalog.GetString("Clear"), TrackViewer.catalog.GetString("Cloudy"), TrackViewer.catalog.GetString("Overcast"), TrackViewer.catalog.GetString("Foggy day"), TrackViewer.catalog.GetString("Rain/snowing day"), TrackViewer.catalog.GetString("Heavy rain/snow"), TrackViewer.catalog.GetString("Storm") };
            weatherCombo.SelectionChanged += WeatherCombo_SelectionChanged;
            AddControlRow(environmentGrid, ref environmentRow, TrackViewer.catalog.GetString("Weather:"), weatherCombo, GridLength.Auto);
            difficultyCombo = new ComboBox { Margin = new Thickness(4) };
            // The selected index, 0 to 2, is stored directly as the difficulty.
            difficultyCombo.ItemsSource = new string[] { TrackViewer.catalog.GetString("Easy"), TrackViewer.catalog.GetString("Medium"), TrackViewer.catalog.GetString("Hard") };
            AddControlRow(environmentGrid, ref environmentRow, TrackViewer.catalog.GetString("Difficulty:"), difficultyCombo, GridLength.Auto);
            Grid.SetColumn(environmentGrid, 2);
            timeConditionsGrid.Children.Add(environmentGrid);
            timeConditionsGroup.Content = timeConditionsGrid;
            content.Children.Add(timeConditionsGroup);

            GroupBox fuelHazardsGroup = CreateGroup(TrackViewer.catalog.GetString("Initial fuel and hazards"));
            StackPanel fuelHazardsGroupContent = new StackPanel();
            TextBlock fuelHelp = new TextBlock
            {
                Text = TrackViewer.catalog.GetString("Fuel levels set the initial percentage of the corresponding locomotive or tender supply. Animals controls animal hazards defined by the route."),
                TextWrapping = TextWrapping.Wrap,
                Foreground = Brushes.DimGray,
                Margin = new Thickness(4, 0, 4, 6),
            };
            fuelHazardsGroupContent.Children.Add(fuelHelp);
            // Uses the same 16-pixel gutter layout as the time section: fuel on the left, animals
            // on the right.
            Grid fuelHazardsGrid = new Grid();
            fuelHazardsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            fuelHazardsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(16) });
            fuelHazardsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            Grid fuelGrid = CreatePropertyGrid(105);
            int fuelRow = 0;
            fuelWaterBox = AddTextRow(fuelGrid, ref fuelRow, TrackViewer.catalog.GetString("Water (%):"), false, 0);
            fuelCoalBox = AddTextRow(fuelGrid, ref fuelRow, TrackViewer.catalog.GetString("Coal (%):"), false, 0);
            fuelDieselBox = AddTextRow(fuelGrid, ref fuelRow, TrackViewer.catalog.GetString("Diesel fuel (%):"), false, 0);
            Grid.SetColumn(fuelGrid, 0);
            fuelHazardsGrid.Children.Add(fuelGrid);

            Grid hazardsGrid = CreatePropertyGrid(105);
            int hazardsRow = 0;
            animalsBox = AddTextRow(hazardsGrid, ref hazardsRow, TrackViewer.catalog.GetString("Animals (%):"), false, 0);
            Grid.SetColumn(hazardsGrid, 2);
            fuelHazardsGrid.Children.Add(hazardsGrid);
            fuelHazardsGroupContent.Children.Add(fuelHazardsGrid);
            fuelHazardsGroup.Content = fuelHazardsGroupContent;
            content.Children.Add(fuelHazardsGroup);

            return root;
        }

        private static GroupBox CreateGroup(string header)
        {
            return new GroupBox { Header = header, Padding = new Thickness(8), Margin = new Thickness(0, 0, 0, 10) };
        }

        /// <summary>
        /// Two columns: a fixed-width label column and a star column for the control, which takes
        /// the rest of the width.
        /// </summary>
        private static Grid CreatePropertyGrid(double labelWidth)
        {
            return new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(labelWidth) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                },
            };
        }

        /// <summary>
        /// A multiline box accepts Return, wraps and scrolls vertically; single-line callers pass 0
        /// as the minimum height.
        /// </summary>
        private static TextBox AddTextRow(Grid grid, ref int row, string label, bool multiline, double minHeight)
        {
            TextBox textBox = new TextBox
            {
                Margin = new Thickness(4),
                AcceptsReturn = multiline,
                TextWrapping = multiline ? TextWrapping.Wrap : TextWrapping.NoWrap,
                VerticalScrollBarVisibility = multiline ? ScrollBarVisibility.Auto : ScrollBarVisibility.Disabled,
                MinHeight = minHeight,
            };
            AddControlRow(grid, ref row, label, textBox, GridLength.Auto);
            return textBox;
        }

        /// <summary>
        /// Each call appends one row, puts the label in column 0 and the control in column 1, then
        /// advances the row so the next call uses a fresh row.
        /// </summary>
        private static void AddControlRow(Grid grid, ref int row, string label, UIElement control, GridLength height)
        {
            grid.RowDefinitions.Add(new RowDefinition { Height = height });

            TextBlock labelText = new TextBlock
            {
                Text = label,
                Margin = new Thickness(4, 7, 8, 4),
                VerticalAlignment = VerticalAlignment.Top,
            };
            Grid.SetRow(labelText, row);
            Grid.SetColumn(labelText, 0);
            grid.Children.Add(labelText);

            Grid.SetRow(control, row);
            Grid.SetColumn(control, 1);
            grid.Children.Add(control);
            row++;
        }

        private void PopulateValues()
        {
            nameBox.Text = document.Name ?? string.Empty;
            descriptionBox.Text = document.Description ?? string.Empty;
            briefingBox.Text = document.Briefing ?? string.Empty;
            // For example, a start of 7, 5, 0 is shown as "07:05:00"; the invariant culture keeps
            // the digits and colons fixed.
            startTimeBox.Text = string.Format(CultureInfo.InvariantCulture, "{0:00}:{1:00}:{2:00}", document.StartHour, document.StartMinute, document.StartSecond);
            durationBox.Text = string.Format(CultureInfo.InvariantCulture, "{0:00}:{1:00}", document.DurationHours, document.DurationMinutes);
            // An out-of-range stored value is shown clamped, for example a season of 5 as Winter;
            // Ok_Click then saves the clamped index.
            seasonCombo.SelectedIndex = Clamp(document.Season, 0, 3);
            populatingWeather = true;
            // A negative WeatherAdv means the document has only the legacy weather: legacy 0 shows
            // as Clear, and any other value shows as "Rain/snowing day".
            weatherCombo.SelectedIndex = document.WeatherAdv >= 0 ? Clamp(document.WeatherAdv, 0, 6) : LegacyWeatherToAdvancedIndex(document.Weather);
            populatingWeather = false;
            // The flag is cleared after the guarded assignment, so only selections made after
            // loading count as user changes.
            weatherSelectionChanged = false;
            difficultyCombo.SelectedIndex = Clamp(document.Difficulty, 0, 2);
            startingSpeedBox.Text = document.StartingSpeed.ToString(CultureInfo.InvariantCulture);
            // Out-of-range percentages are shown clamped, for example 140 as 100, so the box
            // always holds a value that passes validation.
            fuelWaterBox.Text = Clamp(document.FuelWater, 0, 100).ToString(CultureInfo.InvariantCulture);
            fuelCoalBox.Text = Clamp(document.FuelCoal, 0, 100).ToString(CultureInfo.InvariantCulture);
            fuelDieselBox.Text = Clamp(document.FuelDiesel, 0, 100).ToString(CultureInfo.InvariantCulture);
            animalsBox.Text = Clamp(document.Animals, 0, 100).ToString(CultureInfo.InvariantCulture);
            UpdateServiceDetails();
        }

        /// <summary>
        /// A new activity has no service yet, so its panel reports a pending service and missing
        /// path or consist as steps still to come; an existing one reports "(none)" for each blank
        /// field.
        /// </summary>
        private void UpdateServiceDetails()
        {
            if (isNewActivity)
            {
                serviceDetails.Text = TrackViewer.catalog.GetString("Service: new (created when the new Player path is saved)\n") + TrackViewer.catalog.GetString("Path: ") + (string.IsNullOrWhiteSpace(document.PathId) ? TrackViewer.catalog.GetString("new - not saved yet") : document.PathId) + "\n" + TrackViewer.catalog.GetString("Consist: ") + (string.IsNullOrWhiteSpace(document.ConsistName) ? TrackViewer.catalog.GetString("will be selected in the next step") : document.ConsistName);
                return;
            }
            serviceDetails.Text = TrackViewer.catalog.GetString("Service: ") + (string.IsNullOrWhiteSpace(document.PlayerServiceName) ? TrackViewer.catalog.GetString("(none)") : document.PlayerServiceName) + "\n" +
                TrackViewer.catalog.GetString("Path: ") + (string.IsNullOrWhiteSpace(document.PathId) ? TrackViewer.catalog.GetString("(none)") : document.PathId) + "\n" +
                TrackViewer.catalog.GetString("Consist: ") + (string.IsNullOrWhiteSpace(document.ConsistName) ? TrackViewer.catalog.GetString("(none)") : document.ConsistName);
        }

        /// <summary>
        /// Fields are checked in display order: name, start time, duration, speed, then
        /// percentages. The first failure shows a warning and returns before anything is written,
        /// so the document is never left half updated.
        /// </summary>
        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrWhiteSpace(nameBox.Text))
            {
                MessageBox.Show(this, TrackViewer.catalog.GetString("Enter the activity name."), TrackViewer.catalog.GetString("Activity Editor"), MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            int startHour, startMinute, startSecond;
            if (!TryParseTime(startTimeBox.Text, true, out startHour, out startMinute, out startSecond))
            {
                MessageBox.Show(this, TrackViewer.catalog.GetString("The start time must be in HH:MM:SS format."), TrackViewer.catalog.GetString("Activity Editor"), MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            int durationHours, durationMinutes, ignoredSeconds;
            if (!TryParseTime(durationBox.Text, false, out durationHours, out durationMinutes, out ignoredSeconds))
            {
                MessageBox.Show(this, TrackViewer.catalog.GetString("The duration must be in HH:MM format."), TrackViewer.catalog.GetString("Activity Editor"), MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            int startingSpeed;
            // A value such as "2.5" fails to parse, and "-5" parses but is rejected by the sign
            // check.
            if (!int.TryParse(startingSpeedBox.Text.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out startingSpeed) || startingSpeed < 0)
            {
                MessageBox.Show(this, TrackViewer.catalog.GetString("The starting speed must be a non-negative whole number in m/s."), TrackViewer.catalog.GetString("Activity Editor"), MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            int fuelWater, fuelCoal, fuelDiesel, animals;
            // The checks short-circuit at the first bad value, and one message covers all four
            // fields.
            if (!TryParsePercent(fuelWaterBox.Text, out fuelWater) || !TryParsePercent(fuelCoalBox.Text, out fuelCoal) || !TryParsePercent(fuelDieselBox.Text, out fuelDiesel) || !TryParsePercent(animalsBox.Text, out animals))
            {
                MessageBox.Show(this, TrackViewer.catalog.GetString("All percentage values must be whole numbers from 0 to 100."), TrackViewer.catalog.GetString("Activity Editor"), MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            document.Name = nameBox.Text.Trim();
            // A blank description or briefing is stored as a single space, not as an empty string.
            document.Description = string.IsNullOrWhiteSpace(descriptionBox.Text) ? " " : descriptionBox.Text;
            document.Briefing = string.IsNullOrWhiteSpace(briefingBox.Text) ? " " : briefingBox.Text;
            document.StartHour = startHour;
            document.StartMinute = startMinute;
            document.StartSecond = startSecond;
            document.DurationHours = durationHours;
            document.DurationMinutes = durationMinutes;
            // With no selection, the season falls back to 1 (Summer); the difficulty below falls
            // back to 0 and the weather to 0.
            document.Season = seasonCombo.SelectedIndex < 0 ? 1 : seasonCombo.SelectedIndex;
            int selectedWeatherAdv = weatherCombo.SelectedIndex < 0 ? 0 : weatherCombo.SelectedIndex;
            // Weather is written for a new activity, for a document that already had an advanced
            // value, or after the user picked a weather. An existing legacy-only activity that the
            // user did not touch keeps its original Weather and a negative WeatherAdv, even though
            // the combo showed a mapped index.
            if (isNewActivity || document.WeatherAdv >= 0 || weatherSelectionChanged)
            {
                document.WeatherAdv = selectedWeatherAdv;
                // Worked example: advanced index 5 (Heavy rain/snow) gives legacy 1 in Winter
                // (season 3) and legacy 2 in any other season; indices 0 to 2 give 0 in every
                // season.
                document.Weather = AdvancedWeatherToLegacyWeather(selectedWeatherAdv, document.Season);
            }
            document.Difficulty = difficultyCombo.SelectedIndex < 0 ? 0 : difficultyCombo.SelectedIndex;
            document.StartingSpeed = startingSpeed;
            document.FuelWater = fuelWater;
            document.FuelCoal = fuelCoal;
            document.FuelDiesel = fuelDiesel;
            document.Animals = animals;

            DialogResult = true;
            Close();
        }

        private void WeatherCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (populatingWeather) return;
            weatherSelectionChanged = true;
        }

        /// <summary>
        /// Only legacy value 0 maps to Clear; every other legacy value maps to index 4.
        /// </summary>
        private static int LegacyWeatherToAdvancedIndex(int weather)
        {
            return weather == 0 ? 0 : 4;
        }

        private static int AdvancedWeatherToLegacyWeather(int weatherAdv, int season)
        {
            if (weatherAdv <= 2) return 0;
            return season == 3 ? 1 : 2;
        }

        /// <summary>
        /// Start times need exactly three parts with hours from 0 to 23; durations need exactly two
        /// parts, have no upper bound on hours and leave seconds at 0. For example, "25:30" is a
        /// valid duration, but "25:30:00" is rejected as a start time. Minutes and seconds must be
        /// 0 to 59.
        /// </summary>
        private static bool TryParseTime(string value, bool withSeconds, out int hours, out int minutes, out int seconds)
        {
            hours = minutes = seconds = 0;
            if (string.IsNullOrWhiteSpace(value)) return false;
            string[] parts = value.Trim().Split(':');
            if (withSeconds && parts.Length != 3) return false;
            if (!withSeconds && parts.Length != 2) return false;
            if (!int.TryParse(parts[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out hours)) return false;
            if (!int.TryParse(parts[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out minutes)) return false;
            if (withSeconds && !int.TryParse(parts[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out seconds)) return false;
            if (hours < 0 || (withSeconds && hours > 23) || minutes < 0 || minutes > 59 || seconds < 0 || seconds > 59) return false;
            return true;
        }

        /// <summary>
        /// Null is treated as empty, which fails to parse. "100" passes, while "101", "-1" and
        /// "50%" fail.
        /// </summary>
        private static bool TryParsePercent(string value, out int result)
        {
            result = 0;
            return int.TryParse((value ?? string.Empty).Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out result) && result >= 0 && result <= 100;
        }

        /// <summary>
        /// Both bounds are inclusive, so Clamp(7, 0, 6) returns 6 and Clamp(-1, 0, 3) returns 0.
        /// </summary>
        private static int Clamp(int value, int min, int max)
        {
            if (value < min) return min;
            if (value > max) return max;
            return value;
        }
    }
}
