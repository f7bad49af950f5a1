using System.Windows;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.utils;
using com.ibm.team.repository.common;
using com.ibm.team.scm.ui.util;

namespace com.ibm.team.scm.ui.wizards.loadrepositoryworkspace
{
    /// <summary>
    /// Loads components of a repository workspace into a folder, which becomes the current sandbox; the host's
    /// load helper is told when it is done.
    /// </summary>
    public class LoadWizardData
    {
        public enum LoadRepoOption
        {
            /// <summary>Load into a new sandbox.</summary>
            LOAD_NEW
        }

        private readonly ITeamRepository repository;
        private readonly string workspaceItemId;
        private readonly string[] componentItemIds;
        private readonly string sandbox;
        private readonly LoadRepoOption option;

        /// <param name="componentItemIds">the components to load, or null for all of the workspace's</param>
        public LoadWizardData(DependencyObject parent, ITeamRepository repository, string workspaceItemId, string[] componentItemIds, string sandbox, LoadRepoOption option)
        {
            this.repository = repository;
            this.workspaceItemId = workspaceItemId;
            this.componentItemIds = componentItemIds;
            this.sandbox = sandbox;
            this.option = option;
        }

        /// <summary>Loads with a progress display, then tells the load helper.</summary>
        public void Show()
        {
            if (OperationUtil.Run(ScmUILibraryCommonMessages.LoadTitle, ScmUILibraryCommonMessages.LoadError, Load))
            {
                DefaultScmClientLoadHelper helper = ScmClientUIEnvironment.CurrentClientLoadHelper ?? new DefaultScmClientLoadHelper();
                helper.LoadCompleted(option, sandbox);
            }
        }

        /// <summary>Loads the components into the folder and makes it the current sandbox.</summary>
        public void Load(IProgressMonitor monitor)
        {
            string[] components = componentItemIds
                ?? FilesystemClient.DefaultInstance.GetWorkspaceDetails(repository, workspaceItemId, false, true, new SubProgressMonitor(monitor, 10)).ComponentItemIds;
            FilesystemClient.DefaultInstance.Load(repository, sandbox, workspaceItemId, components, new SubProgressMonitor(monitor, 70));
            SyncCache.Instance.SetCurrentCopyFileArea(sandbox, new SubProgressMonitor(monitor, 20));
        }
    }

    /// <summary>What the host does once a workspace is loaded: by default the folder is shown.</summary>
    public class DefaultScmClientLoadHelper
    {
        public virtual void LoadCompleted(LoadWizardData.LoadRepoOption option, string loadPath)
        {
            Shell32.DisplayWindow(loadPath);
        }
    }
}
