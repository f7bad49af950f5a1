using System;

namespace com.ibm.team.filesystem.client
{
    /// <summary>Events of the sandboxes: one became the current sandbox.</summary>
    public class FilesystemEventMediator
    {
        private static readonly FilesystemEventMediator instance = new FilesystemEventMediator();

        public static FilesystemEventMediator DefaultInstance
        {
            get { return instance; }
        }

        public event EventHandler<SandboxEventArgs> SandboxConnected;

        internal void OnSandboxConnected(string sandbox)
        {
            EventHandler<SandboxEventArgs> handler = SandboxConnected;
            if (handler != null)
            {
                handler(this, new SandboxEventArgs(sandbox));
            }
        }
    }

    public class SandboxEventArgs : EventArgs
    {
        public SandboxEventArgs(string sandbox)
        {
            Sandbox = sandbox;
        }

        public string Sandbox { get; private set; }
    }
}
