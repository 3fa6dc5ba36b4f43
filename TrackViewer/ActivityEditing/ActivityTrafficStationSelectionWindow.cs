/*
 * A station-choice dialog for one AI train. The base window shows the stops under a prompt picked
 * by whether any platform was found. A "No stops" button closes it with an empty list. Otherwise
 * the chosen stops open the timetable window, seeded with the service start time, and that
 * window's stops become SelectedStops only when it is confirmed.
 */
using System.Collections.Generic;
using System.Windows;

namespace NORVELIN.TrackViewer.ActivityEditing
{
    /// <summary>
    /// Picks the platforms on the path where an AI train stops, or none, then takes the timetable
    /// step in the AI train timetable. SelectedStops holds the result.
    /// </summary>
    internal sealed class ActivityTrafficStationSelectionWindow : ActivityStationSelectionWindow
    {
        /// <summary>
        /// Kept for the timetable step; the base constructor is also given the same value.
        /// </summary>
        private readonly int serviceStartSeconds;

        public ActivityTrafficStationSelectionWindow(List<ActivityStationStop> stops, List<ActivityStationStop> currentStops, int serviceStartSeconds)
            : base(stops, currentStops, serviceStartSeconds, TrackViewer.catalog.GetString("Activity Editor - AI train stops"), stops == null || stops.Count == 0 ?
                  TrackViewer.catalog.GetString("No platform was found on the created path. The AI train can be saved as a non-stop train.") :
                  TrackViewer.catalog.GetString("Select the platforms where the AI train should stop. If the train should only pass through, use 'No stops'."))
        {
            this.serviceStartSeconds = serviceStartSeconds;
        }

        protected override string NoSelectionText { get { return TrackViewer.catalog.GetString("Select at least one stop, or use 'No stops'."); } }

        protected override void AddStopListButtons()
        {
            AddButton("No stops", delegate
            {
                SelectedStops = new List<ActivityStationStop>();
                DialogResult = true;
            });
        }

        protected override void TakeTimetableStep(List<ActivityStationStop> chosen)
        {
            ActivityTrafficTimetableWindow timetable = new ActivityTrafficTimetableWindow(chosen, serviceStartSeconds) { Owner = this };
            // A cancelled timetable leaves this window open with SelectedStops unset here, so the
            // user can change the choice and try again.
            if (timetable.ShowDialog() != true)
                return;
            SelectedStops = timetable.Stops;
            DialogResult = true;
        }
    }
}
