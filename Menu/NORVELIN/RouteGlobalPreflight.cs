/*
 * Runs before the simulator starts, checks whether the selected route's track sections fit its
 * track database, and opens RouteGlobalOptionsForm when a check is due. It returns true to go on
 * launching; only an exception leads to a question where answering No stops the launch. Results go
 * into a cache file in the user data folder, keyed by route, track database and sections file, so
 * a route already recorded there is skipped unless Ctrl is held.
 */
using System;
using System.Windows.Forms;
using GNU.Gettext;
using NORVELIN.Evolution;
using Norvelin.Formats.Msts;
using Norvelin.Simulation;
using NORVELIN.Settings;

namespace NORVELIN
{
    internal static class RouteGlobalPreflight
    {
        private static readonly GettextResourceManager Catalog = new GettextResourceManager("Menu");
        /// <summary>
        /// Carries the fit and the loaded track nodes out of the splash callback, so the dialog can
        /// reuse the nodes when measuring candidates.
        /// </summary>
        private sealed class GlobalCheckResult
        {
            internal readonly TrackSectionsFit Fit;
            internal readonly TrackNode[] Nodes;
            internal GlobalCheckResult(TrackSectionsFit fit, TrackNode[] nodes)
            {
                Fit = fit;
                Nodes = nodes;
            }
        }

        internal static bool BeforeLaunch(MainForm menu)
        {
            var route = menu.SelectedRoute;
            if (route == null || string.IsNullOrWhiteSpace(route.Path))
                return true;
            string currentSections;
            // Trailing separators are removed so that the dialog's GetDirectoryName steps up from
            // the route folder itself.
            string routeDirectory = System.IO.Path.GetFullPath(route.Path.TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar));
            // Holding Ctrl while launching forces the check even when the cache records it as
            // done.
            bool forceCheck = (Control.ModifierKeys & Keys.Control) == Keys.Control;
            try
            {
                var trk = new RouteFile(MSTS.MSTSPath.GetTRKFileName(routeDirectory));
                var tdb = System.IO.Path.Combine(routeDirectory, trk.Tr_RouteFile.FileName + ".tdb");
                currentSections = RouteGlobal.GetTrackSectionsPath(routeDirectory);
                // Missing files only produce a notice; the launch still goes ahead.
                if (!System.IO.File.Exists(tdb) || !System.IO.File.Exists(currentSections))
                {
                    MessageBox.Show(string.Format(Catalog.GetString(
                        "GLOBAL selection is unavailable because these route files could not be found:\n{0}\n{1}\n\nThe simulator will start with its existing configuration."),
                        System.IO.File.Exists(tdb) ? "" : tdb, System.IO.File.Exists(currentSections) ? "" : currentSections),
                        Catalog.GetString("Track sections (GLOBAL)"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return true;
                }
                // With no GLOBAL to offer, there is nothing to choose, so the check is skipped.
                if (RouteGlobal.FindCandidates(routeDirectory).Count == 0)
                    return true;
                var cache = System.IO.Path.Combine(UserSettings.UserDataFolder, "RouteGlobalCheck-Evolution-v3.txt");
                if (!forceCheck && RouteGlobal.IsAlreadyChecked(cache, routeDirectory, tdb, currentSections))
                    return true;
                // Loading the sections and the track database and checking all nodes (limit
                // int.MaxValue) all happen inside the splash's callback.
                var result = EVGlobalStartupSplash.Run(menu.Icon, Catalog.GetString("Checking route GLOBAL"), () =>
                {
                    var sections = RouteGlobal.LoadSections(currentSections, routeDirectory, trk);
                    var trackDatabase = new TrackDatabaseFile(tdb);
                    var trackNodes = trackDatabase.TrackDB.TrackNodes;
                    return new GlobalCheckResult(RouteGlobal.Check(sections, trackNodes, int.MaxValue), trackNodes);
                });
                var fit = result.Fit;
                var nodes = result.Nodes;
                using (var options = new RouteGlobalOptionsForm(menu, routeDirectory, currentSections, fit, trk, nodes))
                {
                    options.StartPosition = FormStartPosition.CenterScreen;
                    options.ShowDialog();
                    // Closing the dialog without Keep or a finished copy leaves the cache as it
                    // was.
                    if (options.Acknowledged)
                    {
                        // A successful copy, or Keep with "Do not show again", records the route
                        // as checked; a plain Keep removes it, so the dialog returns on the next
                        // launch.
                        if (options.DialogResult == DialogResult.OK && options.InstalledPath != null)
                        {
                            // The sections path is read again after the copy, so the recorded
                            // entry matches the file the route now resolves.
                            currentSections = RouteGlobal.GetTrackSectionsPath(routeDirectory);
                            RouteGlobal.RememberChecked(cache, routeDirectory, tdb, currentSections);
                        }
                        else if (options.SkipFutureChecks)
                            RouteGlobal.RememberChecked(cache, routeDirectory, tdb, currentSections);
                        else
                            RouteGlobal.ForgetChecked(cache, routeDirectory);
                    }
                }
            }
            catch (Exception ex)
            {
                // On any failure the user is asked whether to start anyway, with Yes as the
                // default button.
                return MessageBox.Show(string.Format(Catalog.GetString("GLOBAL check could not be completed: {0}\n\nStart the simulator with the current files?"), ex.Message), Catalog.GetString("Track sections (GLOBAL)"), MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1) == DialogResult.Yes;
            }
            return true;
        }
    }
}
