using System.Resources;

namespace com.ibm.team.scm.ui
{
    /// <summary>
    /// The texts of the SCM UI library that the Explorer parts show (menu labels, notifications,
    /// accept and check-in messages), read from ScmUILibraryCommonMessages.resx.
    /// </summary>
    public static class ScmUILibraryCommonMessages
    {
        private static readonly ResourceManager resources = new ResourceManager(
            "com.ibm.team.scm.ui.ScmUILibraryCommonMessages", typeof(ScmUILibraryCommonMessages).Assembly);

        public static readonly string ACCEPT_TITLE = resources.GetString("ACCEPT_TITLE");
        public static readonly string ACCEPT_FILES = resources.GetString("ACCEPT_FILES");
        public static readonly string ACCEPT_FAILED_USE_PC = resources.GetString("ACCEPT_FAILED_USE_PC");
        public static readonly string Accept_More_Than_Selected_Warning = resources.GetString("Accept_More_Than_Selected_Warning");
        public static readonly string ERROR_GETTING_CHANGESETINFO = resources.GetString("ERROR_GETTING_CHANGESETINFO");
        public static readonly string CheckInFailureTitle = resources.GetString("CheckInFailureTitle");
        public static readonly string CheckInFailureMessage = resources.GetString("CheckInFailureMessage");
        public static readonly string CheckLogFiles = resources.GetString("CheckLogFiles");
        public static readonly string OpenLogsShell = resources.GetString("OpenLogsShell");
        public static readonly string RepositoryNotConnected = resources.GetString("RepositoryNotConnected");
        public static readonly string RepositoryNotConnectedAction = resources.GetString("RepositoryNotConnectedAction");
        public static readonly string ConflictTitle = resources.GetString("ConflictTitle");
        public static readonly string ConflictDetailedMessage = resources.GetString("ConflictDetailedMessage");
        public static readonly string LocalConflictTitle = resources.GetString("LocalConflictTitle");
        public static readonly string LocalConflictDetailedMessage = resources.GetString("LocalConflictDetailedMessage");
        public static readonly string NewIncomingChangesTitle = resources.GetString("NewIncomingChangesTitle");
        public static readonly string NewIncomingChangesMessage = resources.GetString("NewIncomingChangesMessage");
        public static readonly string NewIncomingChangesDetailedMessage = resources.GetString("NewIncomingChangesDetailedMessage");
        public static readonly string NewResourcesAddedTitle = resources.GetString("NewResourcesAddedTitle");
        public static readonly string NewFilesAddedMessage = resources.GetString("NewFilesAddedMessage");
        public static readonly string NewFilesAddedDetailedMessage = resources.GetString("NewFilesAddedDetailedMessage");
        public static readonly string NewFoldersAddedMessage = resources.GetString("NewFoldersAddedMessage");
        public static readonly string NewFoldersAddedDetailedMessage = resources.GetString("NewFoldersAddedDetailedMessage");
        public static readonly string NewFilesAndFoldersAddedMessage = resources.GetString("NewFilesAndFoldersAddedMessage");
        public static readonly string NewFilesAndFoldersAddedDetailedMessage = resources.GetString("NewFilesAndFoldersAddedDetailedMessage");
        public static readonly string ResourcesDeleted = resources.GetString("ResourcesDeleted");
        public static readonly string FileDeletedMessageWithAction = resources.GetString("FileDeletedMessageWithAction");
        public static readonly string FolderDeletedMessageWithAction = resources.GetString("FolderDeletedMessageWithAction");
        public static readonly string WorkspaceOutOfSyncTitle = resources.GetString("WorkspaceOutOfSyncTitle");
        public static readonly string WorkspaceOutOfSyncMessage = resources.GetString("WorkspaceOutOfSyncMessage");
        public static readonly string OpenLocalFile = resources.GetString("OpenLocalFile");
        public static readonly string OpenRemoteFile = resources.GetString("OpenRemoteFile");
        public static readonly string CheckInTitle = resources.GetString("CheckInTitle");
        public static readonly string CheckInError = resources.GetString("CheckInError");
        public static readonly string NothingToCheckIn = resources.GetString("NothingToCheckIn");
        public static readonly string CheckInDilemma = resources.GetString("CheckInDilemma");
        public static readonly string ChangeSetCommentLabel = resources.GetString("ChangeSetCommentLabel");
        public static readonly string UndoTitle = resources.GetString("UndoTitle");
        public static readonly string UndoError = resources.GetString("UndoError");
        public static readonly string SetSandboxTitle = resources.GetString("SetSandboxTitle");
        public static readonly string SetSandboxError = resources.GetString("SetSandboxError");
        public static readonly string RefreshSandboxTitle = resources.GetString("RefreshSandboxTitle");
        public static readonly string RefreshSandboxError = resources.GetString("RefreshSandboxError");
        public static readonly string UnsetSandboxTitle = resources.GetString("UnsetSandboxTitle");
        public static readonly string UnsetSandboxError = resources.GetString("UnsetSandboxError");
        public static readonly string NotInASandbox = resources.GetString("NotInASandbox");
        public static readonly string LockTitle = resources.GetString("LockTitle");
        public static readonly string LockError = resources.GetString("LockError");
        public static readonly string UnlockTitle = resources.GetString("UnlockTitle");
        public static readonly string UnlockError = resources.GetString("UnlockError");
        public static readonly string IgnoreTitle = resources.GetString("IgnoreTitle");
        public static readonly string IgnoreError = resources.GetString("IgnoreError");
        public static readonly string UnignoreTitle = resources.GetString("UnignoreTitle");
        public static readonly string UnignoreError = resources.GetString("UnignoreError");
        public static readonly string MoveTitle = resources.GetString("MoveTitle");
        public static readonly string MoveError = resources.GetString("MoveError");
        public static readonly string MoveTargetLabel = resources.GetString("MoveTargetLabel");
        public static readonly string RenameTitle = resources.GetString("RenameTitle");
        public static readonly string RenameError = resources.GetString("RenameError");
        public static readonly string NewNameLabel = resources.GetString("NewNameLabel");
        public static readonly string InvalidName = resources.GetString("InvalidName");
        public static readonly string AcceptError = resources.GetString("AcceptError");
        public static readonly string NothingToAccept = resources.GetString("NothingToAccept");
        public static readonly string CheckInBeforeAccept = resources.GetString("CheckInBeforeAccept");
        public static readonly string ResolveTitle = resources.GetString("ResolveTitle");
        public static readonly string ResolveError = resources.GetString("ResolveError");
        public static readonly string CompareTitle = resources.GetString("CompareTitle");
        public static readonly string CompareError = resources.GetString("CompareError");
        public static readonly string LocalLabel = resources.GetString("LocalLabel");
        public static readonly string WorkspaceVersionLabel = resources.GetString("WorkspaceVersionLabel");
        public static readonly string FlowTargetVersionLabel = resources.GetString("FlowTargetVersionLabel");
        public static readonly string NotShared = resources.GetString("NotShared");
        public static readonly string RepositoriesError = resources.GetString("RepositoriesError");
        public static readonly string HistoryTitle = resources.GetString("HistoryTitle");
        public static readonly string HistoryError = resources.GetString("HistoryError");
        public static readonly string HistoryOf = resources.GetString("HistoryOf");
        public static readonly string NoComment = resources.GetString("NoComment");
        public static readonly string OpenRemoteError = resources.GetString("OpenRemoteError");
        public static readonly string LoadTitle = resources.GetString("LoadTitle");
        public static readonly string LoadError = resources.GetString("LoadError");
        public static readonly string PickWorkspaceTitle = resources.GetString("PickWorkspaceTitle");
        public static readonly string PickWorkspaceError = resources.GetString("PickWorkspaceError");
        public static readonly string NewWorkspaceTitle = resources.GetString("NewWorkspaceTitle");
        public static readonly string NewWorkspaceName = resources.GetString("NewWorkspaceName");
        public static readonly string NewWorkspaceError = resources.GetString("NewWorkspaceError");
        public static readonly string NewWorkspaceFolder = resources.GetString("NewWorkspaceFolder");
        public static readonly string EditCommentTitle = resources.GetString("EditCommentTitle");
        public static readonly string EditCommentError = resources.GetString("EditCommentError");
        public static readonly string NoOutgoingChangeSet = resources.GetString("NoOutgoingChangeSet");
        public static readonly string RebuildMessage = resources.GetString("RebuildMessage");
        public static readonly string CrashDetectedTitle = resources.GetString("CrashDetectedTitle");
        public static readonly string MigrateMessage = resources.GetString("MigrateMessage");
        public static readonly string MigrationRequiredTitle = resources.GetString("MigrationRequiredTitle");
        public static readonly string RepairQuestion = resources.GetString("RepairQuestion");
        public static readonly string MigrateQuestion = resources.GetString("MigrateQuestion");
        public static readonly string RepairTitle = resources.GetString("RepairTitle");
        public static readonly string RepairError = resources.GetString("RepairError");
        public static readonly string ShareComment = resources.GetString("ShareComment");
        public static readonly string ShareTitle = resources.GetString("ShareTitle");
        public static readonly string ShareFolders = resources.GetString("ShareFolders");
        public static readonly string ShareWorkspace = resources.GetString("ShareWorkspace");
        public static readonly string ShareComponent = resources.GetString("ShareComponent");
        public static readonly string SwitchSandboxTitle = resources.GetString("SwitchSandboxTitle");
        public static readonly string SwitchSandboxQuestion = resources.GetString("SwitchSandboxQuestion");
        public static readonly string RelatedArtifactUrl = resources.GetString("RelatedArtifactUrl");
        public static readonly string RelatedArtifactsError = resources.GetString("RelatedArtifactsError");
        public static readonly string NoRelatedArtifacts = resources.GetString("NoRelatedArtifacts");
        public static readonly string PropertiesTitle = resources.GetString("PropertiesTitle");
        public static readonly string PropertiesError = resources.GetString("PropertiesError");
        public static readonly string PropertiesOf = resources.GetString("PropertiesOf");
        public static readonly string PropertyName = resources.GetString("PropertyName");
        public static readonly string PropertyValue = resources.GetString("PropertyValue");
        public static readonly string PropertySandbox = resources.GetString("PropertySandbox");
        public static readonly string PropertyShared = resources.GetString("PropertyShared");
        public static readonly string PropertyIgnored = resources.GetString("PropertyIgnored");
        public static readonly string PropertyChanged = resources.GetString("PropertyChanged");
        public static readonly string PropertyRepository = resources.GetString("PropertyRepository");
        public static readonly string PropertyComponent = resources.GetString("PropertyComponent");
        public static readonly string PropertyRemotePath = resources.GetString("PropertyRemotePath");
        public static readonly string PropertyLockedBy = resources.GetString("PropertyLockedBy");
    }
}
