using System.Diagnostics;
using com.ibm.team.foundation.core.data;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.foundation.core.client
{
    /// <summary>
    /// The notification provider of a host without a user interface of its own: each
    /// notification goes to the trace, with its details.
    /// </summary>
    public class TraceNotificationProvider : INotificationProvider
    {
        public void SetNotification(NotificationData notification)
        {
            if (notification == null)
            {
                return;
            }
            string text = string.IsNullOrEmpty(notification.DetailedMessage)
                ? notification.Message
                : notification.Message + " (" + notification.DetailedMessage + ")";
            RTCTrace.Msg(TraceLevel.Warning, "Notification: " + notification.Title + ": " + text);
        }
    }
}
