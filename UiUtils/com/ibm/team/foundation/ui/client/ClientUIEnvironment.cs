namespace com.ibm.team.foundation.ui.client
{
    /// <summary>
    /// The client UI provider of the host; a host that sets none gets one that shows no status.
    /// </summary>
    public static class ClientUIEnvironment
    {
        private static readonly object providerLock = new object();
        private static IClientUIProvider provider;

        public static IClientUIProvider CurrentClientUIProvider
        {
            get
            {
                lock (providerLock)
                {
                    if (provider == null)
                    {
                        provider = new HiddenClientUIProvider();
                    }
                    return provider;
                }
            }
            set
            {
                lock (providerLock)
                {
                    provider = value;
                }
            }
        }
    }
}
