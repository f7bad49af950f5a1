using System.Windows;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.ui.sandboxexplorer;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.scm.ui;
using com.ibm.team.scm.ui.util;

namespace com.ibm.team.filesystem.ui
{
    /// <summary>What the host hands the filesystem UI: how the current sandbox is switched, the pending changes commands.</summary>
    public static class FilesystemClientUIEnvironment
    {
        private static readonly SandboxHelper sandboxHelper = new SandboxHelper();
        private static PendingChangesCommandsProvider commandsProvider;

        public static SandboxHelper CurrentSandboxHelper
        {
            get { return sandboxHelper; }
        }

        /// <summary>The commands of the pending changes that handlers are bound to.</summary>
        public static PendingChangesCommandsProvider CurrentPendingChangesCommandsProvider
        {
            get { return commandsProvider ?? (commandsProvider = new PendingChangesCommandsProvider()); }
        }
    }

    /// <summary>The commands of the pending changes.</summary>
    public class PendingChangesCommandsProvider
    {
        public System.Windows.Input.RoutedCommand AcceptCommand { get; } = new System.Windows.Input.RoutedCommand("Accept", typeof(PendingChangesCommandsProvider));
    }

    /// <summary>Switches the current sandbox for an operation on another one, asking the user first.</summary>
    public class SandboxHelper
    {
        /// <returns>whether the operation may make next the current sandbox (asked when another one is current)</returns>
        public virtual bool CanSwitchSandbox(DependencyObject parent, string current, string next)
        {
            return string.IsNullOrEmpty(current) || current == next
                || MessageDialog.YesNo(parent, ScmUILibraryCommonMessages.SwitchSandboxTitle, string.Format(ScmUILibraryCommonMessages.SwitchSandboxQuestion, current, next),
                    MessageBoxResult.Yes, MessageBoxResult.No) == MessageBoxResult.Yes;
        }

        /// <summary>Makes the sandbox current when it is one already (a folder becomes one by the operation); with refresh, its cache is refreshed.</summary>
        public virtual void SwitchSandbox(string sandbox, bool refresh, IProgressMonitor monitor)
        {
            if (SandboxUtil.IsAnExistingSandbox(sandbox))
            {
                SyncCache.Instance.SetCurrentCopyFileArea(sandbox, monitor);
                if (refresh)
                {
                    SandboxInformatonCache.DefaultInstance.Refresh(sandbox, null, monitor);
                }
            }
        }

        /// <summary>After the operation, the sandbox becomes the current one if it is not.</summary>
        public virtual void SwitchSandboxCompleted(string sandbox)
        {
            if (SandboxUtil.IsAnExistingSandbox(sandbox) && SyncCache.Instance.GetCopyFileArea() != sandbox)
            {
                FilesystemSandboxUtil.SetSandboxWithRefresh(sandbox);
            }
        }
    }
}
