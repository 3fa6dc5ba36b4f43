/*
 * Holds a notification list and a check list; both start null until assigned.
 */
using System.Collections.Generic;

namespace Menu.Notifications
{
    internal class JsonInput
    {
        public List<Notification> NotificationList { get; set; }
        public List<Check> CheckList { get; set; }
    }
}
