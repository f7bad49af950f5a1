/*
 * A single shared instance raises two events that carry a sandbox path to synchronous handlers,
 * with the mediator as sender. Only code in this assembly can raise them; SetCurrentCopyFileArea
 * raises SandboxConnected once a new current sandbox is set.
 */
using System;
using com.ibm.team.filesystem.common.events;

namespace com.ibm.team.filesystem.client
{
    /// <summary>Events of the sandboxes: one became the current sandbox; files of the current sandbox changed (once listening is enabled).</summary>
    public class FilesystemEventMediator
    {
        private static readonly FilesystemEventMediator instance = new FilesystemEventMediator();

        public static FilesystemEventMediator DefaultInstance
        {
            get { return instance; }
        }

        public event EventHandler<SandboxEventArgs> SandboxConnected;

        public event EventHandler<SandboxEventArgs> SandboxChanged;

        internal void OnSandboxConnected(string sandbox)
        {
            // The delegate is read once into a local, so a handler removed on another thread
            // between the null check and the call cannot leave a null to invoke.
            EventHandler<SandboxEventArgs> handler = SandboxConnected;
            if (handler != null)
            {
                handler(this, new SandboxEventArgs(sandbox));
            }
        }

        internal void OnSandboxChanged(string sandbox)
        {
            EventHandler<SandboxEventArgs> handler = SandboxChanged;
            if (handler != null)
            {
                handler(this, new SandboxEventArgs(sandbox));
            }
        }
    }
}
