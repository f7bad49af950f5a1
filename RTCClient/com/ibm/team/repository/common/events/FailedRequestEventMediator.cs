using System;

namespace com.ibm.team.repository.common.events
{
    /// <summary>
    /// Signals when a repository has had a failure of some sort.  These incidents are sent to any and
    /// all listeners of the following types of events:
    /// <ul>
    ///   <li>Bugzilla session was terminated; this is usually caused by an invalid bugzilla username/password</li>
    ///   <li>An authentication requirement failed to be satisfied for the repository; this can happen because the 
    ///     username/password are incorrect or because a SSO-type authentication cookie has expired.</li>
    /// </ul>
    /// </summary>
    public class FailedRequestEventArgs : EventArgs
    {
        /// <summary>
        /// Repository on which a failure occurred.
        /// </summary>
        public readonly ITeamRepository repository;
        /// <summary>
        /// If an exception was available, it is provided here.
        /// </summary>
        public readonly Exception innerException = null;

        /// <summary>
        /// innerException stays null with this constructor.
        /// </summary>
        public FailedRequestEventArgs(ITeamRepository repository)
		{
			this.repository = repository;
		}

        /// <summary>
        /// Used when a server exception is available. innerException may still be null if null is
        /// passed.
        /// </summary>
        public FailedRequestEventArgs(ITeamRepository repository, Exception innerException)
        {
            this.repository = repository;
            this.innerException = innerException;
        }
    }

    /// <summary>
    /// Provides an event-based notification mechanism related to certain RTC failures.
    /// </summary>
    public class TransportErrorEventMediator
    {
        /// <summary>
        /// The single process-wide instance. It is created lazily under lockInstance.
        /// </summary>
        private static TransportErrorEventMediator instance = null;
        private static readonly object lockInstance = new object();

        /// <summary>
        /// Triggers when a repository encounters an IOError while processing a request.
        /// </summary>
        public event EventHandler<FailedRequestEventArgs> IOError;

        /// <summary>
        /// Called when a repository signals that that authentication is required in during a repository interaction.
        /// </summary>
        public event EventHandler<FailedRequestEventArgs> AuthRequiredError;

        /// <summary>
        /// Called when a repository signals that proxy authentication is required during a repository interaction
        /// </summary>
        public event EventHandler<FailedRequestEventArgs> ProxyAuthRequiredError;

        /// <summary>
        /// Raised only through RaiseScmLoginError, which is the only raise method that passes an
        /// exception.
        /// </summary>
        public event EventHandler<FailedRequestEventArgs> ScmLoginError;

        /// <summary>
        /// Constructor
        /// </summary>
        private TransportErrorEventMediator()
        {
        }

        /// <summary>
        /// Returns the default instance of the TransportErrorEventMediator
        /// </summary>
        public static TransportErrorEventMediator DefaultInstance
        {
            // Creation happens under the lock, so concurrent first calls get the same mediator.
            get
            {
                lock (lockInstance)
                {
                    if (instance == null)
                    {
                        instance = new TransportErrorEventMediator();
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// No-op when nothing is subscribed. Handlers run synchronously on the caller's thread, and
        /// an exception from one skips the rest.
        /// </summary>
        public void RaiseIOError(ITeamRepository repository)
        {
            if (IOError != null)
            {
                IOError(this, new FailedRequestEventArgs(repository));
            }
        }

        /// <summary>
        /// Triggers the mediator to call all listeners of an AuthRequiredError event.
        /// </summary>
        /// <param name="repository">The repository that triggered the event.</param>
        public void RaiseAuthRequiredError(ITeamRepository repository)
        {
            if (AuthRequiredError != null)
            {
                AuthRequiredError(this, new FailedRequestEventArgs(repository));
            }
        }

        /// <summary>
        /// Triggers the mediator to call all listeners of an ProxyAuthRequiredError event.
        /// </summary>
        /// <param name="repository">The repository that triggered the event.</param>
        public void RaiseProxyAuthRequiredError(ITeamRepository repository)
        {
            if (ProxyAuthRequiredError != null)
            {
                ProxyAuthRequiredError(this, new FailedRequestEventArgs(repository));
            }
        }

        /// <summary>
        /// serverException ends up in FailedRequestEventArgs.innerException for the handlers.
        /// </summary>
        public void RaiseScmLoginError(ITeamRepository repository, Exception serverException)
        {
            if (ScmLoginError != null)
            {
                ScmLoginError(this, new FailedRequestEventArgs(repository, serverException));
            }   
        }
    }
}
