using System;

namespace com.ibm.team.explorer.scm.events
{
    /// <summary>
    /// SCM related event mediation
    /// </summary>
    public sealed class ScmWinExplorerEventsMediator
    {
        private static readonly object lockInstance = new object();
        private static ScmWinExplorerEventsMediator instance = null;

        private ScmWinExplorerEventsMediator()
        {
        }

        /// <summary>
        /// Gets the singleton default instance of the events mediator
        /// </summary>
        public static ScmWinExplorerEventsMediator DefaultInstance
        {
            get
            {
                lock (lockInstance)
                {
                    if (instance == null)
                    {
                        instance = new ScmWinExplorerEventsMediator();
                    }
                }

                return instance;
            }
        }

        /// <summary>
        /// Subscribe to this event to know when checkin policies have been changed (e.g. from the Team Synchronize view)
        /// </summary>
        public event EventHandler<EventArgs> CheckinPoliciesChanged;

        /// <summary>
        /// With no subscribers this does nothing. Otherwise handlers run synchronously on the
        /// calling thread, in subscription order.
        /// </summary>
        public void OnCheckPoliciesChanged()
        {
            if (CheckinPoliciesChanged != null)
            {
                CheckinPoliciesChanged(this, new EventArgs());
            }
        }

        /// <summary>
        /// Subscribe to this event to know when the options for the team history have changed.
        /// </summary>
        public event EventHandler<EventArgs> HistoryOptionsChanged;

        /// <summary>
        /// Same rule as OnCheckPoliciesChanged: nothing happens without subscribers, and handlers
        /// run synchronously on the caller's thread.
        /// </summary>
        public void OnHistoryOptionsChanged()
        {
            if (HistoryOptionsChanged != null)
            {
                HistoryOptionsChanged(this, new EventArgs());
            }
        }
    }
}
