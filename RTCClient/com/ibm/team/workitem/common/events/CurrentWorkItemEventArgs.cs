/*
 * Carries a pair of work-item references, the new current one and the one it replaced, as event
 * data. Both are set once in the constructor and are only read afterward.
 */
namespace com.ibm.team.workitem.common.events
{
    using System;

    using com.ibm.team.workitem.common.wrapper;

    public class CurrentWorkItemEventArgs : System.EventArgs
    {
        private readonly WorkItemWrapper newCurrentWorkItem;

        private readonly WorkItemWrapper oldCurrentWorkItem;

        /// <summary>
        /// Stores both arguments as given with no null check, so either property may return null.
        /// </summary>
        public CurrentWorkItemEventArgs(WorkItemWrapper newCurrentWorkItem, WorkItemWrapper oldCurrentWorkItem)
        {
            this.newCurrentWorkItem = newCurrentWorkItem;
            this.oldCurrentWorkItem = oldCurrentWorkItem;
        }

        public WorkItemWrapper NewCurrentWorkItem
        {
            get
            {
                return this.newCurrentWorkItem;
            }
        }

        public WorkItemWrapper OldCurrentWorkItem
        {
            get
            {
                return this.oldCurrentWorkItem;
            }
        }
    }
}
