/*
 * Holds one lazily created mediator through which process views share the CollapseAllNodes event:
 * views subscribe on DefaultInstance, and any caller raises it with OnCollapseAllNodes, naming
 * itself as sender.
 */
using System;

namespace com.ibm.team.process.ui.configure.events
{
    /// <summary>
    /// Events of the process views: CollapseAllNodes asks the views to collapse the tree (the sender).
    /// </summary>
    public class ProcessUIEventMediator
    {
        static ProcessUIEventMediator instance = null;
        static readonly object lockInstance = new object();

        private ProcessUIEventMediator() { }

        public static ProcessUIEventMediator DefaultInstance
        {
            get
            {
                // The lock stops two threads that read the property for the first time from each
                // creating an instance.
                lock (lockInstance)
                {
                    if (instance == null)
                    {
                        instance = new ProcessUIEventMediator();
                    }
                }
                return instance;
            }
        }

        public event EventHandler CollapseAllNodes;

        public void OnCollapseAllNodes(object sender)
        {
            // With no subscribers the event field is null, so raising it without this check would
            // throw.
            if (CollapseAllNodes != null)
            {
                CollapseAllNodes(sender, EventArgs.Empty);
            }
        }
    }
}
