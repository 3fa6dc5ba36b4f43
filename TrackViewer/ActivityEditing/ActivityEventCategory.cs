namespace NORVELIN.TrackViewer.ActivityEditing
{
    /// <summary>
    /// Event category in the event file.
    /// </summary>
    enum ActivityEventCategory
    {
        /// <summary>
        /// Implicit values follow declaration order (0, 1, 2), so reordering changes them.
        /// </summary>
        Time,
        Location,
        Action,
    }
}
