using System;

namespace com.ibm.team.repository.common.events
{
    /// <summary>
    /// Event argument to be kept for future use.
    /// </summary>
    public class DomainUpdateEventArgs : EventArgs
    {
        /// <summary>
        /// A public, writable field. Handlers can change it, and later handlers will see the
        /// change.
        /// </summary>
        public string domainName;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="domainName"></param>
		public DomainUpdateEventArgs(string domainName)
		{
			this.domainName = domainName;
		}
    }

    /// <summary>
    /// DomainUpdateEventMediator is used to capture the events that are
    /// raised when a domain is added and removed from the RTC server.
    /// </summary>
    public class DomainUpdateEventMediator
    {

        private static readonly object lockInstance = new object();
        private static DomainUpdateEventMediator instance;


        #region Events

        /// <summary>
        /// event fires when a domain is added.
        /// </summary>
        public event EventHandler<DomainUpdateEventArgs> DomainAdded;

        /// <summary>
        /// event fires when a domain is removed.
        /// </summary>
        public event EventHandler<DomainUpdateEventArgs> DomainRemoved;

        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        private DomainUpdateEventMediator()
        {
        }

        /// <summary>
        /// returns the instance of the DomainUpdateEventMediator.
        /// singleton
        /// </summary>
        public static DomainUpdateEventMediator DefaultInstance
        {
            get
            {
                // Creation happens under the lock, so threads racing on first access still share
                // one mediator.
                lock (lockInstance)
                {
                    if (instance == null)
                    {
                        instance = new DomainUpdateEventMediator();
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// This API will be called whene the domain is added.
        /// </summary>
        /// <param name="domainName">domain name</param>
        public void RaiseDomainAdded(String domainName)
        {
            // With no subscribers nothing happens. Handlers run synchronously on the caller's
            // thread, and a throwing handler stops the remaining ones and reaches the caller.
            if (DomainAdded != null)
            {
                DomainAdded(this, new DomainUpdateEventArgs(domainName));
            }
        }

        /// <summary>
        /// This API will be called whene the domain is removed
        /// </summary>
        /// <param name="domainName">domain name</param>
        public void RaiseDomainRemoved(String domainName)
        {
            if (DomainRemoved != null)
            {
                DomainRemoved(this, new DomainUpdateEventArgs(domainName));
            }
        }
    }
}
