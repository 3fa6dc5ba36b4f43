using System;
using System.Threading;
using System.Windows.Forms;

namespace NORVELIN.TrackViewer
{
    static class Program
    {
        /// <summary>Starts the track viewer; see the TrackViewer constructor for the arguments.</summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            // Only exceptions raised while the UI thread's message loop runs arrive here.
            Application.ThreadException += delegate (object sender, ThreadExceptionEventArgs e)
            {
                MessageBox.Show(string.Format(TrackViewer.catalog.GetString("A fatal error has occurred and {0} cannot continue.\n\n    {1}\n\nThis error may be due to bad data or a bug. "),
                    "TrackViewer", e.Exception.Message), "TrackViewer", MessageBoxButtons.OK, MessageBoxIcon.Error);
                // Exit instead of returning, so the message loop does not go on after the failure.
                Environment.Exit(1);
            };
            Application.Run(new TrackViewer(args));
        }
    }
}
