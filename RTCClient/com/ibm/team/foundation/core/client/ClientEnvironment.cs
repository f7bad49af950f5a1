namespace com.ibm.team.foundation.core.client
{
    /// <summary>
    /// The process wide state of the client that the menus and background handlers consult.
    /// </summary>
    public static class ClientEnvironment
    {
        private static readonly object modeLock = new object();
        private static ModeOfOperation modeOfOperation = ModeOfOperation.WorkspaceMode;
        private static readonly object providerLock = new object();
        private static INotificationProvider notificationProvider;

        public static ModeOfOperation ModeOfOperation
        {
            get
            {
                lock (modeLock)
                {
                    return modeOfOperation;
                }
            }
            set
            {
                lock (modeLock)
                {
                    modeOfOperation = value;
                }
            }
        }

        /// <summary>
        /// Where background work sends its notifications; the host sets its own, else they go to the trace.
        /// </summary>
        public static INotificationProvider CurrentINotificationProvider
        {
            get
            {
                lock (providerLock)
                {
                    if (notificationProvider == null)
                    {
                        notificationProvider = new TraceNotificationProvider();
                    }
                    return notificationProvider;
                }
            }
            set
            {
                lock (providerLock)
                {
                    notificationProvider = value;
                }
            }
        }
    }
}
