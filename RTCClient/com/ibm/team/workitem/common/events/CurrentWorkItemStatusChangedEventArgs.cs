/*
 * Event data carrying a work item wrapper and its CurrentWorkItemState, both set once in the
 * constructor and exposed through read-only properties.
 */
using System;
using com.ibm.team.workitem.common.wrapper;

namespace com.ibm.team.workitem.common.events
{
    public class CurrentWorkItemStatusChangedEventArgs : EventArgs
    {

	    private readonly WorkItemWrapper currentWorkItem;
	
	    /// <summary>
	    /// Not marked readonly, but nothing in this class changes it after construction.
	    /// </summary>
	    private CurrentWorkItemState currentWorkItemState;
	    public CurrentWorkItemStatusChangedEventArgs(WorkItemWrapper currentWorkItem, CurrentWorkItemState state)
	    {
		    this.currentWorkItem = currentWorkItem;
		    this.currentWorkItemState = state;
	    }
	
	    /**
	     * @return Returns the current work item.
	     */
	    public WorkItemWrapper CurrentWorkItem
	    {
		    get { return currentWorkItem; }
	    }
	
	    /**
	     * @return Returns the currentWorkItemState.
	     */
	    public CurrentWorkItemState CurrentWorkItemState
	    {
		    get{return currentWorkItemState;}
	    }
    }
}
