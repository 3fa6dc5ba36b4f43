/*
 * Lets the user edit the arrival times, departure times and passenger counts of an AI train's
 * stops. Each time is typed as a time of day, HH:MM:SS with hours 00-23. The window turns it into
 * an absolute second count across two timetable days, 0 to 47:59:59, by chaining forward from the
 * service start through each previous departure. ValidateRows does the central work. It runs live
 * on every edit without committing, and with commit from Apply and Close, where it writes into the
 * stops and may ask whether a repeated time means the next day. Time boxes edit one two-digit
 * segment at a time, and a shift action moves every resolved time from a chosen stop onwards by a
 * signed offset.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace NORVELIN.TrackViewer.ActivityEditing
{
    internal sealed class ActivityTrafficTimetableWindow : Window
    {
        /// <summary>
        /// 86400 seconds. Absolute times divided by this give the day index shown in the D+n
        /// badges.
        /// </summary>
        private const int DaySeconds = 24 * 3600;
        /// <summary>
        /// 172799, the last second of the second day (47:59:59). Resolved times above it are
        /// rejected.
        /// </summary>
        private const int MaxTimeSeconds = (2 * DaySeconds) - 1;
        /// <summary>
        /// Lower bound for the first stop. ValidateRows starts its chain of previous departures
        /// from this value.
        /// </summary>
        private readonly int serviceStartSeconds;
        /// <summary>
        /// One entry per stop, in Stops order. The shift combo's SelectedIndex indexes this list
        /// directly.
        /// </summary>
        private readonly List<RowControls> rows = new List<RowControls>();
        private TextBlock statusText;
        private ComboBox shiftStartCombo;
        private TextBox shiftOffsetBox;

        public ActivityTrafficTimetableWindow(IEnumerable<ActivityStationStop> stops, int serviceStartSeconds)
        {
            this.serviceStartSeconds = serviceStartSeconds;
            // A null sequence becomes an empty list. Stops must be set before BuildUi, which reads
            // its count and iterates it to build the rows.
            Stops = (stops ?? Enumerable.Empty<ActivityStationStop>()).Select(s => s.Clone()).ToList();

            Title = TrackViewer.catalog.GetString("Activity Editor - AI train timetable");
            Width = 1040;
            Height = 660;
            MinWidth = 860;
            MinHeight = 460;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            ResizeMode = ResizeMode.CanResizeWithGrip;
            ActivityEditorVisualStyle.Apply(this);

            Content = BuildUi();
            // Runs after Content is built because it walks rows and writes statusText. It also
            // fills the dwell column and the day badges, which are created blank or provisional.
            LiveValidate();
        }

        /// <summary>
        /// Replaced with a new list of Clone results only when a commit pass finds every row valid.
        /// Rows keep the stop objects they were built with.
        /// </summary>
        public List<ActivityStationStop> Stops { get; private set; }

        private UIElement BuildUi()
        {
            var root = new DockPanel { Margin = new Thickness(14, 14, 14, 8) };

            var headerPanel = new StackPanel();
            DockPanel.SetDock(headerPanel, Dock.Top);
            root.Children.Add(headerPanel);

            var serviceText = ActivityEditorVisualStyle.CreateInfoBox(
                TrackViewer.catalog.GetString("AI train start is ") + ActivityTrafficService.FormatTime(serviceStartSeconds) +
                TrackViewer.catalog.GetString(". Stop times must follow the travel order and must not be earlier than the service start."));
            headerPanel.Children.Add(serviceText);

            var title = new TextBlock
            {
                Text = string.Format(CultureInfo.CurrentCulture,
                    TrackViewer.catalog.GetPluralString("AI train start: {0}   •   {1} stop", "AI train start: {0}   •   {1} stops", Stops.Count),
                    ActivityTrafficService.FormatTime(serviceStartSeconds), Stops.Count),
                FontWeight = FontWeights.SemiBold,
                Margin = new Thickness(4, 10, 4, 7)
            };
            headerPanel.Children.Add(title);

            var shiftPanel = new Border
            {
                BorderBrush = ActivityEditorVisualStyle.BorderBrush,
                BorderThickness = new Thickness(1),
                Background = new SolidColorBrush(Color.FromRgb(248, 248, 248)),
                Padding = new Thickness(8),
                Margin = new Thickness(0, 0, 0, 8)
            };
            headerPanel.Children.Add(shiftPanel);

            var shiftControls = new WrapPanel { VerticalAlignment = VerticalAlignment.Center };
            shiftPanel.Child = shiftControls;

            shiftControls.Children.Add(new TextBlock
            {
                Text = TrackViewer.catalog.GetString("Shift times from:"),
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(0, 0, 6, 0)
            });

            shiftStartCombo = new ComboBox
            {
                Width = 280,
                Height = 26,
                Margin = new Thickness(0, 0, 12, 0)
            };
            // Items are numbered from 1 for display, but item i corresponds to rows[i], because
            // both are built from Stops in the same order.
            for (int i = 0; i < Stops.Count; i++)
            {
                shiftStartCombo.Items.Add((i + 1).ToString(CultureInfo.InvariantCulture) + ". " + Stops[i].DisplayName);
            }
            // With no stops nothing is selected. ShiftTimes_Click returns early on a negative
            // index.
            if (shiftStartCombo.Items.Count > 0)
                shiftStartCombo.SelectedIndex = 0;
            shiftControls.Children.Add(shiftStartCombo);

            shiftControls.Children.Add(new TextBlock
            {
                Text = TrackViewer.catalog.GetString("by:"),
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(0, 0, 6, 0)
            });

            // The default offset must be accepted by TryParseSignedTimeShift, which strips the
            // sign before parsing.
            shiftOffsetBox = new TextBox
            {
                Text = "+00:05:00",
                Width = 105,
                Height = 26,
                VerticalContentAlignment = VerticalAlignment.Center,
                Margin = new Thickness(0, 0, 8, 0),
                ToolTip = TrackViewer.catalog.GetString("Use format +HH:MM:SS or -HH:MM:SS.")
            };
            // Selecting everything on focus lets a new offset replace the old one without clearing
            // it first.
            shiftOffsetBox.GotKeyboardFocus += (s, e) => ((TextBox)s).SelectAll();
            shiftControls.Children.Add(shiftOffsetBox);

            var shiftButton = new Button
            {
                Content = TrackViewer.catalog.GetString("Shift times"),
                MinWidth = 115,
                Height = 28
            };
            shiftButton.Click += ShiftTimes_Click;
            shiftControls.Children.Add(shiftButton);

            // Added early so the bottom-docked panels reserve their height before the
            // scroll area is filled.
            var buttons = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                HorizontalAlignment = HorizontalAlignment.Right,
                Margin = new Thickness(0, 8, 0, 0)
            };

            // Cancel has no Click handler, so closing through it never validates or writes into
            // any stop.
            var cancelButton = new Button { Content = TrackViewer.catalog.GetString("Cancel"), Width = 100, Height = 30, IsCancel = true, Margin = new Thickness(8, 0, 0, 0) };
            var applyButton = new Button { Content = TrackViewer.catalog.GetString("Apply"), Width = 100, Height = 30, Margin = new Thickness(8, 0, 0, 0) };
            applyButton.Click += Apply_Click;
            // IsDefault routes Enter to Close_Click, so pressing Enter always shows the
            // apply/close question.
            var closeButton = new Button { Content = TrackViewer.catalog.GetString("Close"), Width = 100, Height = 30, IsDefault = true, Margin = new Thickness(8, 0, 0, 0) };
            closeButton.Click += Close_Click;
            buttons.Children.Add(cancelButton);
            buttons.Children.Add(applyButton);
            buttons.Children.Add(closeButton);

            DockPanel.SetDock(buttons, Dock.Bottom);
            root.Children.Add(buttons);

            var statusPanel = new Border
            {
                BorderBrush = ActivityEditorVisualStyle.BorderBrush,
                BorderThickness = new Thickness(1),
                Background = new SolidColorBrush(Color.FromRgb(248, 248, 248)),
                Padding = new Thickness(8, 5, 8, 5),
                Margin = new Thickness(0, 8, 0, 0)
            };
            statusText = new TextBlock { TextWrapping = TextWrapping.Wrap };
            statusPanel.Child = statusText;
            DockPanel.SetDock(statusPanel, Dock.Bottom);
            root.Children.Add(statusPanel);

            // Added last and without a dock, so the DockPanel gives it whatever space the top and
            // bottom panels leave.
            var scroll = new ScrollViewer
            {
                VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Auto,
                Background = Brushes.White,
                BorderBrush = ActivityEditorVisualStyle.BorderBrush,
                BorderThickness = new Thickness(1)
            };
            root.Children.Add(scroll);

            // The fixed columns take 485 pixels and the station name gets the rest. MinWidth
            // brings in horizontal scrolling on narrow windows.
            var grid = new Grid { MinWidth = 960 };
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(45) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(120) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(120) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(95) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(105) });
            scroll.Content = grid;

            // The first AddHeader call creates grid row 0, which all header cells share.
            AddHeader(grid, 0, "#");
            AddHeader(grid, 1, TrackViewer.catalog.GetString("Station"));
            AddHeader(grid, 2, TrackViewer.catalog.GetString("Arrival"));
            AddHeader(grid, 3, TrackViewer.catalog.GetString("Departure"));
            AddHeader(grid, 4, TrackViewer.catalog.GetString("Dwell"));
            AddHeader(grid, 5, TrackViewer.catalog.GetString("Passengers"));

            // Starts at 1 because row 0 holds the headers. The same counter is the 1-based stop
            // number shown in the first column.
            int row = 1;
            foreach (var stop in Stops)
            {
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                AddText(grid, row, 0, row.ToString(CultureInfo.InvariantCulture));
                AddText(grid, row, 1, stop.DisplayName);

                TextBlock arrivalDayBadge;
                TextBlock departureDayBadge;
                // Only the time of day is shown in the box. The day part lives in the badge beside
                // it and in LastResolved*.
                var arrival = AddTimeEditor(grid, row, 2, FormatDisplayTime(stop.ArrivalTimeSeconds), out arrivalDayBadge);
                var departure = AddTimeEditor(grid, row, 3, FormatDisplayTime(stop.DepartureTimeSeconds), out departureDayBadge);
                var dwell = AddReadOnlyText(grid, row, 4, string.Empty);
                // A negative stored count is shown as 0, so a commit writes 0 unless the user
                // changes it.
                var passengers = AddEditor(grid, row, 5, Math.Max(0, stop.PassengerCount).ToString(CultureInfo.InvariantCulture));

                var rowControls = new RowControls
                {
                    Stop = stop,
                    Arrival = arrival,
                    Departure = departure,
                    Passengers = passengers,
                    Dwell = dwell,
                    ArrivalDay = arrivalDayBadge,
                    DepartureDay = departureDayBadge,
                    LastResolvedArrival = stop.ArrivalTimeSeconds,
                    LastResolvedDeparture = stop.DepartureTimeSeconds
                };
                rows.Add(rowControls);
                // Provisional only. ValidateRows clears every badge and sets it again from the
                // resolved values.
                UpdateDayBadge(rowControls.ArrivalDay, stop.ArrivalTimeSeconds);
                UpdateDayBadge(rowControls.DepartureDay, stop.DepartureTimeSeconds);

                // The handlers are attached after the initial text is set, so building a row does
                // not mark it edited. Any later Text assignment does, including those made by the
                // segment editor and the shift routine. The flag is set before validation so that
                // this pass no longer keeps the stored day.
                arrival.TextChanged += (sender, args) =>
                {
                    rowControls.ArrivalEdited = true;
                    Editor_TextChanged(sender, args);
                };
                departure.TextChanged += (sender, args) =>
                {
                    rowControls.DepartureEdited = true;
                    Editor_TextChanged(sender, args);
                };
                passengers.TextChanged += Editor_TextChanged;
                row++;
            }

            return root;
        }

        private static void AddHeader(Grid grid, int column, string text)
        {
            // Only the first header call adds the row definition. Later calls reuse row 0.
            if (grid.RowDefinitions.Count == 0)
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            var border = new Border
            {
                Background = new SolidColorBrush(Color.FromRgb(240, 240, 240)),
                BorderBrush = ActivityEditorVisualStyle.BorderBrush,
                BorderThickness = new Thickness(0.5),
                Padding = new Thickness(7)
            };
            border.Child = new TextBlock { Text = text, FontWeight = FontWeights.Bold };
            Grid.SetRow(border, 0);
            Grid.SetColumn(border, column);
            grid.Children.Add(border);
        }

        private static void AddText(Grid grid, int row, int column, string text)
        {
            var border = new Border
            {
                BorderBrush = new SolidColorBrush(Color.FromRgb(220, 220, 220)),
                BorderThickness = new Thickness(0.5),
                Padding = new Thickness(7),
                Background = Brushes.White
            };
            border.Child = new TextBlock { Text = text ?? string.Empty, TextWrapping = TextWrapping.Wrap, VerticalAlignment = VerticalAlignment.Center };
            Grid.SetRow(border, row);
            Grid.SetColumn(border, column);
            grid.Children.Add(border);
        }

        /// <summary>
        /// Builds a time box with a 34-pixel badge column to its right, wraps both in a bordered
        /// cell and returns the box. The badge comes back through the out parameter for the row to
        /// keep.
        /// </summary>
        private static TextBox AddTimeEditor(Grid grid, int row, int column, string value, out TextBlock dayBadge)
        {
            var box = new TextBox
            {
                Text = value ?? "00:00:00",
                Margin = new Thickness(4),
                VerticalContentAlignment = VerticalAlignment.Center,
                HorizontalContentAlignment = HorizontalAlignment.Center,
                MaxLength = 8,  // HH:MM:SS
                ToolTip = TrackViewer.catalog.GetString("Type two digits for hours, minutes and seconds. The cursor moves automatically. Times after midnight are shown as 00-23 and stored on the correct next day automatically.")
            };
            ConfigureTimeEditor(box);
            dayBadge = new TextBlock
            {
                Width = 32,
                Margin = new Thickness(0, 0, 3, 0),
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Right,
                TextAlignment = TextAlignment.Center,
                FontSize = 10.0,
                FontWeight = FontWeights.SemiBold,
                Foreground = Brushes.DimGray,
                ToolTip = TrackViewer.catalog.GetString("Next day")
            };
            var cell = new Grid();
            cell.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            cell.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(34) });
            Grid.SetColumn(box, 0);
            Grid.SetColumn(dayBadge, 1);
            cell.Children.Add(box);
            cell.Children.Add(dayBadge);
            var border = new Border
            {
                BorderBrush = new SolidColorBrush(Color.FromRgb(220, 220, 220)),
                BorderThickness = new Thickness(0.5),
                Background = Brushes.White
            };
            border.Child = cell;
            Grid.SetRow(border, row);
            Grid.SetColumn(border, column);
            grid.Children.Add(border);
            return box;
        }

        /// <summary>
        /// Turns a plain TextBox into a segmented time editor. Focus, mouse, typing, arrow, delete
        /// and paste handling all work on three two-digit segments that start at character 0, 3 and
        /// 6. Being internal and static, it can be applied to boxes outside this window.
        /// </summary>
        internal static void ConfigureTimeEditor(TextBox box)
        {
            box.GotKeyboardFocus += TimeEditor_GotKeyboardFocus;
            box.PreviewMouseLeftButtonDown += TimeEditor_PreviewMouseLeftButtonDown;
            box.PreviewMouseLeftButtonUp += TimeEditor_PreviewMouseLeftButtonUp;
            box.PreviewTextInput += TimeEditor_PreviewTextInput;
            box.PreviewKeyDown += TimeEditor_PreviewKeyDown;
            DataObject.AddPastingHandler(box, TimeEditor_Pasting);
        }

        private static void TimeEditor_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            SelectTimeSegment((TextBox)sender, 0);
        }

        /// <summary>
        /// The first click on an unfocused box is swallowed. Otherwise the default caret placement
        /// on mouse up would replace the hour selection that focus just made.
        /// </summary>
        private static void TimeEditor_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var box = (TextBox)sender;
            if (!box.IsKeyboardFocusWithin)
            {
                e.Handled = true;
                box.Focus();
                SelectTimeSegment(box, 0);
            }
        }

        /// <summary>
        /// Selects the segment under the caret. A click leaving the caret at index 4 selects
        /// characters 3-4, the minutes.
        /// </summary>
        private static void TimeEditor_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var box = (TextBox)sender;
            SelectTimeSegment(box, GetTimeSegment(box.CaretIndex));
        }

        private static void TimeEditor_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            var box = (TextBox)sender;
            if (box.IsReadOnly)
                return;

            // A typed colon only jumps to the next segment and never inserts a character. From
            // seconds it stays on seconds.
            if (e.Text == ":")
            {
                int separatorSegment = GetTimeSegment(box.SelectionStart);
                SelectTimeSegment(box, Math.Min(2, separatorSegment + 1));
                e.Handled = true;
                return;
            }

            // Everything except a single digit is blocked, so the text can change only through the
            // rewrite below.
            if (e.Text.Length != 1 || e.Text[0] < '0' || e.Text[0] > '9')
            {
                e.Handled = true;
                return;
            }

            // If the current text does not parse as a valid time, typing starts again from
            // 00:00:00.
            string value = EnsureDisplayTimeShape(box.Text);
            int segment = GetTimeSegment(box.SelectionStart);
            int digitIndex = segment == 0 ? 0 : (segment == 1 ? 3 : 6);
            char[] chars = value.ToCharArray();
            // True when exactly the segment's second digit is selected, which is the state left
            // after typing the first digit. Example: with hours selected, typing 1 writes index 0
            // and selects index 1. Typing 4 then overwrites index 1, giving 14, and moves to the
            // minutes.
            bool caretOverwrite = box.SelectionLength == 1 && box.SelectionStart == digitIndex + 1;
            int replaceIndex = caretOverwrite ? digitIndex + 1 : digitIndex;
            chars[replaceIndex] = e.Text[0];
            // Assigning Text resets the selection, so the branches below set it again explicitly.
            box.Text = new string(chars);

            if (!caretOverwrite)
                box.Select(digitIndex + 1, 1);
            else if (segment < 2)
                SelectTimeSegment(box, segment + 1);
            else
            {
                box.CaretIndex = box.Text.Length;
                box.SelectionLength = 0;
            }
            e.Handled = true;
        }

        /// <summary>
        /// Left and Right step between segments, clamped to hours and seconds. Back and Delete zero
        /// the whole current segment rather than one character. Other keys, such as Tab, keep their
        /// normal behaviour.
        /// </summary>
        private static void TimeEditor_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            var box = (TextBox)sender;
            if (e.Key == Key.Left)
            {
                SelectTimeSegment(box, Math.Max(0, GetTimeSegment(box.SelectionStart) - 1));
                e.Handled = true;
                return;
            }
            if (e.Key == Key.Right)
            {
                SelectTimeSegment(box, Math.Min(2, GetTimeSegment(box.SelectionStart) + 1));
                e.Handled = true;
                return;
            }
            if (e.Key == Key.Back || e.Key == Key.Delete)
            {
                if (!box.IsReadOnly)
                {
                    int segment = GetTimeSegment(box.SelectionStart);
                    char[] chars = EnsureDisplayTimeShape(box.Text).ToCharArray();
                    int digitIndex = segment == 0 ? 0 : (segment == 1 ? 3 : 6);
                    chars[digitIndex] = '0';
                    chars[digitIndex + 1] = '0';
                    box.Text = new string(chars);
                    SelectTimeSegment(box, segment);
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Only Unicode text that normalizes to a valid time is accepted, and it replaces the whole
        /// box. The paste command is cancelled in every case. On success the text has already been
        /// set directly, so the default insertion must not run as well.
        /// </summary>
        private static void TimeEditor_Pasting(object sender, DataObjectPastingEventArgs e)
        {
            var box = (TextBox)sender;
            if (!e.SourceDataObject.GetDataPresent(DataFormats.UnicodeText, true))
            {
                e.CancelCommand();
                return;
            }

            // A non-string result becomes null, which TryNormalizeDisplayTimeText rejects.
            string pasted = e.SourceDataObject.GetData(DataFormats.UnicodeText) as string;
            string normalized;
            if (!TryNormalizeDisplayTimeText(pasted, out normalized))
            {
                e.CancelCommand();
                return;
            }

            box.Text = normalized;
            box.CaretIndex = box.Text.Length;
            box.SelectionLength = 0;
            e.CancelCommand();
        }

        private static int GetTimeSegment(int caretIndex)
        {
            // The caret index just after a segment's second digit still counts as that segment.
            // Index 2 means hours and index 5 means minutes.
            if (caretIndex <= 2) return 0;   // HH
            if (caretIndex <= 5) return 1;   // MM
            return 2;                         // SS
        }

        private static void SelectTimeSegment(TextBox box, int segment)
        {
            int index = segment == 0 ? 0 : (segment == 1 ? 3 : 6);
            box.Select(index, 2);
        }

        private static string EnsureDisplayTimeShape(string value)
        {
            string normalized;
            return TryNormalizeDisplayTimeText(value, out normalized) ? normalized : "00:00:00";
        }

        /// <summary>
        /// Produces the canonical two-digit HH:MM:SS form, or false. A six-character entry without
        /// colons is split 2-2-2, so 093000 becomes 09:30:00, and 9:5:0 becomes 09:05:00 after the
        /// parse-and-format round trip.
        /// </summary>
        private static bool TryNormalizeDisplayTimeText(string value, out string normalized)
        {
            normalized = null;
            if (string.IsNullOrWhiteSpace(value))
                return false;

            string trimmed = value.Trim();
            if (trimmed.Length == 6 && trimmed.IndexOf(':') < 0)
                trimmed = trimmed.Substring(0, 2) + ":" + trimmed.Substring(2, 2) + ":" + trimmed.Substring(4, 2);

            int seconds;
            if (!TryParseDisplayTime(trimmed, out seconds))
                return false;
            normalized = FormatDisplayTime(seconds);
            return true;
        }

        /// <summary>
        /// Plain editor for the passenger count. All of its checking happens later in ValidateRows.
        /// </summary>
        private static TextBox AddEditor(Grid grid, int row, int column, string value)
        {
            var box = new TextBox { Text = value ?? string.Empty, Margin = new Thickness(4), VerticalContentAlignment = VerticalAlignment.Center };
            box.GotKeyboardFocus += (s, e) => ((TextBox)s).SelectAll();
            var border = new Border
            {
                BorderBrush = new SolidColorBrush(Color.FromRgb(220, 220, 220)),
                BorderThickness = new Thickness(0.5),
                Background = Brushes.White
            };
            border.Child = box;
            Grid.SetRow(border, row);
            Grid.SetColumn(border, column);
            grid.Children.Add(border);
            return box;
        }

        /// <summary>
        /// Read-only dwell cell. ValidateRows overwrites its text on every pass.
        /// </summary>
        private static TextBlock AddReadOnlyText(Grid grid, int row, int column, string value)
        {
            var block = new TextBlock
            {
                Text = value ?? string.Empty,
                Margin = new Thickness(4),
                Padding = new Thickness(4, 2, 4, 2),
                VerticalAlignment = VerticalAlignment.Center,
                TextAlignment = TextAlignment.Center
            };
            var border = new Border
            {
                BorderBrush = new SolidColorBrush(Color.FromRgb(220, 220, 220)),
                BorderThickness = new Thickness(0.5),
                Background = new SolidColorBrush(Color.FromRgb(248, 248, 248))
            };
            border.Child = block;
            Grid.SetRow(border, row);
            Grid.SetColumn(border, column);
            grid.Children.Add(border);
            return block;
        }

        private void Editor_TextChanged(object sender, TextChangedEventArgs e)
        {
            LiveValidate();
        }

        private void LiveValidate()
        {
            TextBox firstInvalid;
            string message;
            bool valid = ValidateRows(false, out firstInvalid, out message);
            // Guards against a validation call before BuildUi has created the status block.
            if (statusText != null)
            {
                statusText.Text = valid ? TrackViewer.catalog.GetString("Timetable is valid.") : message;
                statusText.Foreground = valid ? Brushes.DarkGreen : Brushes.DarkRed;
            }
        }

        /// <summary>
        /// Walks the rows in travel order and resolves each shown time to absolute seconds. The
        /// arrival must be no earlier than the previous departure, or the service start for the
        /// first row, and may roll over to the next day. The departure must be no earlier than that
        /// arrival and never rolls over unless its stored day is kept. On commit each fully valid
        /// row is written into its stop, and Stops is rebuilt only when all rows are valid. Only
        /// the first failure's box and message are reported.
        /// </summary>
        private bool ValidateRows(bool commit, out TextBox firstInvalidBox, out string firstMessage)
        {
            firstInvalidBox = null;
            firstMessage = null;
            int previousDeparture = serviceStartSeconds;
            bool chainValid = true;
            bool allValid = true;

            // Clears the colors and badges from the previous pass, so only this pass's problems
            // and days remain visible.
            foreach (var r in rows)
            {
                r.Arrival.Background = Brushes.White;
                r.Departure.Background = Brushes.White;
                r.Passengers.Background = Brushes.White;
                r.ArrivalDay.Text = string.Empty;
                r.DepartureDay.Text = string.Empty;
            }

            for (int rowIndex = 0; rowIndex < rows.Count; rowIndex++)
            {
                var r = rows[rowIndex];
                int displayArrival = 0;
                int displayDeparture = 0;
                // These defaults are used only when a value fails. Such values are never committed
                // and never passed to the next row.
                int resolvedArrival = serviceStartSeconds;
                int resolvedDeparture = serviceStartSeconds;
                bool arrivalOk = TryParseDisplayTime(r.Arrival.Text, out displayArrival);
                bool departureOk = TryParseDisplayTime(r.Departure.Text, out displayDeparture);
                int passengers;
                // The count is trimmed and parsed with the invariant culture. Zero is allowed and
                // negatives are rejected.
                bool passengersOk = int.TryParse((r.Passengers.Text ?? string.Empty).Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out passengers) && passengers >= 0;

                if (!arrivalOk)
                {
                    displayArrival = 0;
                    MarkInvalid(r.Arrival, TrackViewer.catalog.GetString("Invalid arrival time at stop ") + r.Stop.StationName +
                        TrackViewer.catalog.GetString(". Use HH:MM:SS with hours 00-23."), ref allValid, ref firstInvalidBox, ref firstMessage);
                }
                if (!departureOk)
                {
                    displayDeparture = 0;
                    MarkInvalid(r.Departure, TrackViewer.catalog.GetString("Invalid departure time at stop ") + r.Stop.StationName +
                        TrackViewer.catalog.GetString(". Use HH:MM:SS with hours 00-23."), ref allValid, ref firstInvalidBox, ref firstMessage);
                }
                if (!passengersOk)
                {
                    passengers = 0;
                    MarkInvalid(r.Passengers, TrackViewer.catalog.GetString("Passenger count at stop ") + r.Stop.StationName +
                        TrackViewer.catalog.GetString(" must be a non-negative whole number."), ref allValid, ref firstInvalidBox, ref firstMessage);
                }

                if (arrivalOk)
                {
                    if (chainValid)
                    {
                        // The minimum is the chain's previous departure. Example: previous
                        // departure 23:50:00 (85800) and typed arrival 00:05:00 (300). The
                        // same-day value 300 is too early, so it rolls over to 86700 and shows
                        // D+1.
                        if (!TryResolveDisplayTime(
                            displayArrival,
                            previousDeparture,
                            r.LastResolvedArrival,
                            !r.ArrivalEdited,
                            true,
                            out resolvedArrival))
                        {
                            MarkInvalid(r.Arrival, TrackViewer.catalog.GetString("Arrival at stop ") + r.Stop.StationName +
                                TrackViewer.catalog.GetString(" must not be earlier than departure from the previous stop."),
                                ref allValid, ref firstInvalidBox, ref firstMessage);
                            arrivalOk = false;
                        }

                        // An edited arrival equal to the previous departure may be meant for the next day.
                        if (arrivalOk && commit && r.ArrivalEdited && resolvedArrival == previousDeparture)
                        {
                            var answer = AskSameTimeNextDay(r.Stop.DisplayName);
                            if (answer == MessageBoxResult.Cancel)
                            {
                                firstInvalidBox = r.Arrival;
                                firstMessage = TrackViewer.catalog.GetString("Time confirmation was cancelled.");
                                return false;
                            }
                            if (answer == MessageBoxResult.Yes)
                                resolvedArrival += DaySeconds;
                        }
                    }
                    else
                    {
                        // Once a chain is broken, remain as close as possible to the old
                        // absolute values while the user fixes the earlier stop.
                        resolvedArrival = (!r.ArrivalEdited && r.LastResolvedArrival >= 0
                            ? Math.Max(0, r.LastResolvedArrival / DaySeconds)
                            : 0) * DaySeconds + displayArrival;
                    }

                    // The next-day answer above can push a value past the range even when
                    // resolution succeeded, so the range is checked again here.
                    if (resolvedArrival > MaxTimeSeconds)
                    {
                        MarkInvalid(r.Arrival, TrackViewer.catalog.GetString("The resolved arrival time is outside the supported range of two timetable days."),
                            ref allValid, ref firstInvalidBox, ref firstMessage);
                        arrivalOk = false;
                    }
                }

                // The departure is resolved only against a usable arrival. Otherwise it keeps the
                // service-start default and this row is not committed.
                if (arrivalOk && departureOk)
                {
                    if (!TryResolveDisplayTime(
                        displayDeparture,
                        resolvedArrival,
                        r.LastResolvedDeparture,
                        !r.DepartureEdited,
                        false,
                        out resolvedDeparture))
                    {
                        MarkInvalid(r.Departure, TrackViewer.catalog.GetString("Departure at stop ") + r.Stop.StationName +
                            TrackViewer.catalog.GetString(" must not be earlier than arrival."), ref allValid, ref firstInvalidBox, ref firstMessage);
                        departureOk = false;
                    }
                    if (departureOk && resolvedDeparture > MaxTimeSeconds)
                    {
                        MarkInvalid(r.Departure, TrackViewer.catalog.GetString("The resolved departure time is outside the supported range of two timetable days."),
                            ref allValid, ref firstInvalidBox, ref firstMessage);
                        departureOk = false;
                    }
                }

                if (arrivalOk && rowIndex > 0 && chainValid && resolvedArrival < previousDeparture)
                {
                    MarkInvalid(r.Arrival, TrackViewer.catalog.GetString("Arrival at stop ") + r.Stop.StationName +
                        TrackViewer.catalog.GetString(" must not be earlier than departure from the previous stop."), ref allValid, ref firstInvalidBox, ref firstMessage);
                    arrivalOk = false;
                }

                // Only accepted values are stored. A bad entry leaves the last good absolute time
                // in place for day keeping and for the broken-chain fallback.
                if (arrivalOk)
                {
                    r.LastResolvedArrival = resolvedArrival;
                    UpdateDayBadge(r.ArrivalDay, resolvedArrival);
                }
                if (departureOk)
                {
                    r.LastResolvedDeparture = resolvedDeparture;
                    UpdateDayBadge(r.DepartureDay, resolvedDeparture);
                }

                // Dwell is the difference of absolute times, so a stop spanning midnight still
                // shows a positive dwell.
                if (arrivalOk && departureOk && resolvedDeparture >= resolvedArrival)
                    r.Dwell.Text = FormatDuration(resolvedDeparture - resolvedArrival);
                else
                    r.Dwell.Text = "—";

                // A row is written only if all three fields are valid. Its edited flags are
                // cleared so later passes keep the committed day.
                if (commit && arrivalOk && departureOk && passengersOk)
                {
                    r.Stop.ArrivalTimeSeconds = resolvedArrival;
                    r.Stop.DepartureTimeSeconds = resolvedDeparture;
                    r.Stop.PassengerCount = passengers;
                    r.ArrivalEdited = false;
                    r.DepartureEdited = false;
                }

                // Any bad time breaks the chain for every later row. A bad passenger count does
                // not.
                bool rowChainValid = chainValid && arrivalOk && departureOk;
                if (rowChainValid)
                    previousDeparture = resolvedDeparture;
                chainValid = rowChainValid;
            }

            if (commit && allValid)
            {
                // After this, Stops holds Clone results, and rows keep writing into their own stop
                // objects.
                Stops = rows.Select(r => r.Stop.Clone()).ToList();
            }
            return allValid;
        }

        private MessageBoxResult AskSameTimeNextDay(string stopName)
        {
            var format = TrackViewer.catalog.GetString("The arrival time at {0} is the same as the previous time. Is this stop on the next day?\n\nYes = next day (D+1)\nNo = same day\nCancel = return to editing.");
            return MessageBox.Show(
                this,
                string.Format(CultureInfo.CurrentCulture, format, stopName),
                TrackViewer.catalog.GetString("Activity Editor - Traffic"),
                MessageBoxButton.YesNoCancel,
                MessageBoxImage.Question);
        }

        /// <summary>
        /// Places a time of day on an absolute day. A stored value is kept when the field is marked
        /// for it, the value is in range and not below the minimum, and its time of day matches.
        /// Otherwise the time goes on the minimum's day, then optionally on the following day, and
        /// fails if neither works. Example: stored 87000 (D+1 00:10), shown 00:10:00, minimum
        /// 84600. The result is 87000, which lets a departure stay after midnight.
        /// </summary>
        private static bool TryResolveDisplayTime(
            int localSeconds,
            int minimumAbsoluteSeconds,
            int storedAbsoluteSeconds,
            bool preserveStoredDay,
            bool allowNextDayRollover,
            out int resolvedSeconds)
        {
            // If an unedited display row still has its previous stored absolute time, keep
            // that instance.
            if (preserveStoredDay &&
                storedAbsoluteSeconds >= minimumAbsoluteSeconds &&
                storedAbsoluteSeconds <= MaxTimeSeconds &&
                PositiveDaySeconds(storedAbsoluteSeconds) == localSeconds)
            {
                resolvedSeconds = storedAbsoluteSeconds;
                return true;
            }

            // A negative minimum counts as day 0.
            int dayCount = Math.Max(0, minimumAbsoluteSeconds / DaySeconds);
            int sameDay = dayCount * DaySeconds + localSeconds;
            if (sameDay >= minimumAbsoluteSeconds)
            {
                resolvedSeconds = sameDay;
                return true;
            }

            if (allowNextDayRollover)
            {
                resolvedSeconds = sameDay + DaySeconds;
                return resolvedSeconds <= MaxTimeSeconds;
            }

            // The out value is still set on failure, but callers ignore it once false is returned.
            resolvedSeconds = sameDay;
            return false;
        }

        /// <summary>
        /// A true modulo into 0..86399. Example: -60 gives 86340 rather than -60.
        /// </summary>
        private static int PositiveDaySeconds(int seconds)
        {
            int value = seconds % DaySeconds;
            return value < 0 ? value + DaySeconds : value;
        }

        /// <summary>
        /// Example: 90000 shows D+1, and anything below 86400, or negative, shows nothing.
        /// </summary>
        private static void UpdateDayBadge(TextBlock badge, int absoluteSeconds)
        {
            if (badge == null)
                return;
            int day = Math.Max(0, absoluteSeconds / DaySeconds);
            badge.Text = day > 0 ? "D+" + day.ToString(CultureInfo.InvariantCulture) : string.Empty;
        }

        /// <summary>
        /// Every failing box is tinted, but only the first failure sets the reported box and
        /// message.
        /// </summary>
        private static void MarkInvalid(TextBox box, string message, ref bool valid, ref TextBox firstInvalidBox, ref string firstMessage)
        {
            box.Background = Brushes.MistyRose;
            valid = false;
            if (firstInvalidBox == null)
            {
                firstInvalidBox = box;
                firstMessage = message;
            }
        }

        private void Apply_Click(object sender, RoutedEventArgs e)
        {
            TextBox firstInvalid;
            string message;
            // Commits the valid rows. On failure it focuses the first bad box and re-runs a live
            // pass so the status line shows the current problem.
            if (!ValidateRows(true, out firstInvalid, out message))
            {
                FocusInvalid(firstInvalid);
                LiveValidate();
                return;
            }
            statusText.Text = TrackViewer.catalog.GetString("Changes applied. You can continue editing the timetable.");
            statusText.Foreground = Brushes.DarkGreen;
        }

        /// <summary>
        /// No closes with DialogResult false without validating anything. Yes commits and closes
        /// only if every row passes. Otherwise the window stays open on the first bad box.
        /// </summary>
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            var result = MessageBox.Show(
                this,
                TrackViewer.catalog.GetString("Do you want to apply the timetable and continue?\n\nYes = apply the timetable and continue.\nNo = close without applying it.\nCancel = stay in this window."),
                TrackViewer.catalog.GetString("Activity Editor - Traffic"),
                MessageBoxButton.YesNoCancel,
                MessageBoxImage.Question);
            if (result == MessageBoxResult.Cancel)
                return;
            if (result == MessageBoxResult.No)
            {
                DialogResult = false;
                Close();
                return;
            }

            TextBox firstInvalid;
            string message;
            if (!ValidateRows(true, out firstInvalid, out message))
            {
                FocusInvalid(firstInvalid);
                LiveValidate();
                return;
            }
            DialogResult = true;
            Close();
        }

        /// <summary>
        /// A null box, which can come from a pass with no failure, is ignored.
        /// </summary>
        private static void FocusInvalid(TextBox box)
        {
            if (box == null)
                return;
            box.Focus();
            box.SelectAll();
        }

        /// <summary>
        /// Per-row state for ValidateRows. The edited flags are set by typing in a time box and
        /// cleared by a commit or a shift. LastResolved* hold the last accepted absolute seconds,
        /// which keep a field's day while it is unedited.
        /// </summary>
        private sealed class RowControls
        {
            public ActivityStationStop Stop;
            public TextBox Arrival;
            public TextBox Departure;
            public TextBox Passengers;
            public TextBlock Dwell;
            public TextBlock ArrivalDay;
            public TextBlock DepartureDay;
            public bool ArrivalEdited;
            public bool DepartureEdited;
            public int LastResolvedArrival;
            public int LastResolvedDeparture;
        }

        /// <summary>
        /// Every row must validate first, and this pass does not commit, so no stop is written. All
        /// shifted values are then range-checked before any box changes, so an out-of-range shift
        /// changes nothing. Shifting works on absolute values. Example: 23:58:00 (86280) shifted by
        /// +00:05:00 gives 86580, shown as 00:03:00 with D+1.
        /// </summary>
        private void ShiftTimes_Click(object sender, RoutedEventArgs e)
        {
            if (rows.Count == 0 || shiftStartCombo.SelectedIndex < 0)
                return;

            int offsetSeconds;
            if (!TryParseSignedTimeShift(shiftOffsetBox.Text, out offsetSeconds))
            {
                MessageBox.Show(
                    this,
                    TrackViewer.catalog.GetString("Enter a valid time shift, for example +00:05:00 or -00:02:00."),
                    TrackViewer.catalog.GetString("Activity Editor - Traffic"),
                    MessageBoxButton.OK,
                    MessageBoxImage.Warning);
                shiftOffsetBox.Focus();
                shiftOffsetBox.SelectAll();
                return;
            }

            TextBox firstInvalidBox;
            string firstMessage;
            if (!ValidateRows(false, out firstInvalidBox, out firstMessage))
            {
                FocusInvalid(firstInvalidBox);
                return;
            }

            int startIndex = shiftStartCombo.SelectedIndex;
            var shiftedArrivals = new List<int>();
            var shiftedDepartures = new List<int>();
            // Rows before the chosen stop keep their times. If a negative shift moves a row before
            // the previous departure, the final LiveValidate reports it.
            for (int i = startIndex; i < rows.Count; i++)
            {
                int arrival = rows[i].LastResolvedArrival;
                int departure = rows[i].LastResolvedDeparture;
                int shiftedArrival = arrival + offsetSeconds;
                int shiftedDeparture = departure + offsetSeconds;
                if (shiftedArrival < 0 || shiftedArrival > MaxTimeSeconds ||
                    shiftedDeparture < 0 || shiftedDeparture > MaxTimeSeconds)
                {
                    MessageBox.Show(
                        this,
                        TrackViewer.catalog.GetString("Time shift would move a value outside the supported range 00:00:00-47:59:59."),
                        TrackViewer.catalog.GetString("Activity Editor - Traffic"),
                        MessageBoxButton.OK,
                        MessageBoxImage.Warning);
                    return;
                }
                shiftedArrivals.Add(shiftedArrival);
                shiftedDepartures.Add(shiftedDeparture);
            }

            for (int i = startIndex; i < rows.Count; i++)
            {
                int shiftedRowIndex = i - startIndex;
                rows[i].Arrival.Text = FormatDisplayTime(shiftedArrivals[shiftedRowIndex]);
                rows[i].Departure.Text = FormatDisplayTime(shiftedDepartures[shiftedRowIndex]);
                // Assigned after the Text updates because each assignment runs LiveValidate, which
                // can rewrite these fields. Setting them last and clearing the edited flags lets
                // the final pass keep the shifted days.
                rows[i].LastResolvedArrival = shiftedArrivals[shiftedRowIndex];
                rows[i].LastResolvedDeparture = shiftedDepartures[shiftedRowIndex];
                rows[i].ArrivalEdited = false;
                rows[i].DepartureEdited = false;
                UpdateDayBadge(rows[i].ArrivalDay, shiftedArrivals[shiftedRowIndex]);
                UpdateDayBadge(rows[i].DepartureDay, shiftedDepartures[shiftedRowIndex]);
            }
            LiveValidate();
        }

        /// <summary>
        /// Shows the time of day only. 90000 becomes 01:00:00, and negative input shows 00:00:00.
        /// </summary>
        private static string FormatDisplayTime(int seconds)
        {
            if (seconds < 0) seconds = 0;
            int secondOfDay = PositiveDaySeconds(seconds);
            int h = secondOfDay / 3600;
            int m = (secondOfDay % 3600) / 60;
            int s = secondOfDay % 60;
            return string.Format(CultureInfo.InvariantCulture, "{0:00}:{1:00}:{2:00}", h, m, s);
        }

        /// <summary>
        /// Not wrapped at a day, so hours can exceed 23. 90000 gives 25:00:00.
        /// </summary>
        private static string FormatDuration(int seconds)
        {
            if (seconds < 0) return "—";
            int h = seconds / 3600;
            int m = (seconds % 3600) / 60;
            int s = seconds % 60;
            return string.Format(CultureInfo.InvariantCulture, "{0:00}:{1:00}:{2:00}", h, m, s);
        }

        /// <summary>
        /// Needs exactly three colon-separated integers, with hours 0-23 and minutes and seconds
        /// 0-59. Single digits such as 7:5:3 are accepted.
        /// </summary>
        private static bool TryParseDisplayTime(string value, out int seconds)
        {
            seconds = 0;
            if (string.IsNullOrWhiteSpace(value)) return false;
            var parts = value.Trim().Split(':');
            if (parts.Length != 3) return false;
            int h, m, s;
            if (!int.TryParse(parts[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out h)) return false;
            if (!int.TryParse(parts[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out m)) return false;
            if (!int.TryParse(parts[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out s)) return false;
            if (h < 0 || h > 23 || m < 0 || m > 59 || s < 0 || s > 59) return false;
            seconds = h * 3600 + m * 60 + s;
            return true;
        }

        /// <summary>
        /// One leading plus or minus sign is removed and applied to the result, and no sign means
        /// positive. The rest is parsed by ActivityTrafficPropertiesWindow.TryParseTime, which
        /// rejects anything it cannot read.
        /// </summary>
        private static bool TryParseSignedTimeShift(string value, out int seconds)
        {
            seconds = 0;
            if (string.IsNullOrWhiteSpace(value)) return false;
            string trimmed = value.Trim();
            int sign = 1;
            if (trimmed.StartsWith("+", StringComparison.Ordinal))
            {
                trimmed = trimmed.Substring(1);
            }
            else if (trimmed.StartsWith("-", StringComparison.Ordinal))
            {
                sign = -1;
                trimmed = trimmed.Substring(1);
            }

            int parsed;
            if (!ActivityTrafficPropertiesWindow.TryParseTime(trimmed, out parsed))
                return false;
            seconds = sign * parsed;
            return true;
        }
    }
}
