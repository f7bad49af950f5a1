using System;

namespace com.ibm.team.scm.ui.events
{
    /// <summary>
    /// Events of the SCM UI library that the host's views answer; a page asks for a folder to be
    /// shared (the sender is the page that asks).
    /// </summary>
    public class ScmUILibraryEventsMediator
    {
        private static readonly object lockInstance = new object();
        private static ScmUILibraryEventsMediator instance;

        public static ScmUILibraryEventsMediator DefaultInstance
        {
            get
            {
                lock (lockInstance)
                {
                    if (instance == null)
                    {
                        instance = new ScmUILibraryEventsMediator();
                    }
                    return instance;
                }
            }
        }

        public event EventHandler ShareAFolderToJazz;

        public void OnShareAFolderToJazzEvent(object sender)
        {
            EventHandler handler = ShareAFolderToJazz;
            if (handler != null)
            {
                handler(sender, EventArgs.Empty);
            }
        }
    }
}
