/*
 * Keeps one static mediator, created when the class is first used, and raises its out-of-sync
 * event with a sandbox and the ids of its workspace connections. The same copy-then-check raise
 * pattern serves every event of this partial class.
 */
using System;
using System.Collections.Generic;

namespace com.ibm.team.scm.common.events
{
    /// <summary>Events of the SCM model: workspaces of a sandbox found out of sync with the repository.</summary>
    public partial class ScmEventMediator
    {
        /// <summary>
        /// Readonly, so DefaultInstance returns this same object every time.
        /// </summary>
        private static readonly ScmEventMediator instance = new ScmEventMediator();

        public static ScmEventMediator DefaultInstance
        {
            get { return instance; }
        }

        public event EventHandler<ResourcesOutOfSyncEventArgs> ResourcesOutOfSync;

        public void OnResourcesOutOfSync(string sandbox, List<string> workspaceConnectionIds)
        {
            // The null check and the call both use this local, so they see the same invocation
            // list.
            EventHandler<ResourcesOutOfSyncEventArgs> handler = ResourcesOutOfSync;
            if (handler != null)
            {
                handler(this, new ResourcesOutOfSyncEventArgs(sandbox, workspaceConnectionIds));
            }
        }
    }

    public class ResourcesOutOfSyncEventArgs : EventArgs
    {
        public ResourcesOutOfSyncEventArgs(string sandbox, List<string> workspaceConnectionIds)
        {
            Sandbox = sandbox;
            WorkspaceConnectionIds = workspaceConnectionIds;
        }

        public string Sandbox { get; private set; }

        public List<string> WorkspaceConnectionIds { get; private set; }
    }
}
