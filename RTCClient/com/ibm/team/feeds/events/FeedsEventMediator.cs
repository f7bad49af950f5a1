/*
 * Singleton that passes newly seen news items to subscribers of NewsStatusChanged, together with a
 * Dispatcher captured when the mediator was created. Raising happens on the caller's thread, which
 * may be the timer thread of a Channel. Listeners can use the supplied dispatcher to move UI work
 * onto the creating thread.
 */
using System;
using System.Windows.Threading;
using com.ibm.team.feeds.model;

namespace com.ibm.team.feeds.events
{
    /// <summary>Tells the listeners of the feeds about news items as they arrive.</summary>
    public sealed class FeedsEventMediator
    {
        private static readonly object lockInstance = new object();
        private static FeedsEventMediator instance;
        private readonly Dispatcher dispatcher;

        public static FeedsEventMediator DefaultInstance
        {
            get
            {
                lock (lockInstance)
                {
                    if (instance == null)
                    {
                        instance = new FeedsEventMediator();
                    }
                }
                return instance;
            }
        }

        /// <summary>Created on the thread whose dispatcher the listeners get to show what the news tell.</summary>
        private FeedsEventMediator()
        {
            // CurrentDispatcher belongs to the thread that first reads DefaultInstance, and is
            // created for that thread if it has none.
            dispatcher = Dispatcher.CurrentDispatcher;
        }

        public event EventHandler<NewsEventArgs> NewsStatusChanged;

        internal void RaiseNewsStatusChanged(NewsItem[] addedNews)
        {
            // Copying the delegate first keeps a handler removed between the null check and the
            // call from causing a null reference.
            EventHandler<NewsEventArgs> handler = NewsStatusChanged;
            if (handler != null)
            {
                handler(this, new NewsEventArgs(addedNews, dispatcher));
            }
        }
    }

    public class NewsEventArgs : EventArgs
    {
        public NewsEventArgs(NewsItem[] addedNews, Dispatcher dispatcher)
        {
            AddedNews = addedNews;
            Dispatcher = dispatcher;
        }

        /// <summary>The news items that arrived.</summary>
        public NewsItem[] AddedNews { get; private set; }

        /// <summary>
        /// The dispatcher captured by the mediator's constructor, the same for every event.
        /// </summary>
        public Dispatcher Dispatcher { get; private set; }
    }
}
