using System;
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
            Application.Run(new TrackViewer(args));
        }
    }
}
