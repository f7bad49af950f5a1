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

        public AcceptScmPreferences(bool warnForExtraFiles, PendingChangesOption pendingChanges)
        {
            WarnForExtraFiles = warnForExtraFiles;
            PendingChanges = pendingChanges;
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
