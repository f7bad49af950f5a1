using com.ibm.team.scm.ui.util;
using com.ibm.team.scm.workitem.util;

namespace com.ibm.team.explorer.scm.workitems.provider
{
    /// <summary>The check-in options the file menus set from the shell preferences before a check-in and deliver.</summary>
    public sealed class ChangeSetCheckinParms
    {
        public static readonly ChangeSetCheckinParms DefaultInstance = new ChangeSetCheckinParms();

        /// <summary>Ask for the comment of the change set the changes go to.</summary>
        public bool AskForCheckinComment { get; set; }
    }

    /// <summary>Checks in the local changes of the selected files and delivers them.</summary>
    public static class CheckInDeliverUtility
    {
        public static void CheckInAndDeliver(string sandbox, string shareDir, string[] paths)
        {
            string comment = null;
            bool ok = true;
            if (ChangeSetCheckinParms.DefaultInstance.AskForCheckinComment && !FilesystemUtil.GetChangeSetComment(null, string.Empty, ref comment, ref ok))
            {
                return;
            }
            CheckinUndoUtility.CheckIn(sandbox, shareDir, paths, false, comment);
            DeliverAndAssociateWorkItem.DeliverWithProgress(sandbox, paths);
        }
    }
}
