/*
 * Shows a modal dialog listing the consist files in the install folder's TRAINS\CONSISTS
 * directory, filtered by text and by whether every vehicle has dimensions, and returns the choice
 * through SelectedConsist with DialogResult true. The constructor builds the layout in code and
 * fills the grid at once from a cached list when there is one. The first render then starts a
 * background reload. File changes are debounced through a watcher and timer into further reloads,
 * and the create and edit buttons reload after saving. Every reload and filter change passes
 * through ApplyFilter, which rebuilds the rows and refreshes the summary, details and buttons.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;
using NORVELIN.Menu;
using Path = System.IO.Path;

namespace NORVELIN.TrackViewer.ActivityEditing
{
    /// <summary>
    /// Modal picker window; callers read SelectedConsist only after a true DialogResult, because
    /// AcceptSelection is the only place that sets it.
    /// </summary>
    internal sealed class ConsistSelectionWindow : Window
    {
        /// <summary>
        /// Set only by AcceptSelection, and only to a consist whose dimensions are all known; stays
        /// null when the dialog is cancelled.
        /// </summary>
        public ActivityConsistInfo SelectedConsist { get; private set; }

        private readonly TextBox filterBox;
        private readonly CheckBox usableCheckBox;
        private readonly CheckBox missingCheckBox;
        private readonly DataGrid consistGrid;
        private readonly TextBlock summaryText;
        private readonly TextBlock loadingText;
        private readonly ProgressBar loadingBar;

        private readonly TextBlock selectedHeader;
        private readonly TextBlock selectedDetails;
        private readonly ListBox vehicleList;

        private readonly Folder installFolder;
        private readonly FileSystemWatcher consistWatcher;
        private readonly System.Windows.Threading.DispatcherTimer refreshTimer;
        private readonly Button editConsistButton;
        private readonly Button selectButton;
        /// <summary>
        /// Id of the consist passed in by the caller, or an empty string when none was given; used
        /// to preselect that row on the first fill.
        /// </summary>
        private readonly string initialSelectedId;

        /// <summary>
        /// Token source of the newest background load; replaced and cancelled on every reload, and
        /// disposed and cleared when the window closes.
        /// </summary>
        private CancellationTokenSource loadCancellation;
        /// <summary>
        /// Incremented by each reload so that a finishing task can tell whether a newer reload has
        /// started since it began.
        /// </summary>
        private int loadGeneration;
        /// <summary>
        /// True while a load that started with an empty list is in progress; it blocks the Select
        /// button and switches the details pane to the loading message.
        /// </summary>
        private bool isLoading;

        /// <summary>
        /// Full unfiltered list from the last load or the cache; ApplyFilter derives the visible
        /// rows from it and UpdateSummary counts over it.
        /// </summary>
        private List<ActivityConsistInfo> allConsists = new List<ActivityConsistInfo>();

        public ConsistSelectionWindow(ActivityConsistInfo current, Folder installFolder)
        {
            this.installFolder = installFolder;
            // A null current consist, or one with a null Id, becomes an empty string, which
            // ApplyFilter treats as "no preference".
            initialSelectedId = current?.Id ?? string.Empty;

            Title = TrackViewer.catalog.GetString("Activity Editor - select consist");
            Width = 900;
            Height = 650;
            MinWidth = 700;
            MinHeight = 480;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            ResizeMode = ResizeMode.CanResizeWithGrip;

            // Applied before any child controls are created.
            ActivityEditorVisualStyle.Apply(this);

            // In a DockPanel the last child added fills the remaining space, so the bottom and top
            // panels are added first and consistGrid last.
            var root = new DockPanel
            {
                Margin = new Thickness(14, 14, 14, 8)
            };
            Content = root;

            var buttons = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                HorizontalAlignment = HorizontalAlignment.Right,
                Margin = new Thickness(0, 8, 0, 0)
            };

            var createConsistButton = new Button
            {
                Content = TrackViewer.catalog.GetString("Create consist..."),
                MinWidth = 145,
                Height = 30,
                Margin = new Thickness(0, 0, 8, 0),
                ToolTip = TrackViewer.catalog.GetString("Create a consist directly in the Activity Editor.")
            };
            createConsistButton.Click += CreateConsist_Click;

            editConsistButton = new Button
            {
                Content = TrackViewer.catalog.GetString("Edit consist"),
                MinWidth = 100,
                Height = 30,
                Margin = new Thickness(0, 0, 8, 0),
                ToolTip = TrackViewer.catalog.GetString("Edit the selected consist directly in the Activity Editor."),
                IsEnabled = false
            };
            editConsistButton.Click += EditConsist_Click;

            var cancelButton = new Button
            {
                Content = TrackViewer.catalog.GetString("Cancel"),
                Width = 100,
                Height = 30,
                IsCancel = true,
                Margin = new Thickness(8, 0, 0, 0)
            };

            selectButton = new Button
            {
                Content = TrackViewer.catalog.GetString("Select"),
                Width = 100,
                Height = 30,
                IsDefault = true,
                Margin = new Thickness(8, 0, 0, 0),
                IsEnabled = false
            };
            selectButton.Click += Ok_Click;

            buttons.Children.Add(createConsistButton);
            buttons.Children.Add(editConsistButton);
            buttons.Children.Add(cancelButton);
            buttons.Children.Add(selectButton);
            // Docked bottom before detailsBorder, so the buttons sit at the very bottom and the
            // details box stacks just above them.
            DockPanel.SetDock(buttons, Dock.Bottom);
            root.Children.Add(buttons);

            var detailsPanel = new StackPanel();
            selectedHeader = new TextBlock
            {
                FontWeight = FontWeights.SemiBold,
                TextWrapping = TextWrapping.Wrap
            };
            detailsPanel.Children.Add(selectedHeader);

            selectedDetails = new TextBlock
            {
                Margin = new Thickness(0, 3, 0, 5),
                Foreground = Brushes.DimGray,
                TextWrapping = TextWrapping.Wrap
            };
            detailsPanel.Children.Add(selectedDetails);

            vehicleList = new ListBox
            {
                MaxHeight = 95,
                BorderThickness = new Thickness(0),
                Background = Brushes.Transparent,
                Padding = new Thickness(0),
                Margin = new Thickness(0)
            };
            detailsPanel.Children.Add(vehicleList);

            var detailsBorder = new Border
            {
                BorderBrush = ActivityEditorVisualStyle.BorderBrush,
                BorderThickness = new Thickness(1),
                CornerRadius = new CornerRadius(3),
                Background = ActivityEditorVisualStyle.InfoBackground,
                Padding = new Thickness(9),
                Margin = new Thickness(0, 8, 0, 0),
                Child = detailsPanel
            };
            DockPanel.SetDock(detailsBorder, Dock.Bottom);
            root.Children.Add(detailsBorder);

            var topPanel = new StackPanel
            {
                Margin = new Thickness(0, 0, 0, 10)
            };

            var searchGrid = new Grid();
            // Columns: label, stretching search box, spacer, progress bar, spacer, loading text;
            // the progress bar and loading text share the row with the search box.
            searchGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(70) });
            searchGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            searchGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(12) });
            searchGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(130) });
            searchGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(8) });
            searchGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(150) });

            var searchLabel = new TextBlock
            {
                Text = TrackViewer.catalog.GetString("Search:"),
                VerticalAlignment = VerticalAlignment.Center
            };
            Grid.SetColumn(searchLabel, 0);
            searchGrid.Children.Add(searchLabel);

            filterBox = new TextBox
            {
                Height = 26,
                VerticalContentAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Stretch
            };
            filterBox.TextChanged += FilterBox_TextChanged;
            Grid.SetColumn(filterBox, 1);
            searchGrid.Children.Add(filterBox);

            loadingBar = new ProgressBar
            {
                Height = 8,
                IsIndeterminate = true,
                Visibility = Visibility.Collapsed,
                VerticalAlignment = VerticalAlignment.Center
            };
            Grid.SetColumn(loadingBar, 3);
            searchGrid.Children.Add(loadingBar);

            loadingText = new TextBlock
            {
                Text = TrackViewer.catalog.GetString("Loading consists..."),
                Foreground = Brushes.DimGray,
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Left,
                TextTrimming = TextTrimming.CharacterEllipsis,
                Visibility = Visibility.Collapsed
            };
            Grid.SetColumn(loadingText, 5);
            searchGrid.Children.Add(loadingText);
            topPanel.Children.Add(searchGrid);

            // The 70 px left margin matches the label column above, so the check boxes line up
            // under the search box.
            var optionsGrid = new Grid
            {
                Margin = new Thickness(70, 7, 0, 0)
            };
            optionsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            optionsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            optionsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            usableCheckBox = new CheckBox
            {
                Content = TrackViewer.catalog.GetString("Usable"),
                IsChecked = true,
                Margin = new Thickness(0, 0, 16, 0),
                VerticalAlignment = VerticalAlignment.Center
            };
            usableCheckBox.Checked += FilterCheckBox_Changed;
            usableCheckBox.Unchecked += FilterCheckBox_Changed;
            Grid.SetColumn(usableCheckBox, 0);
            optionsGrid.Children.Add(usableCheckBox);

            missingCheckBox = new CheckBox
            {
                Content = TrackViewer.catalog.GetString("With missing dimensions"),
                IsChecked = true,
                Margin = new Thickness(0, 0, 16, 0),
                VerticalAlignment = VerticalAlignment.Center
            };
            missingCheckBox.Checked += FilterCheckBox_Changed;
            missingCheckBox.Unchecked += FilterCheckBox_Changed;
            Grid.SetColumn(missingCheckBox, 1);
            optionsGrid.Children.Add(missingCheckBox);

            summaryText = new TextBlock
            {
                Foreground = Brushes.DimGray,
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Right
            };
            Grid.SetColumn(summaryText, 2);
            optionsGrid.Children.Add(summaryText);

            topPanel.Children.Add(optionsGrid);

            DockPanel.SetDock(topPanel, Dock.Top);
            root.Children.Add(topPanel);

            // The grid cannot be edited, and only one row can be selected, which is what
            // SelectedItem and the details pane rely on.
            consistGrid = new DataGrid
            {
                AutoGenerateColumns = false,
                IsReadOnly = true,
                SelectionMode = DataGridSelectionMode.Single,
                SelectionUnit = DataGridSelectionUnit.FullRow,
                CanUserAddRows = false,
                CanUserDeleteRows = false,
                CanUserReorderColumns = true,
                CanUserResizeColumns = true,
                CanUserSortColumns = true,
                HeadersVisibility = DataGridHeadersVisibility.Column,
                GridLinesVisibility = DataGridGridLinesVisibility.Horizontal,
                Background = Brushes.White,
                BorderBrush = ActivityEditorVisualStyle.BorderBrush,
                BorderThickness = new Thickness(1),
                AlternatingRowBackground = new SolidColorBrush(Color.FromRgb(248, 248, 248))
            };

            consistGrid.Columns.Add(new DataGridTextColumn
            {
                Header = TrackViewer.catalog.GetString("Name"),
                Binding = new Binding(nameof(ActivityConsistInfo.Name)),
                SortMemberPath = nameof(ActivityConsistInfo.Name),
                Width = new DataGridLength(2, DataGridLengthUnitType.Star)
            });

            consistGrid.Columns.Add(new DataGridTextColumn
            {
                Header = TrackViewer.catalog.GetString("ID"),
                Binding = new Binding(nameof(ActivityConsistInfo.Id)),
                SortMemberPath = nameof(ActivityConsistInfo.Id),
                Width = new DataGridLength(1.4, DataGridLengthUnitType.Star)
            });

            consistGrid.Columns.Add(new DataGridTextColumn
            {
                Header = TrackViewer.catalog.GetString("Cars"),
                Binding = new Binding(nameof(ActivityConsistInfo.VehicleCount)),
                SortMemberPath = nameof(ActivityConsistInfo.VehicleCount),
                Width = new DataGridLength(75)
            });

            // Shows the length with one decimal and a unit, for example 123.45 becomes "123.5 m"
            // (the decimal separator follows the culture in use).
            consistGrid.Columns.Add(new DataGridTextColumn
            {
                Header = TrackViewer.catalog.GetString("Length"),
                Binding = new Binding(nameof(ActivityConsistInfo.TotalLengthM)) { StringFormat = "{0:0.0} m" },
                SortMemberPath = nameof(ActivityConsistInfo.TotalLengthM),
                Width = new DataGridLength(95)
            });

            consistGrid.Columns.Add(new DataGridTextColumn
            {
                Header = TrackViewer.catalog.GetString("Status"),
                Binding = new Binding(nameof(ActivityConsistInfo.StatusText)),
                SortMemberPath = nameof(ActivityConsistInfo.HasMissingDimensions),
                Width = new DataGridLength(155)
            });

            var rowStyle = new Style(typeof(DataGridRow));
            // Rows whose consist has a missing dimension are drawn in dark goldenrod text, so they
            // stand out even when the status column is scrolled off or narrow.
            var missingTrigger = new DataTrigger
            {
                Binding = new Binding(nameof(ActivityConsistInfo.HasMissingDimensions)),
                Value = true
            };
            missingTrigger.Setters.Add(new Setter(Control.ForegroundProperty, Brushes.DarkGoldenrod));
            rowStyle.Triggers.Add(missingTrigger);
            consistGrid.RowStyle = rowStyle;

            consistGrid.SelectionChanged += ConsistGrid_SelectionChanged;
            // Double-click accepts the selected row, but only when the click landed inside a row.
            consistGrid.MouseDoubleClick += (object s, System.Windows.Input.MouseButtonEventArgs e) =>
            {
                var source = e.OriginalSource as DependencyObject;
                // ContainerFromElement finds the row that holds the clicked element; clicks on
                // column headers, empty space or scroll bars find no DataGridRow and are ignored,
                // so resizing or sorting by double-click does not close the dialog.
                if (source == null || !(ItemsControl.ContainerFromElement(consistGrid, source) is DataGridRow))
                    return;
                if (consistGrid.SelectedItem != null)
                    AcceptSelection();
            };

            root.Children.Add(consistGrid);

            // Debounce timer: each watcher event restarts it, so a burst of file events triggers a
            // single reload 650 ms after the last one.
            refreshTimer = new System.Windows.Threading.DispatcherTimer
            {
                Interval = TimeSpan.FromMilliseconds(650)
            };
            refreshTimer.Tick += RefreshTimer_Tick;

            // With no install folder the path is empty, so no folder is created and no watcher is
            // started; consistWatcher then stays null.
            string consistFolder = installFolder == null ? string.Empty : Path.Combine(installFolder.Path, "TRAINS", "CONSISTS");
            if (!string.IsNullOrEmpty(consistFolder))
            {
                // Creating the folder lets the watcher start even on an install without consists
                // yet; failures are ignored, and the Exists check below then decides whether to
                // watch.
                try { Directory.CreateDirectory(consistFolder); }
                catch { }

                if (Directory.Exists(consistFolder))
                {
                    // Watches only .con files directly in the folder, and only creations,
                    // deletions, renames, size changes and write-time changes.
                    consistWatcher = new FileSystemWatcher(consistFolder, "*.con")
                    {
                        NotifyFilter = NotifyFilters.FileName | NotifyFilters.Size | NotifyFilters.LastWrite,
                        IncludeSubdirectories = false,
                        EnableRaisingEvents = true
                    };
                    consistWatcher.Created += ConsistWatcher_Changed;
                    consistWatcher.Changed += ConsistWatcher_Changed;
                    consistWatcher.Deleted += ConsistWatcher_Changed;
                    consistWatcher.Renamed += ConsistWatcher_Changed;
                }
            }

            // A cached list lets the grid fill before the window is first shown; when it is null
            // the grid starts empty and the loading indicator is turned on below.
            List<ActivityConsistInfo> cachedConsists = ActivityConsistInfo.GetCachedConsists(installFolder);
            if (cachedConsists != null)
            {
                allConsists = cachedConsists;
                ApplyFilter(initialSelectedId);
            }

            ContentRendered += ConsistSelectionWindow_ContentRendered;
            Closed += ConsistSelectionWindow_Closed;

            // Loading is shown only when there is no cache; with a cache the later background
            // reload updates the rows silently.
            SetLoadingState(cachedConsists == null);
            UpdateDetails();
            UpdateSummary(allConsists.Count);
        }

        // The window appears immediately. Actual consist parsing and wagon-dimension
        // resolution run on a worker thread and update the grid when the result arrives.
        private async void ConsistSelectionWindow_ContentRendered(object sender, EventArgs e)
        {
            // Unsubscribing first means only the first render starts this initial load.
            ContentRendered -= ConsistSelectionWindow_ContentRendered;
            // With a cached list shown, the row selected when the load finishes is kept.
            await ReloadConsistsAsync(allConsists.Count > 0 ? null : initialSelectedId, false);
        }

        /// <summary>
        /// Loads the consist list off the UI thread and, if this call is still the newest one when
        /// it finishes, replaces allConsists and reapplies the filter with preferredId as the row
        /// to select.
        /// </summary>
        private async Task ReloadConsistsAsync(string preferredId, bool preferNewExternalConsist)
        {
            // Without an install folder there is nothing to read: the list is emptied at once and
            // the details pane shows the "no consist found" text.
            if (installFolder == null)
            {
                allConsists = new List<ActivityConsistInfo>();
                ApplyFilter(preferredId);
                SetLoadingState(false);
                return;
            }

            // A watcher event and the timer can both request a refresh if several Save As
            // actions happen quickly. The generation check ensures only the newest result
            // is applied to the UI; older background tasks are cancelled and ignored.
            int generation = ++loadGeneration;
            // The previous source is cancelled and disposed only after its replacement is stored,
            // so loadCancellation always holds the token of the current call.
            CancellationTokenSource oldCancellation = loadCancellation;
            loadCancellation = new CancellationTokenSource();
            if (oldCancellation != null)
            {
                try { oldCancellation.Cancel(); }
                catch { }
                oldCancellation.Dispose();
            }

            CancellationToken token = loadCancellation.Token;
            // The loading indicator appears only when the grid is empty; a refresh over existing
            // rows keeps them visible and selectable until the new list arrives.
            if (allConsists.Count == 0)
                SetLoadingState(true);

            List<ActivityConsistInfo> consists;
            try
            {
                // The token passed to Task.Run only stops the work if cancellation comes before it
                // starts; GetConsists is not given the token, so a parse already running completes
                // and its result is dropped by the check below.
                consists = await Task.Run(() => ActivityConsistInfo.GetConsists(installFolder), token);
            }
            catch (OperationCanceledException)
            {
                // A load cancelled before it started returns without touching the UI; the newer
                // call that cancelled it handles the update.
                return;
            }
            catch
            {
                // Any other failure is shown as an empty list, so the grid and details pane show
                // the "no consist found" state instead of an error.
                consists = new List<ActivityConsistInfo>();
            }

            // Drops the result when a newer reload has started or the window has closed; for
            // example, generation 3 finishing after generation 4 started leaves the grid as
            // generation 4 sets it.
            if (token.IsCancellationRequested || generation != loadGeneration || !IsLoaded)
                return;

            allConsists = consists ?? new List<ActivityConsistInfo>();
            ApplyFilter(preferredId);
            SetLoadingState(false);
        }

        /// <summary>
        /// Stores the flag and then updates the details pane and buttons, since both depend on
        /// isLoading.
        /// </summary>
        private void SetLoadingState(bool loading)
        {
            isLoading = loading;
            loadingBar.Visibility = loading ? Visibility.Visible : Visibility.Collapsed;
            loadingText.Visibility = loading ? Visibility.Visible : Visibility.Collapsed;
            UpdateDetails();
            UpdateActionButtons();
        }

        private async void CreateConsist_Click(object sender, RoutedEventArgs e)
        {
            // Opened with no file path, as a modal child of this window.
            var editor = new ConsistEditorWindow(installFolder, null, false) { Owner = this };
            editor.ShowDialog();

            // An empty SavedFilePath is taken to mean nothing was saved, so there is no reload.
            if (!string.IsNullOrWhiteSpace(editor.SavedFilePath))
            {
                // The FileSystemWatcher will ordinarily raise the same refresh shortly
                // afterwards. The explicit refresh makes the new selection immediate and
                // still remains safe if the watcher cannot observe the save folder.
                await ReloadConsistsAsync(Path.GetFileNameWithoutExtension(editor.SavedFilePath), false);
            }
        }

        /// <summary>
        /// Reopens the selected consist's file in the editor and, after a save, reloads and selects
        /// the saved file's consist.
        /// </summary>
        private async void EditConsist_Click(object sender, RoutedEventArgs e)
        {
            var selected = consistGrid.SelectedItem as ActivityConsistInfo;
            // Returns without a message when there is no selection or the file no longer exists on
            // disk; the button is normally disabled in those cases.
            if (selected == null || string.IsNullOrWhiteSpace(selected.FilePath) || !File.Exists(selected.FilePath))
                return;

            var editor = new ConsistEditorWindow(installFolder, selected.FilePath, false) { Owner = this };
            editor.ShowDialog();

            if (!string.IsNullOrWhiteSpace(editor.SavedFilePath))
                await ReloadConsistsAsync(Path.GetFileNameWithoutExtension(editor.SavedFilePath), false);
        }

        /// <summary>
        /// Recomputed after every selection change, filter and loading change; File.Exists is
        /// checked each time, so Edit is disabled for a consist whose file has been deleted.
        /// </summary>
        private void UpdateActionButtons()
        {
            var selected = consistGrid == null ? null : consistGrid.SelectedItem as ActivityConsistInfo;
            editConsistButton.IsEnabled = selected != null && !string.IsNullOrWhiteSpace(selected.FilePath) && File.Exists(selected.FilePath);
            // Select needs a consist with all dimensions known and no initial load in progress.
            selectButton.IsEnabled = selected != null && !selected.HasMissingDimensions && !isLoading;
        }

        /// <summary>
        /// Runs on a FileSystemWatcher thread, so the cache is invalidated here while the timer is
        /// restarted on the UI thread through the Dispatcher.
        /// </summary>
        private void ConsistWatcher_Changed(object sender, FileSystemEventArgs e)
        {
            ActivityConsistInfo.InvalidateConsistCache(installFolder);
            Dispatcher.BeginInvoke(new Action(() =>
            {
                // Stop then Start resets the interval, so each new event pushes the reload another
                // 650 ms later.
                refreshTimer.Stop();
                refreshTimer.Start();
            }));
        }

        private async void RefreshTimer_Tick(object sender, EventArgs e)
        {
            // Stopped first so the timer fires once per burst of events rather than repeatedly.
            refreshTimer.Stop();
            // Keeps the currently selected row after the reload, if that consist is still visible.
            string selectedId = (consistGrid.SelectedItem as ActivityConsistInfo)?.Id ?? string.Empty;
            await ReloadConsistsAsync(selectedId, true);
        }

        /// <summary>
        /// Stops the timer, cancels any pending load and stops the watcher, so no reload or watcher
        /// event reaches the closed window; a load still running is then dropped by its IsLoaded
        /// check.
        /// </summary>
        private void ConsistSelectionWindow_Closed(object sender, EventArgs e)
        {
            refreshTimer.Stop();
            if (loadCancellation != null)
            {
                try { loadCancellation.Cancel(); }
                catch { }
                loadCancellation.Dispose();
                loadCancellation = null;
            }
            if (consistWatcher != null)
            {
                consistWatcher.EnableRaisingEvents = false;
                consistWatcher.Dispose();
            }
        }

        private void FilterBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Passing null keeps the current selection when it still matches, and otherwise
            // selects the first visible row.
            ApplyFilter(null);
        }

        private void FilterCheckBox_Changed(object sender, RoutedEventArgs e)
        {
            ApplyFilter(null);
        }

        /// <summary>
        /// Rebuilds the visible rows from allConsists using the two check boxes and the search
        /// text, then chooses a row to select: preferredId if given, else the current selection,
        /// else the first visible row.
        /// </summary>
        private void ApplyFilter(string preferredId)
        {
            // The null checks on controls let this method return, or use defaults, instead of
            // failing if it runs before the constructor has created them.
            if (consistGrid == null)
                return;

            // The current selection is read before ItemsSource is replaced, since the new list
            // replaces the grid's items.
            var currentSelection = consistGrid.SelectedItem as ActivityConsistInfo;
            string selectedId = string.IsNullOrWhiteSpace(preferredId) ? (currentSelection?.Id ?? string.Empty) : preferredId;
            string filter = filterBox == null ? string.Empty : (filterBox.Text ?? string.Empty).Trim();
            bool showUsable = usableCheckBox == null || usableCheckBox.IsChecked == true;
            bool showMissing = missingCheckBox == null || missingCheckBox.IsChecked == true;

            IEnumerable<ActivityConsistInfo> visible = allConsists;
            // With both boxes checked no state filter is applied; with both unchecked every
            // consist is filtered out.
            if (!showUsable || !showMissing)
            {
                // Each consist is tested against the box for its own state; for example, with only
                // "Usable" checked, a consist with a missing dimension gives showMissing false and
                // is hidden.
                visible = visible.Where(c => c.HasMissingDimensions ? showMissing : showUsable);
            }

            if (filter.Length > 0)
            {
                // Case-insensitive substring match on Name or Id; for example "freight" matches
                // the name "Coal Freight" or an Id "FREIGHT_01", and a null Name or Id counts as
                // empty.
                visible = visible.Where(c =>
                    (c.Name ?? string.Empty).IndexOf(filter, StringComparison.CurrentCultureIgnoreCase) >= 0 ||
                    (c.Id ?? string.Empty).IndexOf(filter, StringComparison.CurrentCultureIgnoreCase) >= 0);
            }

            // Materialised once so that the grid, the selection search and the count all use the
            // same list.
            var result = visible.ToList();
            consistGrid.ItemsSource = result;

            ActivityConsistInfo toSelect = null;
            if (!string.IsNullOrWhiteSpace(selectedId))
            {
                // Ids are compared ignoring case, for example "mytrain" selects the consist with
                // Id "MyTrain".
                toSelect = result.FirstOrDefault(c => string.Equals(c.Id, selectedId, StringComparison.OrdinalIgnoreCase));
            }
            // When the preferred Id is not in the filtered list, the first row is selected; with
            // an empty list nothing is selected and the details pane shows the "no match" text.
            if (toSelect == null && result.Count > 0)
            {
                toSelect = result[0];
            }

            if (toSelect != null)
            {
                consistGrid.SelectedItem = toSelect;
                consistGrid.ScrollIntoView(toSelect);
            }

            UpdateSummary(result.Count);
            UpdateDetails();
            UpdateActionButtons();
        }

        /// <summary>
        /// The first three counts are taken from the full list and only the last from the filtered
        /// rows; for example, 10 consists with 3 missing and a filter showing 4 reads "10 consists
        /// | 7 usable consists | 3 consists with missing dimensions | 4 shown consists".
        /// </summary>
        private void UpdateSummary(int visibleCount)
        {
            if (summaryText == null)
                return;

            int usableCount = allConsists.Count(c => !c.HasMissingDimensions);
            int missingCount = allConsists.Count - usableCount;

            string total = TrackViewer.catalog.GetPluralStringFmt("{0} consist", "{0} consists", allConsists.Count);
            string usable = TrackViewer.catalog.GetPluralStringFmt("{0} usable consist", "{0} usable consists", usableCount);
            string missing = TrackViewer.catalog.GetPluralStringFmt("{0} consist with missing dimensions", "{0} consists with missing dimensions", missingCount);
            string shown = TrackViewer.catalog.GetPluralStringFmt("{0} shown consist", "{0} shown consists", visibleCount);

            summaryText.Text = string.Format(System.Globalization.CultureInfo.CurrentCulture,
                "{0} | {1} | {2} | {3}", total, usable, missing, shown);
        }

        private void ConsistGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdateDetails();
            UpdateActionButtons();
        }

        private void UpdateDetails()
        {
            if (selectedHeader == null || selectedDetails == null || vehicleList == null)
                return;

            // The loading message is shown only during an initial load with no rows; a refresh
            // over a list already shown keeps the selected consist's details.
            if (isLoading && allConsists.Count == 0)
            {
                selectedHeader.Text = TrackViewer.catalog.GetString("Loading consists...");
                selectedDetails.Text = TrackViewer.catalog.GetString("The window is ready. Consist files and vehicle dimensions are being loaded in the background.");
                vehicleList.ItemsSource = null;
                return;
            }

            var selected = consistGrid == null ? null : consistGrid.SelectedItem as ActivityConsistInfo;
            if (selected == null)
            {
                // An empty full list and an empty filtered list get different messages, so the
                // user can tell a missing folder content from an overly strict filter.
                selectedHeader.Text = allConsists.Count == 0 ? TrackViewer.catalog.GetString("No consist was found in the TRAINS\\CONSISTS folder.") : TrackViewer.catalog.GetString("No consist matches the current filter.");
                selectedDetails.Text = TrackViewer.catalog.GetString("Select a consist to see its vehicles and dimensions.");
                vehicleList.ItemsSource = null;
                return;
            }

            selectedHeader.Text = string.Format(System.Globalization.CultureInfo.CurrentCulture, "{0}  [{1}]", selected.Name, selected.Id);
            selectedDetails.Text = string.Format(System.Globalization.CultureInfo.CurrentCulture, TrackViewer.catalog.GetString("{0} cars | {1:0.0} m | {2}"), selected.VehicleCount, selected.TotalLengthM, selected.StatusText);

            // Each vehicle becomes one line numbered from 1, for example "1. Name | ENG | 20.5 m",
            // or "DIMENSIONS MISSING" in place of the length when the vehicle has none.
            var vehicles = new List<string>();
            for (int i = 0; i < selected.Vehicles.Count; i++)
            {
                ActivityVehicleInfo vehicle = selected.Vehicles[i];
                string type = vehicle.IsEngine ? "ENG" : "WAG";
                string length = vehicle.HasDimensions ? string.Format(System.Globalization.CultureInfo.CurrentCulture, "{0:0.0} m", vehicle.LengthM) : TrackViewer.catalog.GetString("DIMENSIONS MISSING");
                vehicles.Add(string.Format(System.Globalization.CultureInfo.CurrentCulture, "{0}. {1} | {2} | {3}", i + 1, vehicle.Name, type, length));
            }
            vehicleList.ItemsSource = vehicles;
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            AcceptSelection();
        }

        /// <summary>
        /// Shared by the Select button and a row double-click; the checks here cover the
        /// double-click path, which does not depend on the button being enabled.
        /// </summary>
        private void AcceptSelection()
        {
            var selected = consistGrid.SelectedItem as ActivityConsistInfo;
            if (selected == null)
            {
                MessageBox.Show(this, TrackViewer.catalog.GetString("Select a consist."), TrackViewer.catalog.GetString("Activity Editor"), MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            // A consist with any missing vehicle dimension is refused with an explanation and the
            // dialog stays open.
            if (selected.HasMissingDimensions)
            {
                MessageBox.Show(this,
                    TrackViewer.catalog.GetString("Wagon(Size) could not be loaded for at least one vehicle.\n\n") +
                    TrackViewer.catalog.GetString("The train position preview requires the actual dimensions of all vehicles, so this consist cannot be used yet. ") +
                    TrackViewer.catalog.GetString("Check the consist .eng/.wag files."),
                    TrackViewer.catalog.GetString("Activity Editor"), MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            SelectedConsist = selected;
            // Setting DialogResult on a window shown with ShowDialog makes ShowDialog return true
            // to the caller.
            DialogResult = true;
            Close();
        }
    }
}
