namespace com.ibm.team.foundation.core.client
{
    /// <summary>
    /// The process wide state of the client that the menus and background handlers consult.
    /// </summary>
    public static class ClientEnvironment
    {
        private static readonly object modeLock = new object();
        private static ModeOfOperation modeOfOperation = ModeOfOperation.WorkspaceMode;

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
    }
}
