namespace Menu.Notifications
{
    /// <summary>One notification of a feed.</summary>
    internal class Notification
    {
    }
}
