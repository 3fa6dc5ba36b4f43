namespace Menu.Notifications
{
    /// <summary>One check of a feed.</summary>
    internal class Check
    {
    }
}
