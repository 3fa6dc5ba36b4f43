/*
 * Drives the activity and path editors through a TrackViewer that loads a fresh copy of the test
 * install folder, and checks what ends up on disk, on the map and in the editor's state. Every
 * test builds its viewer with the Viewer helper, which loads TESTROUTE from the copy and opens
 * TESTACT. Where Save shows a modal message box, a WinForms timer closes every modal form so the
 * blocking call can return. Dispose removes the copy, so files saved or deleted by one test never
 * reach another.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using NORVELIN.Menu;
using Path = System.IO.Path;
using NORVELIN.TrackViewer.ActivityEditing;
using Xunit;

namespace Tests.TrackViewer
{
    /// <summary>The activity editor through its controller, on a copy of the test install folder.</summary>
    // Its windows and the menu tests' controls must not meet on two threads, and the simulation
    // reads the user settings: so the menu tests' collection.
    [Collection("UserDataFolder")]
    public class ActivityEditorTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets its own copy of the
        /// install folder.
        /// </summary>
        readonly string install = RouteFilesTests.CopyInstall();

        public void Dispose()
        {
            // The recursive delete also removes files that a test saved or created under the copy.
            Directory.Delete(install, true);
        }

        /// <summary>
        /// The assert stops the test at once if TESTACT does not open. routePath is handed back so
        /// tests can check files under the route folder.
        /// </summary>
        NORVELIN.TrackViewer.TrackViewer Viewer(out string routePath)
        {
            routePath = Path.Combine(install, "ROUTES", "TESTROUTE");
            var viewer = new NORVELIN.TrackViewer.TrackViewer(new string[0]);
            viewer.LoadRoute(new Folder(install), new Route(routePath));
            Assert.True(viewer.ActivityEditor.OpenActivity(Path.Combine(routePath, "ACTIVITIES", "TESTACT.act")));
            return viewer;
        }

        [Fact]
        public void ChangedActivitySavesAndReadsBack()
        {
            string route;
            var viewer = Viewer(out route);
            var editor = viewer.ActivityEditor;
            // Taken before any edit, so the test can show that the save changed the activity and
            // did not just write back what was read.
            string original = editor.CurrentActivity.EditableFingerprint();
            editor.UpdateRestrictedSpeedZone(0, 60, 300, "Bend");
            // The sound and weather window of the deleted event closes, so it cannot write into the next one.
            editor.ShowEventSoundWeather(1);
            editor.DeleteEvent(1);
            Assert.Empty(Application.OpenForms.OfType<ActivityEventSoundWeatherWindow>());
            editor.ToggleStaticConsistDirection(0);
            // The editor reports the save in a message box; a timer closes it as a user would.
            using (var timer = new System.Windows.Forms.Timer { Interval = 100 })
            {
                // ToList snapshots the open modal forms first, because closing a form changes
                // Application.OpenForms during the loop. The timer's ticks run while the message
                // box pumps messages, which lets Save return.
                timer.Tick += delegate { foreach (Form box in Application.OpenForms.OfType<Form>().Where(f => f.Modal).ToList()) box.Close(); };
                timer.Start();
                Assert.True(editor.Save());
            }
            string file = editor.CurrentActivity.FilePath;
            var saved = ActivityDocument.Load(file, viewer.CurrentRoute, viewer.InstallFolder);
            Assert.NotEqual(original, saved.EditableFingerprint());
            // The file read back must match the editor's in-memory document, and a successful save
            // must clear IsDirty.
            Assert.Equal(editor.CurrentActivity.EditableFingerprint(), saved.EditableFingerprint());
            Assert.False(editor.CurrentActivity.IsDirty);
            // What the fingerprint leaves out (weather, sounds, shunting) reads back too: saving
            // the document read gives the same file.
            string text = File.ReadAllText(file);
            // Writing the reloaded document over the same file must give identical text, or some
            // field did not survive the round trip.
            MstsActivityWriter.Save(saved, file);
            Assert.Equal(text, File.ReadAllText(file));
        }

        [Fact]
        public void DeletedTrafficServiceTakesItsServiceAndTrafficButNotAPathItDoesNotOwn()
        {
            string route;
            var editor = Viewer(out route).ActivityEditor;
            editor.DeleteTrafficService(0);
            Assert.Empty(editor.CurrentActivity.TrafficServices);
            // The three checks are joined in order: service file, traffic file, path file. Only
            // the path is expected to remain.
            Assert.Equal("False False True", string.Join(" ", File.Exists(Path.Combine(route, "SERVICES", "TESTAI.srv")),
                File.Exists(Path.Combine(route, "TRAFFIC", "TESTTRF.trf")), File.Exists(Path.Combine(route, "PATHS", "TESTAI.pat"))));
        }

        [Fact]
        public void SimulationOfTheSavedActivityMovesItsTrains()
        {
            string route;
            var viewer = Viewer(out route);
            using (var simulation = new ActivitySimulationController(viewer, viewer.ActivityEditor) { SpeedFactor = 40 })
            {
                // The simulation starts at the editor's default simulation time, and Reload must
                // report success.
                Assert.True(simulation.Reload(viewer.ActivityEditor.GetSimulationDefaultTimeSeconds(), true));
                // The trains as the map shows them, once the simulation has some.
                Func<string> picture = () =>
                {
                    // Waits up to 200 × 50 ms = 10 s for the simulation to have something to draw.
                    // If it never does, drawing goes ahead anyway and the later comparison decides
                    // the test.
                    for (int i = 0; i < 200 && !simulation.HasVisualState; i++)
                        Thread.Sleep(50);
                    using (var bitmap = new Bitmap(300, 300))
                    using (var graphics = Graphics.FromImage(bitmap))
                    using (var stream = new MemoryStream())
                    {
                        viewer.DrawArea.Begin(graphics, bitmap.Size);
                        simulation.Draw(viewer.DrawArea);
                        bitmap.Save(stream, ImageFormat.Png);
                        // The PNG bytes as a Base64 string let Assert.NotEqual compare two whole
                        // pictures.
                        return Convert.ToBase64String(stream.ToArray());
                    }
                };
                string first = picture();
                double clock = simulation.ClockTime;
                // The test thread only sleeps here, so a later clock and a changed picture show
                // that the simulation advanced without frames from the test.
                Thread.Sleep(500);
                Assert.True(simulation.ClockTime > clock);
                Assert.NotEqual(first, picture());
            }
        }

        [Fact]
        public void TheMapTakesTheFocusTheWheelGoesToWhenTheMouseEntersIt()
        {
            string route;
            using (var viewer = Viewer(out route))
            {
                viewer.Show();
                var map = viewer.Controls.OfType<NORVELIN.TrackViewer.Viewport.MapPanel>().Single();
                // OnMouseEnter is protected on Control, so reflection calls it as a real mouse
                // entry would. DoEvents then handles the queued messages before focus is checked.
                typeof(Control).GetMethod("OnMouseEnter", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(map, new object[] { EventArgs.Empty });
                Application.DoEvents();
                Assert.True(map.Focused);
            }
        }

        [Fact]
        public void RestrictedSpeedZoneDialogOpensWithoutWpfAndSavesItsValues()
        {
            string route;
            var editor = Viewer(out route).ActivityEditor;
            editor.EditRestrictedSpeedZones();
            var window = Application.OpenForms.OfType<ActivityRestrictedSpeedZoneWindow>().Single();
            Func<Control, IEnumerable<Control>> all = null;
            // all starts as null so the lambda can call itself. It yields every nested control,
            // each parent before its children.
            all = c => c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(all(x)));
            all(window).OfType<ListView>().Single().Items[0].Selected = true;
            all(window).OfType<NumericUpDown>().First().Value = 60;
            all(window).OfType<Button>().Single(b => b.Text == "Save values").PerformClick();
            window.Close();
            Assert.Equal(60, editor.CurrentActivity.RestrictedSpeedZones[0].SpeedKph);
        }

        [Fact]
        public void DeletingTheItemBeingMovedLeavesTheNextItemWhereItWas()
        {
            string route;
            var editor = Viewer(out route).ActivityEditor;
            var activity = editor.CurrentActivity;
            // A second entry is added to each list. After the first is deleted, index 0 holds the
            // new entry, whose Z the final assert expects still to be 0.
            activity.RestrictedSpeedZones.Add(new ActivityRestrictedSpeedZoneInfo());
            activity.NoPowerZones.Add(new ActivityNoPowerZoneInfo { Start = new ActivityTrackPosition() });
            activity.StaticConsists.Add(new ActivityStaticConsistInfo { Consist = activity.StaticConsists[0].Consist });
            // Each move is begun on item 0 and that item is then deleted. The move must not carry
            // over to the item that shifts into index 0.
            editor.BeginMoveRestrictedSpeedZonePoint(0, true);
            editor.DeleteRestrictedSpeedZone(0);
            editor.BeginMoveNoPowerZonePoint(0, true);
            editor.DeleteNoPowerZone(0);
            editor.BeginMoveStaticConsistPlacement(0);
            editor.DeleteStaticConsist(0);
            Assert.Equal("0 0 0", string.Join(" ", activity.RestrictedSpeedZones[0].Start.Z, activity.NoPowerZones[0].Start.Z, activity.StaticConsists[0].Position.Z));
        }

        [Fact]
        public void ASavedPathIsUnmodifiedUntilEditedAgain()
        {
            string route;
            var viewer = Viewer(out route);
            var path = viewer.PathEditor;
            // The map is centred on the path's first node and the mouse is set to Point.Empty
            // before the first wait point is placed.
            viewer.DrawArea.ShiftToLocation(path.CurrentTrainPath.FirstNode.Location);
            viewer.DrawArea.SetMouse(Point.Empty);
            Assert.True(path.PlaceWaitPoint(60));
            using (var timer = new System.Windows.Forms.Timer { Interval = 100 })
            {
                timer.Tick += delegate { foreach (Form box in Application.OpenForms.OfType<Form>().Where(f => f.Modal).ToList()) box.Close(); };
                timer.Start();
                Assert.True(viewer.ActivityEditor.Save());
                // Nothing is left to save, so closing asks nothing.
                Assert.True(viewer.ActivityEditor.CanDiscardModifiedActivity());
            }
            // An edit after the save must mark the path as modified again.
            Assert.True(path.PlaceWaitPoint(120));
            Assert.True(path.HasModifiedPath);
        }
    }
}
