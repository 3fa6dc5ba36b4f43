/*
 * Tests the menu's route code on a fresh copy of the test install folder. It covers the cache that
 * remembers a route's GLOBAL check until its track database or track sections file changes, and
 * installing a candidate TSECTION.DAT into a route while keeping the old GLOBAL folder as a
 * backup. It also saves and loads the borderless option through static non-public methods reached
 * by reflection, and checks the main form with and without routes. Each instance makes its own
 * copy and deletes it in Dispose, so a test may change files freely.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Norvelin.Simulation;
using NORVELIN.Settings;
using Xunit;

namespace Tests
{
    /// <summary>The menu's GLOBAL check cache and copy, on copies of the test route, and its borderless option.</summary>
    [Collection("UserDataFolder")]
    public class MenuTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own copy.
        /// </summary>
        readonly string install = RouteFilesTests.CopyInstall();

        public void Dispose()
        {
            Directory.Delete(install, true);
        }

        [Fact]
        public void GlobalCheckIsRememberedUntilTdbOrSectionsChange()
        {
            var route = Path.Combine(install, "ROUTES", "TESTROUTE");
            var cache = Path.Combine(route, "cache.txt");
            var tdb = Path.Combine(route, "TESTROUTE.tdb");
            var sections = RouteGlobal.GetTrackSectionsPath(route);
            // The same steps run for each file: remember the check, see it counted, change the
            // file by appending one space, then see the check no longer counted. The second pass
            // remembers again after the tdb change, so only the sections change can fail it.
            foreach (var changed in new[] { tdb, sections })
            {
                RouteGlobal.RememberChecked(cache, route, tdb, sections);
                Assert.True(RouteGlobal.IsAlreadyChecked(cache, route, tdb, sections));
                File.AppendAllText(changed, " ");
                Assert.False(RouteGlobal.IsAlreadyChecked(cache, route, tdb, sections));
            }
            // Two routes are remembered, one whose path extends the other's, so forgetting the
            // shorter one must remove only its own line.
            RouteGlobal.RememberChecked(cache, route + "2", tdb, sections);
            RouteGlobal.RememberChecked(cache, route, tdb, sections);
            RouteGlobal.ForgetChecked(cache, route);
            Assert.False(RouteGlobal.IsAlreadyChecked(cache, route, tdb, sections));
            // A route whose path starts with this one's keeps its line.
            Assert.True(RouteGlobal.IsAlreadyChecked(cache, route + "2", tdb, sections));
        }

        [Fact]
        public void InstallIntoRouteCopiesCandidateAndKeepsOldGlobal()
        {
            var route = Path.Combine(install, "ROUTES", "TESTROUTE");
            var candidate = Path.Combine(install, "GLOBAL2");
            Directory.CreateDirectory(Path.Combine(candidate, "ROUTES"));
            File.Copy(Path.Combine(install, "GLOBAL", "TSECTION.DAT"), Path.Combine(candidate, "TSECTION.DAT"));
            File.WriteAllText(Path.Combine(candidate, "ROUTES", "a"), "");
            Directory.CreateDirectory(Path.Combine(route, "GLOBAL"));
            File.WriteAllText(Path.Combine(route, "GLOBAL", "old"), "old");
            // The third argument is null; the result is the path the file was installed to.
            var installed = RouteGlobal.InstallIntoRoute(route, Path.Combine(candidate, "TSECTION.DAT"), null);
            Assert.Equal(RouteGlobal.GetTrackSectionsPath(route), installed);
            Assert.Equal(File.ReadAllText(Path.Combine(candidate, "TSECTION.DAT")), File.ReadAllText(installed));
            // The route's GLOBAL folder ends with exactly one entry, and its old file turns up in
            // a single GLOBAL.backup-* folder beside it.
            Assert.Single(Directory.GetFileSystemEntries(Path.Combine(route, "GLOBAL")));
            Assert.Equal("old", File.ReadAllText(Path.Combine(Directory.GetDirectories(route, "GLOBAL.backup-*").Single(), "old")));
        }

        [Fact]
        public void BorderlessSavedByOptionsReadsBackFromNewSettings()
        {
            // UserDataFolder is static, so it is pointed at the copy for this test and restored in
            // the finally. The UserDataFolder collection keeps this from running at the same time
            // as other tests in that collection.
            var folder = UserSettings.UserDataFolder;
            UserSettings.UserDataFolder = install;
            try
            {
                var controller = typeof(NORVELIN.MainForm).Assembly.GetType("NORVELIN.BorderlessMenuController");
                // Invokes a static non-public method of BorderlessMenuController by name.
                Func<string, object[], object> call = (name, args) => controller.GetMethod(name, BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, args);
                var windowed = new CheckBox { Checked = true };
                // Create is given a panel and the windowed check box, and returns the borderless
                // check box.
                var borderless = (CheckBox)call("Create", new object[] { new Panel(), windowed });
                windowed.Checked = false;
                // The user's choice is borderless on and windowed off.
                borderless.Checked = true;
                var settings = new UserSettings(new List<string>());
                call("Save", new object[] { settings, windowed, borderless });
                // Save writes the settings into the copy, so a new UserSettings reads them back.
                settings.Save();
                // The new boxes start in the opposite states, so Load must set both for the test
                // to pass.
                windowed = new CheckBox { Checked = true };
                borderless = new CheckBox();
                call("Load", new object[] { new UserSettings(new List<string>()), windowed, borderless });
                Assert.True(borderless.Checked);
                Assert.False(windowed.Checked);
            }
            finally
            {
                UserSettings.UserDataFolder = folder;
            }
        }

        [Fact]
        public void AFolderWithoutRoutesLeavesNoActivityToStart()
        {
            // The form gets an empty option list. Its controls are found by type: the last list
            // box is the activity list and the last button is the start button.
            using (var form = new NORVELIN.MainForm(new List<string>()))
            {
                var activities = form.Controls.OfType<ListBox>().Last();
                var start = form.Controls.OfType<Button>().Last();
                // Changing the folder text reloads the lists; the test install has a route with
                // activities, so start becomes enabled.
                form.Controls.OfType<TextBox>().Single().Text = RouteFilesTests.Install;
                Assert.True(start.Enabled && activities.Items.Count > 0);
                // The temp folder has no routes, so the activity list empties and start is
                // disabled.
                form.Controls.OfType<TextBox>().Single().Text = Path.GetTempPath();
                Assert.False(start.Enabled || activities.Items.Count > 0);
            }
        }
    }
}
