using System.Collections.Generic;
using Norvelin.Simulation.Physics;

namespace Norvelin.Simulation.TALTAVAN
{
    /// <summary>A block of lines the simulation writes for the AN diagnostic log.</summary>
    public sealed class AIRuntimeDiagnosticEntry
    {
        public string Category;
        public string Title;
        public string[] Details;
    }

    /// <summary>
    /// Holds what the simulation writes for the AN diagnostic log until the log drains it; the log runs
    /// on another thread.
    /// </summary>
    public static class AIRuntimeDiagnosticBuffer
    {
        private static readonly object Sync = new object();
        private static List<AIRuntimeDiagnosticEntry> Entries = new List<AIRuntimeDiagnosticEntry>();

        /// <summary>Keeps the entry only while the train's simulator has both Logging and ANDiagnosticLogging on.</summary>
        public static void Write(Train train, string category, string title, params string[] details)
        {
            var settings = train?.Simulator?.Settings;
            if (settings == null || !settings.Logging || !settings.ANDiagnosticLogging)
                return;
            lock (Sync)
                Entries.Add(new AIRuntimeDiagnosticEntry { Category = category, Title = title, Details = details });
        }

        /// <summary>Returns the entries written so far and empties the buffer.</summary>
        public static List<AIRuntimeDiagnosticEntry> Drain()
        {
            lock (Sync)
            {
                var entries = Entries;
                Entries = new List<AIRuntimeDiagnosticEntry>();
                return entries;
            }
        }
    }
}
