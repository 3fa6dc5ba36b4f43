/*
 * Round-trips user settings through a throwaway data folder. The static UserDataFolder points at a
 * fresh temp path for the test, and the finally block deletes that folder and restores the old
 * path.
 */
using System.Collections.Generic;
using System.IO;
using NORVELIN.Settings;
using Xunit;

namespace Tests.Settings
{
    /// <summary>
    /// xUnit runs the tests of one collection one at a time, so no other test in this collection
    /// sees the swapped static folder.
    /// </summary>
    [Collection("UserDataFolder")]
    public class UserSettingsTests
    {
        [Fact]
        public void SavedValueIsReadBackAndAnOptionOverridesItForOneRun()
        {
            var folder = UserSettings.UserDataFolder;
            UserSettings.UserDataFolder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            try
            {
                var menu = new UserSettings(new List<string>()) { FullScreen = true, ViewingDistance = 3000 };
                // The folder is there once the settings are read: the simulator's log goes there, and it never saves.
                Assert.True(Directory.Exists(UserSettings.UserDataFolder));
                menu.Save();
                // Options apply to this run only.
                var run = new UserSettings(new List<string> { "/Logging", "/ViewingDistance=500", "/no/such/file.act" });
                Assert.True(run.FullScreen && run.Logging);
                Assert.Equal(500, run.ViewingDistance);
                // The option values don't reach the file: the next instance, built with no
                // options, reads 3000 and Logging off.
                run.Save();
                var next = new UserSettings(new List<string>());
                Assert.False(next.Logging);
                Assert.Equal(3000, next.ViewingDistance);
            }
            finally
            {
                Directory.Delete(UserSettings.UserDataFolder, true);
                UserSettings.UserDataFolder = folder;
            }
        }
    }
}
