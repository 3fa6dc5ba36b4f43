using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Norvelin.Simulation;
using Norvelin.Viewer3D.FENLELIX;
using Norvelin.Viewer3D.Processes;
using NORVELIN.Common;
using NORVELIN.Settings;

namespace Norvelin.Viewer3D
{
    /// <summary>
    /// The simulator program: RunActivity.exe activity.act [/Setting[=value] …] runs the activity in
    /// its window until the window closes.
    /// </summary>
    public static class Program
    {
        public static Simulator Simulator;
        public static Viewer Viewer;

        [STAThread]
        public static void Main(string[] args)
        {
            // An error the window does not handle ends the program, and the diagnostic log keeps it.
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.ThrowException);
            AppDomain.CurrentDomain.UnhandledException += (sender, e) => { ANDiagnosticLogger.LogFatal(e.ExceptionObject as Exception, "Program"); ANDiagnosticLogger.Shutdown("Fatal error"); };
            using (var game = Start(args))
                Application.Run(game);
            Simulator.Stop();
            ANDiagnosticLogger.Shutdown("Window closed");
        }

        /// <summary>Reads the settings and the activity, starts the simulator and gives the window that shows it.</summary>
        public static Game Start(string[] args)
        {
            // Before anything can need a Concentus type.
            EmbeddedConcentus.Register();
            // The activity is the argument naming a file; the rest are the settings' options.
            var activity = args.FirstOrDefault(File.Exists);
            if (activity == null)
                throw new ArgumentException("No activity file given");
            var settings = new UserSettings(args.Where(a => a != activity).ToList());
            ANDiagnosticLogger.Initialize(settings, args);
            Simulator = new Simulator(settings, activity, false);
            Simulator.SetActivity(activity);
            Simulator.Start(new CancellationTokenSource(null).Token);
            var game = new Game(settings);
            game.Viewer = Viewer = new Viewer(Simulator, game);
            ANDiagnosticLogger.AttachViewer(Viewer);
            return game;
        }
    }
}
