/*
 * One lazily created instance owns a single NotifyIcon and, while it is being built, registers
 * itself as ClientEnvironment's notification provider. SetNotification keeps the latest
 * notification and shows it as a balloon. The click handler reads the kept notification, so a
 * click acts on the most recent one, not necessarily on the balloon the user saw.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.core.data;

namespace com.ibm.team.explorer.notification
{
    /// <summary>
    /// Shows the notifications of the background work (auto check-in, incoming changes, conflicts, ...)
    /// as balloons of an icon in the notification area; it becomes the client's notification provider
    /// when Explorer starts the program. Clicking a balloon that handles clicks runs its ClickHandler,
    /// or shows its details.
    /// </summary>
    public sealed class ShellNotificationHandler : INotificationProvider
    {
        /// <summary>
        /// Milliseconds passed to ShowBalloonTip: 10000 is 10 seconds.
        /// </summary>
        private const int BalloonTimeout = 10000;
        /// <summary>
        /// Guards both the creation of the instance and the update of the kept notification
        /// together with its balloon.
        /// </summary>
        private static readonly object LockObject = new object();
        private static ShellNotificationHandler defaultInstance;

        private readonly NotifyIcon icon;
        private NotificationData shown;

        public static ShellNotificationHandler DefaultInstance
        {
            get
            {
                lock (LockObject)
                {
                    if (defaultInstance == null)
                    {
                        defaultInstance = new ShellNotificationHandler();
                    }
                    return defaultInstance;
                }
            }
        }

        private ShellNotificationHandler()
        {
            // The icon stays hidden until the first notification makes it visible.
            icon = new NotifyIcon { Icon = SystemIcons.Information, Text = "Jazz Source Control" };
            icon.BalloonTipClicked += OnBalloonClicked;
            // Because of this line, the first read of DefaultInstance also installs the provider.
            ClientEnvironment.CurrentINotificationProvider = this;
        }

        public void SetNotification(NotificationData notification)
        {
            if (notification == null)
            {
                // A null notification is ignored and the previous one stays in place for clicks.
                return;
            }
            lock (LockObject)
            {
                shown = notification;
                icon.Visible = true;
                icon.ShowBalloonTip(BalloonTimeout, notification.Title, notification.Message, ToolTipIcon.Info);
            }
        }

        private void OnBalloonClicked(object sender, EventArgs e)
        {
            // Read once into a local, so a notification that arrives during the handler cannot
            // change which one is handled; this read takes no lock.
            NotificationData notification = shown;
            if (notification == null || !notification.HandleClick)
            {
                return;
            }
            if (notification.ClickHandler != null)
            {
                notification.ClickHandler();
            }
            else if (!string.IsNullOrEmpty(notification.DetailedMessage))
            {
                MessageBox.Show(notification.DetailedMessage, notification.Title);
            }
        }
    }
}
