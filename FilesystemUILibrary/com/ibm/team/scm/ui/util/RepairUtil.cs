using System.Windows;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.ui.sandboxexplorer;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;

namespace com.ibm.team.scm.ui.util
{
    /// <summary>Repairs the metadata of a damaged sandbox, or migrates that of an older version, through the SCM daemon.</summary>
    public static class RepairUtil
    {
        public static readonly string REBUILD_MESSAGE = ScmUILibraryCommonMessages.RebuildMessage;
        public static readonly string CRASH_DETECTED_TITLE = ScmUILibraryCommonMessages.CrashDetectedTitle;
        public static readonly string MIGRATE_MESSAGE = ScmUILibraryCommonMessages.MigrateMessage;
        public static readonly string MIGRATION_REQUIRED_TITLE = ScmUILibraryCommonMessages.MigrationRequiredTitle;

        /// <summary>Asks whether to repair the damaged sandbox, then repairs it.</summary>
        public static void RepairRequired(string sandbox)
        {
            if (MessageDialog.YesNo(CRASH_DETECTED_TITLE, string.Format(ScmUILibraryCommonMessages.RepairQuestion, sandbox), MessageBoxResult.Yes) == MessageBoxResult.Yes)
            {
                RepairMetadata(null, sandbox);
            }
        }

        /// <summary>Asks whether to migrate the sandbox of an older version, then migrates it.</summary>
        public static void MigrateRequired(string sandbox)
        {
            if (MessageDialog.YesNo(MIGRATION_REQUIRED_TITLE, string.Format(ScmUILibraryCommonMessages.MigrateQuestion, sandbox), MessageBoxResult.Yes) == MessageBoxResult.Yes)
            {
                RepairMetadata(null, sandbox);
            }
        }

        /// <summary>Repairs the sandbox at or above the path with a progress display.</summary>
        public static void RepairMetadata(DependencyObject parent, string path)
        {
            OperationUtil.Run(ScmUILibraryCommonMessages.RepairTitle, ScmUILibraryCommonMessages.RepairError, monitor => Repair(path, monitor));
        }

        /// <summary>Repairs the metadata of the sandbox at or above the path, then makes it the current sandbox again.</summary>
        public static void Repair(string path, IProgressMonitor monitor)
        {
            string sandbox = SandboxUtil.FindExistingSandboxInParentHieracrchy(path);
            if (sandbox == null)
            {
                throw new ResourceNotFoundException(string.Format(ScmUILibraryCommonMessages.NotInASandbox, path));
            }
            FilesystemClient.DefaultInstance.RepairSandbox(sandbox, new SubProgressMonitor(monitor, 50));
            SyncCache.Instance.SetCurrentCopyFileArea(sandbox, new SubProgressMonitor(monitor, 30));
            SandboxInformatonCache.DefaultInstance.Refresh(sandbox, null, new SubProgressMonitor(monitor, 20));
        }
    }
}
