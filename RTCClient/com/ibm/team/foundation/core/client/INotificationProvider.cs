using com.ibm.team.foundation.core.data;

namespace com.ibm.team.foundation.core.client
{
    /// <summary>
    /// Shows notifications from background work to the user, the way the host can (a balloon
    /// of the notification area, a trace line, ...). Called from any thread.
    /// </summary>
    public interface INotificationProvider
    {
        void SetNotification(NotificationData notification);
    }
}
