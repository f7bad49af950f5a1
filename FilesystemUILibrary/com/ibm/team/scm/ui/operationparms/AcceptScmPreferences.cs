using com.ibm.team.scm.ui.dilemmas;

namespace com.ibm.team.scm.ui.operationparms
{
    /// <summary>
    /// How an accept goes: whether to warn when the incoming change sets change more than the
    /// selected files, and what to do first with the sandbox's pending changes.
    /// </summary>
    public class AcceptScmPreferences
    {
        public enum PendingChangesOption
        {
            IGNORE,
            CHECKIN_ALL,
            SHOWDIALOG
        }

        public readonly bool WarnForExtraFiles;
        public readonly PendingChangesOption PendingChanges;
        /// <summary>Whether AskOnExisting is asked about the local changes found before the accept.</summary>
        public readonly bool CheckExistingUnresolved;
        /// <summary>Whether AskOnOverwritten is asked about the local changes the accept would overwrite.</summary>
        public readonly bool CheckOverwrittenUnresolved;
        public readonly AskOnUnresolvedChanges AskOnExisting;
        public readonly AskOnUnresolvedChanges AskOnOverwritten;

        public AcceptScmPreferences(bool warnForExtraFiles, PendingChangesOption pendingChanges)
            : this(warnForExtraFiles, pendingChanges, false, false, null, null)
        {
        }

        public AcceptScmPreferences(bool warnForExtraFiles, PendingChangesOption pendingChanges, bool checkExistingUnresolved,
            bool checkOverwrittenUnresolved, AskOnUnresolvedChanges askOnExisting, AskOnUnresolvedChanges askOnOverwritten)
        {
            WarnForExtraFiles = warnForExtraFiles;
            PendingChanges = pendingChanges;
            CheckExistingUnresolved = checkExistingUnresolved;
            CheckOverwrittenUnresolved = checkOverwrittenUnresolved;
            AskOnExisting = askOnExisting;
            AskOnOverwritten = askOnOverwritten;
        }
    }

    /// <summary>How a deliver goes: whether to warn when it delivers more than the selection, and what to do with pending changes.</summary>
    public class DeliverScmParms
    {
        public enum PendingChangesOption
        {
            PROMPT,
            NoPendingChanges
        }

        public readonly bool WarnForExtraChanges;
        public readonly PendingChangesOption PendingChanges;

        public DeliverScmParms(bool warnForExtraChanges, PendingChangesOption pendingChanges)
        {
            WarnForExtraChanges = warnForExtraChanges;
            PendingChanges = pendingChanges;
        }
    }
}
