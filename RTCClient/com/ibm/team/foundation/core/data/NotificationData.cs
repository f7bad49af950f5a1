using System;

namespace com.ibm.team.foundation.core.data
{
    /// <summary>
    /// A notification for the user from background work: a title, a message and details.
    /// When HandleClick is set, clicking it runs ClickHandler (if any) or shows the details.
    /// </summary>
    public class NotificationData
    {
        public string Title { get; set; }

        public string Message { get; set; }

        public string DetailedMessage { get; set; }

        public bool HandleClick { get; set; }

        public Action ClickHandler { get; set; }
    }
}
