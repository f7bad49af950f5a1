using System;

namespace com.ibm.team.filesystem.common.events
{
    /// <summary>A sandbox an event is about.</summary>
    public class SandboxEventArgs : EventArgs
    {
        public SandboxEventArgs(string sandbox)
        {
            Sandbox = sandbox;
        }

        public string Sandbox { get; private set; }
    }
}
