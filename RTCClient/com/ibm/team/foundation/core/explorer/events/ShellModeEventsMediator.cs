using System;
using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.core.operationrunner;

namespace com.ibm.team.foundation.core.explorer.events
{
    /// <summary>The mode the shell client runs in changed (GUI or HEADLESS); the handlers adjust their work with the monitor.</summary>
    public class ShellModeEventArgs : EventArgs
    {
        public ShellModeEventArgs(ModeOfOperation mode, IProgressMonitor monitor)
        {
            Mode = mode;
            Monitor = monitor;
        }

        public ModeOfOperation Mode { get; private set; }

        public IProgressMonitor Monitor { get; private set; }
    }

    /// <summary>Announces changes of the shell client's mode of operation.</summary>
    public sealed class ShellModeEventsMediator
    {
        public static readonly ShellModeEventsMediator DefaultInstance = new ShellModeEventsMediator();

        public event EventHandler<ShellModeEventArgs> ModeChangeEvent;

        public void OnModeChangeEvent(ModeOfOperation mode, IProgressMonitor monitor)
        {
            if (ModeChangeEvent != null)
            {
                ModeChangeEvent(this, new ShellModeEventArgs(mode, monitor));
            }
        }
    }
}
