/*
 * A WPF window that edits one consist document. The left list shows the document's vehicles with
 * pictures and missing-file marks. The right list is a searchable catalogue, read in the
 * background from the .eng and .wag files under the trainset folder. Moves, flips, duplicates,
 * removals and additions go through Changed, which marks the document dirty and redraws the
 * vehicle list. Save first copies the name and speed boxes into the document through ApplyFields.
 * Closing asks about unsaved work and cancels the catalogue read, so a late result is dropped.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Folder = NORVELIN.Menu.Folder;

namespace NORVELIN.TrackViewer.ActivityEditing
{
    /// <summary>
    /// Modal editor of one consist: its vehicles front to rear with their pictures, the vehicle
    /// catalogue of TRAINS\TRAINSET to add or replace from, flip and maximum speed. Saving goes
    /// through ConsistEditorDocument and sets SavedFilePath.
    /// </summary>
    internal sealed class ConsistEditorWindow : Window
    {
        /// <summary>
        /// The file saved last; null until a save.
        /// </summary>
        public string SavedFilePath { get; private set; }

        private readonly string installPath, trainset;
        private readonly ConsistEditorDocument document;
        private readonly ListBox vehicleList = new ListBox(), catalogList = new ListBox();
        private readonly TextBox fileBox = new TextBox { Width = 160 }, nameBox = new TextBox { Width = 220 }, speedBox = new TextBox { Width = 70 }, searchBox = new TextBox();
        private readonly TextBlock consistText = new TextBlock(), catalogText = new TextBlock();
        /// <summary>
        /// Cancelled when the window has closed. LoadCatalog passes its token to the background
        /// read and ignores a result that arrives after that.
        /// </summary>
        private readonly CancellationTokenSource cancel = new CancellationTokenSource();
        /// <summary>
        /// Starts empty, ignoring case, and LoadCatalog replaces it with the loaded index. Its keys
        /// are full vehicle file paths, which UpdateVehicles looks up with the paths VehicleFile
        /// builds and ShowCatalog splits into folder and file name.
        /// </summary>
        private Dictionary<string, ConsistVehicleMetadata.Summary> catalog = new Dictionary<string, ConsistVehicleMetadata.Summary>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// A null filePath starts a new consist. With selectMissing the first missing vehicle is
        /// selected, ready to be replaced.
        /// </summary>
        public ConsistEditorWindow(Folder installFolder, string filePath, bool selectMissing)
        {
            installPath = installFolder.Path;
            trainset = Path.Combine(installPath, "TRAINS", "TRAINSET");
            Title = TrackViewer.catalog.GetString("Activity Editor - consist editor");
            Width = 1100;
            Height = 700;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            // A load error is caught so the window still gets a document to build its controls on.
            try { document = filePath == null ? ConsistEditorDocument.Create() : ConsistEditorDocument.Load(filePath); }
            catch (Exception error)
            {
                MessageBox.Show(TrackViewer.catalog.GetString("Cannot open consist:") + "\n" + error.Message, Title, MessageBoxButton.OK, MessageBoxImage.Error);
                // An empty new document closes without a question.
                document = ConsistEditorDocument.Create();
                // The window closes as soon as it has loaded, after the error has been shown.
                Loaded += (sender, e) => Close();
            }
            fileBox.Text = filePath == null ? string.Empty : Path.GetFileNameWithoutExtension(filePath);
            nameBox.Text = filePath == null ? TrackViewer.catalog.GetString("New consist") : document.Name;
            speedBox.Text = SpeedText();
            speedBox.ToolTip = TrackViewer.catalog.GetString("0 means the speed of the leading locomotive");

            var top = Row(Label("File name:"), fileBox, Label("Name:"), nameBox, Label("Maximum consist speed"), Label("Speed (km/h)"), speedBox);
            var bottom = Row(consistText, Button("Save", (sender, e) => Save()), Button("Close", (sender, e) => Close()));
            var consistPanel = Panel(Label("Vehicles in consist (front to rear)"),
                Row(Button("Up", (sender, e) => Move(-1)), Button("Down", (sender, e) => Move(1)), Button("Flip", Flip_Click), Button("Duplicate", Duplicate_Click), Button("Remove", Remove_Click)), vehicleList);
            var catalogPanel = Panel(Label("Available locomotives and wagons"), searchBox,
                Row(Button("Add to consist", Add_Click), Button("Replace", Replace_Click), catalogText), catalogList);
            searchBox.ToolTip = TrackViewer.catalog.GetString("Search vehicles by name or folder");
            searchBox.TextChanged += (sender, e) => ShowCatalog();
            var lists = new Grid();
            lists.ColumnDefinitions.Add(new ColumnDefinition());
            lists.ColumnDefinitions.Add(new ColumnDefinition());
            // The catalogue goes in the right column; the consist panel stays in column 0 by
            // default.
            Grid.SetColumn(catalogPanel, 1);
            lists.Children.Add(consistPanel);
            lists.Children.Add(catalogPanel);
            var root = new DockPanel { Margin = new Thickness(10) };
            DockPanel.SetDock(top, Dock.Top);
            DockPanel.SetDock(bottom, Dock.Bottom);
            root.Children.Add(top);
            root.Children.Add(bottom);
            root.Children.Add(lists);
            Content = root;

            // The list is drawn before the catalogue exists, so names come from the document until
            // LoadCatalog redraws it with catalogue names.
            UpdateVehicles();
            if (selectMissing)
            {
                // FindIndex gives -1 when every vehicle file exists, which leaves nothing
                // selected.
                vehicleList.SelectedIndex = document.Vehicles.FindIndex(v => !File.Exists(VehicleFile(v)));
            }
            Closing += Window_Closing;
            Closed += (sender, e) => cancel.Cancel();
            LoadCatalog();
        }

        private TextBlock Label(string msgid)
        {
            return new TextBlock { Text = TrackViewer.catalog.GetString(msgid), Margin = new Thickness(8, 4, 4, 4), VerticalAlignment = VerticalAlignment.Center };
        }

        private Button Button(string msgid, RoutedEventHandler click)
        {
            var button = new Button { Content = TrackViewer.catalog.GetString(msgid), MinWidth = 70, Margin = new Thickness(4) };
            button.Click += click;
            return button;
        }

        private static StackPanel Row(params UIElement[] children)
        {
            var row = new StackPanel { Orientation = Orientation.Horizontal };
            foreach (UIElement child in children)
            {
                row.Children.Add(child);
            }
            return row;
        }

        /// <summary>
        /// The last child (the list) fills the rest of the panel.
        /// </summary>
        private static DockPanel Panel(params UIElement[] children)
        {
            var panel = new DockPanel { Margin = new Thickness(4) };
            foreach (UIElement child in children)
            {
                // Every child docks to the top. The last one fills the rest because DockPanel's
                // LastChildFill is true by default.
                DockPanel.SetDock(child, Dock.Top);
                panel.Children.Add(child);
            }
            return panel;
        }

        /// <summary>
        /// The vehicle's .eng or .wag file under TRAINS\TRAINSET.
        /// </summary>
        private string VehicleFile(EditableConsistVehicle v)
        {
            // For example, Folder Coaches, FileName Coach1 and not an engine give
            // TRAINS\TRAINSET\Coaches\Coach1.wag under the install path.
            return Path.Combine(trainset, v.Folder, v.FileName + (v.IsEngine ? ".eng" : ".wag"));
        }

        private string SpeedText()
        {
            // Converts metres per second to km/h, so 25 m/s shows as 90, and no value gives an
            // empty box. ApplyFields and Window_Closing compare the box with this same text to
            // tell whether the user changed it.
            return document.MaxVelocityMpS.HasValue ? (document.MaxVelocityMpS.Value * 3.6).ToString("0.##", CultureInfo.CurrentCulture) : string.Empty;
        }

        /// <summary>
        /// Reads the vehicle catalogue off the UI thread, then shows it.
        /// </summary>
        private async void LoadCatalog()
        {
            catalogText.Text = TrackViewer.catalog.GetString("Loading vehicle catalog...");
            CancellationToken token = cancel.Token;
            try
            {
                // The whole expression runs inside Task.Run, so both the file scan and the index
                // building happen off the UI thread. A missing trainset folder gives an empty file
                // list instead of an exception.
                catalog = await Task.Run(() => ConsistVehicleMetadata.CompleteIndex(installPath,
                    Directory.Exists(trainset) ? Directory.EnumerateFiles(trainset, "*", SearchOption.AllDirectories)
                        .Where(f => f.EndsWith(".eng", StringComparison.OrdinalIgnoreCase) || f.EndsWith(".wag", StringComparison.OrdinalIgnoreCase)) : Enumerable.Empty<string>(),
                    ConsistVehicleMetadata.LoadIndex(installPath),
                    (done, total) => Dispatcher.BeginInvoke(new Action(() => catalogText.Text = string.Format(CultureInfo.CurrentCulture,
                        TrackViewer.catalog.GetString("Reading vehicle descriptions: {0}/{1}"), done, total))),
                    token, null));
            }
            catch (Exception error)
            {
                catalogText.Text = TrackViewer.catalog.GetString("Vehicle catalog could not be loaded:") + " " + error.Message;
                return;
            }
            // Once the window has closed, there is nothing left to show.
            if (token.IsCancellationRequested)
            {
                return;
            }
            ShowCatalog();
            // Redrawn so that vehicles already in the consist pick up names from the new
            // catalogue.
            UpdateVehicles();
        }

        /// <summary>
        /// Each catalogue entry carries a vehicle ready to be copied into the consist, and its
        /// Display is also what the search matches.
        /// </summary>
        private void ShowCatalog()
        {
            string filter = searchBox.Text.Trim();
            catalogList.Items.Clear();
            // Entries are sorted by catalogue name, ignoring case in the current culture, before
            // filtering.
            foreach (var entry in catalog.OrderBy(x => x.Value.Name, StringComparer.CurrentCultureIgnoreCase))
            {
                // The folder is the key's directory with the trainset prefix and any separators
                // cut off. A key of TRAINSET\Coaches\Coach1.wag gives Folder Coaches, FileName
                // Coach1 and IsEngine false.
                var v = new EditableConsistVehicle
                {
                    FileName = Path.GetFileNameWithoutExtension(entry.Key),
                    Folder = Path.GetDirectoryName(entry.Key).Substring(trainset.Length).Trim('\\', '/'),
                    IsEngine = entry.Key.EndsWith(".eng", StringComparison.OrdinalIgnoreCase)
                };
                v.SetFriendlyName(entry.Value.Name);
                // An empty filter shows every entry; otherwise Display must contain the filter,
                // ignoring case.
                if (filter.Length == 0 || v.Display.IndexOf(filter, StringComparison.CurrentCultureIgnoreCase) >= 0)
                    catalogList.Items.Add(new ListBoxItem { Content = string.Format(CultureInfo.CurrentCulture, "{0}  {1:0.0} m  {2:0.#} t", v.Display, entry.Value.LengthM, entry.Value.MassT), Tag = v });
            }
            // Counts the rows shown after filtering, not the whole catalogue.
            catalogText.Text = string.Format(CultureInfo.CurrentCulture, TrackViewer.catalog.GetString("{0} vehicles available"), catalogList.Items.Count);
        }

        /// <summary>
        /// Refills the vehicle list and counts the missing vehicles.
        /// </summary>
        private void UpdateVehicles()
        {
            int selected = vehicleList.SelectedIndex, missing = 0;
            vehicleList.Items.Clear();
            foreach (EditableConsistVehicle v in document.Vehicles)
            {
                string file = VehicleFile(v);
                ConsistVehicleMetadata.Summary summary;
                // Before the catalogue has loaded this finds nothing, and the vehicle keeps its
                // current name.
                if (catalog.TryGetValue(file, out summary))
                {
                    v.SetFriendlyName(summary.Name);
                }
                // Each vehicle is checked on disk on every redraw, both to mark it and to add to
                // the missing count.
                v.SetMissing(!File.Exists(file));
                if (!File.Exists(file))
                {
                    missing++;
                }
                // A picture not drawn yet comes with a later call of PictureReady.
                vehicleList.Items.Add(Row(new Image { Height = 46, Source = ConsistVehiclePictureQueue.Get(file, PictureReady) }, new TextBlock { Text = v.Display, VerticalAlignment = VerticalAlignment.Center }));
            }
            // A remembered -1 or an emptied list gives -1. A list shorter than the old selection
            // selects its last row.
            vehicleList.SelectedIndex = Math.Min(selected, vehicleList.Items.Count - 1);
            consistText.Text = string.Format(CultureInfo.CurrentCulture, TrackViewer.catalog.GetString("{0} vehicles ({1} locomotives)"), document.Vehicles.Count, document.Vehicles.Count(v => v.IsEngine))
                + "  " + (missing > 0 ? string.Format(CultureInfo.CurrentCulture, TrackViewer.catalog.GetString("{0} vehicles missing from this consist."), missing)
                : TrackViewer.catalog.GetString("All vehicles in this consist are available."));
        }

        /// <summary>
        /// Called by the picture queue on its worker thread.
        /// </summary>
        private void PictureReady()
        {
            // Rebuilds the whole vehicle list on the UI thread so the newly drawn picture is
            // picked up.
            Dispatcher.BeginInvoke(new Action(UpdateVehicles));
        }

        private void Changed(int select)
        {
            document.IsDirty = true;
            UpdateVehicles();
            // The selection is set after the redraw, so the moved, flipped or added vehicle stays
            // selected.
            vehicleList.SelectedIndex = select;
        }

        private void Move(int step)
        {
            int i = vehicleList.SelectedIndex, j = i + step;
            // Does nothing when no row is selected or when the move would pass either end; Up on
            // row 0 gives j = -1.
            if (i < 0 || j < 0 || j >= document.Vehicles.Count)
            {
                return;
            }
            EditableConsistVehicle v = document.Vehicles[i];
            document.Vehicles.RemoveAt(i);
            document.Vehicles.Insert(j, v);
            Changed(j);
        }

        private void Flip_Click(object sender, RoutedEventArgs e)
        {
            int i = vehicleList.SelectedIndex;
            if (i < 0)
            {
                return;
            }
            document.Vehicles[i].Flip = !document.Vehicles[i].Flip;
            Changed(i);
        }

        private void Duplicate_Click(object sender, RoutedEventArgs e)
        {
            int i = vehicleList.SelectedIndex;
            if (i < 0)
            {
                return;
            }
            // The copy goes right behind the original and becomes the selection.
            document.Vehicles.Insert(i + 1, document.Vehicles[i].Copy());
            Changed(i + 1);
        }

        private void Remove_Click(object sender, RoutedEventArgs e)
        {
            int i = vehicleList.SelectedIndex;
            if (i < 0)
            {
                return;
            }
            document.Vehicles.RemoveAt(i);
            // Removing the last of 3 rows (i = 2) selects row 1, and removing the only vehicle
            // gives -1.
            Changed(Math.Min(i, document.Vehicles.Count - 1));
        }

        private void Add_Click(object sender, RoutedEventArgs e)
        {
            var item = catalogList.SelectedItem as ListBoxItem;
            if (item == null)
            {
                return;
            }
            // The new vehicle goes behind the selected one, or to the rear.
            int at = vehicleList.SelectedIndex < 0 ? document.Vehicles.Count : vehicleList.SelectedIndex + 1;
            // The list entry takes a Copy of the catalogue entry's Tag vehicle, not the Tag
            // itself.
            document.Vehicles.Insert(at, ((EditableConsistVehicle)item.Tag).Copy());
            Changed(at);
        }

        private void Replace_Click(object sender, RoutedEventArgs e)
        {
            var item = catalogList.SelectedItem as ListBoxItem;
            int i = vehicleList.SelectedIndex;
            if (item == null || i < 0)
            {
                return;
            }
            var v = (EditableConsistVehicle)item.Tag;
            // The UiD, position and Flip stay; an engine is replaced only by an engine.
            try { document.ReplaceVehicle(i, v.FileName, v.Folder, v.IsEngine); }
            catch (InvalidOperationException error)
            {
                // Only InvalidOperationException from ReplaceVehicle is shown here, as a warning.
                MessageBox.Show(this, error.Message, Title, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            // Redraws without calling Changed, so IsDirty is not set here, and the selection stays
            // on the replaced row.
            UpdateVehicles();
        }

        /// <summary>
        /// Takes the name and speed boxes into the document. False when the speed is not valid.
        /// </summary>
        private bool ApplyFields()
        {
            if (nameBox.Text != document.Name)
            {
                document.Name = nameBox.Text;
                document.IsDirty = true;
            }
            // Unchanged speed text skips parsing. An untouched box never fails validation, and the
            // stored value is not rounded through the "0.##" display format.
            if (speedBox.Text == SpeedText())
            {
                return true;
            }
            double kmH;
            // Parsed in the current culture's number format. By the tooltip, 0 means the leading
            // locomotive's speed.
            if (!double.TryParse(speedBox.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out kmH) || kmH < 0 || kmH > 500)
            {
                MessageBox.Show(this, TrackViewer.catalog.GetString("Enter a valid speed from 0 to 500 km/h."), Title, MessageBoxButton.OK, MessageBoxImage.Warning);
                return false;
            }
            document.SetMaxVelocityKmH(kmH);
            return true;
        }

        /// <summary>
        /// False when nothing was saved.
        /// </summary>
        private bool Save()
        {
            if (!ApplyFields())
            {
                return false;
            }
            string stem = fileBox.Text.Trim();
            // An empty consist is refused before the file name is checked.
            string message = document.Vehicles.Count == 0 ? "Add at least one vehicle." : stem.Length == 0 || stem.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 ? "Enter a valid consist file name." : null;
            if (message != null)
            {
                MessageBox.Show(this, TrackViewer.catalog.GetString(message), Title, MessageBoxButton.OK, MessageBoxImage.Warning);
                return false;
            }
            // An opened consist is saved beside its file, a new one into TRAINS\CONSISTS.
            string path = Path.Combine(document.FilePath == null ? Path.Combine(installPath, "TRAINS", "CONSISTS") : Path.GetDirectoryName(document.FilePath), stem + ".con");
            // The overwrite question is asked only for a different existing file. Saving back to
            // the consist's own path, compared ignoring case, goes ahead without asking.
            if (File.Exists(path) && !string.Equals(path, document.FilePath, StringComparison.OrdinalIgnoreCase)
                && MessageBox.Show(this, TrackViewer.catalog.GetString("Overwrite the existing consist?"), Title, MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
                return false;
            try { document.Save(path); }
            catch (Exception error)
            {
                MessageBox.Show(this, TrackViewer.catalog.GetString("Consist could not be saved:") + "\n" + error.Message, Title, MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }
            // Set only after the write has succeeded.
            SavedFilePath = path;
            // The speed box is reformatted from the saved value, so Window_Closing's comparison
            // sees no change.
            speedBox.Text = SpeedText();
            consistText.Text = TrackViewer.catalog.GetString("Consist saved:") + " " + path;
            return true;
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // An empty consist cannot be saved, so it closes without a question.
            if (document.Vehicles.Count == 0 || !document.IsDirty && nameBox.Text == document.Name && speedBox.Text == SpeedText())
            {
                return;
            }
            MessageBoxResult answer = MessageBox.Show(this, TrackViewer.catalog.GetString("Save changes to the consist?"), Title, MessageBoxButton.YesNoCancel, MessageBoxImage.Question);
            // Cancel keeps the window open, and so does Yes when Save fails; No closes without
            // saving.
            e.Cancel = answer == MessageBoxResult.Cancel || answer == MessageBoxResult.Yes && !Save();
        }
    }
}
