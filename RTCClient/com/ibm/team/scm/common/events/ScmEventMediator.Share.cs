/*
 * Adds three events to the shared mediator, each with its own raise method: folders of a sandbox
 * shared, one workspace refreshed, and the workspace groups refreshed. Each raise method copies
 * the delegate into a local before the null check. A handler removed on another thread between the
 * check and the call therefore cannot leave a null delegate to invoke. With no subscriber, nothing
 * happens.
 */
using System;
using System.Collections.Generic;

namespace com.ibm.team.scm.common.events
{
    public partial class ScmEventMediator
    {
        /// <summary>Folders of a sandbox were shared.</summary>
        public event EventHandler<FoldersSharedEventArgs> FoldersShared;

        /// <summary>A workspace changed (a component was added to it).</summary>
        public event EventHandler<WorkspaceRefreshedEventArgs> WorkspaceRefreshed;

        /// <summary>The user's workspaces changed (one was created).</summary>
        public event EventHandler WorkspaceGroupsRefreshed;

        public void OnFoldersShared(string sandbox, List<string> folders)
        {
            EventHandler<FoldersSharedEventArgs> handler = FoldersShared;
            if (handler != null)
            {
                // The args hold the caller's list itself, so handlers see any later change to it.
                handler(this, new FoldersSharedEventArgs { Sandbox = sandbox, Folders = folders });
            }
        }

        public void OnWorkspaceRefreshed(WorkspaceWorkingCopy workspace)
        {
            EventHandler<WorkspaceRefreshedEventArgs> handler = WorkspaceRefreshed;
            if (handler != null)
            {
                handler(this, new WorkspaceRefreshedEventArgs { Workspace = workspace });
            }
        }

        public void OnWorkspaceGroupsRefreshed()
        {
            EventHandler handler = WorkspaceGroupsRefreshed;
            if (handler != null)
            {
                // There is nothing to pass, so the shared EventArgs.Empty is used.
                handler(this, EventArgs.Empty);
            }
        }
    }

    public class FoldersSharedEventArgs : EventArgs
    {
        public string Sandbox { get; set; }

        public List<string> Folders { get; set; }
    }

    public class WorkspaceRefreshedEventArgs : EventArgs
    {
        public WorkspaceWorkingCopy Workspace { get; set; }
    }
}
