using System.Collections.Generic;
using System.Linq;
using com.ibm.team.filesystem.rest.client.sync;

namespace com.ibm.team.filesystem.ui.sandboxexplorer
{
    /// <summary>The synchronization state of a file or folder of a sandbox, as the sandbox cache holds it.</summary>
    public class SandboxItemSyncInfo
    {
        public bool Incoming { get; set; }
        public bool Outgoing { get; set; }
        public bool Conflict { get; set; }
        public bool LocalConflict { get; set; }
        public bool Shared { get; set; }
        public bool Ignored { get; set; }
        public bool Unresolved { get; set; }
        /// <summary>Added or deleted, not checked in (for a folder: just below it).</summary>
        public bool StructuralChanges { get; set; }
        /// <summary>A folder with added or deleted items anywhere below it.</summary>
        public bool DeepStructuralChanges { get; set; }
        public bool Added { get; set; }
        public bool Deleted { get; set; }
        public bool Locked { get; set; }

        internal SandboxItemSyncInfo Copy()
        {
            return (SandboxItemSyncInfo)MemberwiseClone();
        }

        internal bool SameAs(SandboxItemSyncInfo other)
        {
            return other != null && Incoming == other.Incoming && Outgoing == other.Outgoing && Conflict == other.Conflict
                && LocalConflict == other.LocalConflict && Shared == other.Shared && Ignored == other.Ignored && Unresolved == other.Unresolved
                && StructuralChanges == other.StructuralChanges && DeepStructuralChanges == other.DeepStructuralChanges
                && Added == other.Added && Deleted == other.Deleted && Locked == other.Locked;
        }
    }

    /// <summary>The change sets of a component in a workspace are kept under this key.</summary>
    public struct ChangeSetKey
    {
        public readonly string ComponentItemId;
        public readonly string WorkspaceItemId;

        public ChangeSetKey(string componentItemId, string workspaceItemId)
        {
            ComponentItemId = componentItemId;
            WorkspaceItemId = workspaceItemId;
        }
    }

    /// <summary>An outgoing change set of a component, as the check-in menus list it.</summary>
    public class ChangesetInfo
    {
        public string ChangeSetId { get; set; }
        public string ChangesetComment { get; set; }
        /// <summary>The work items it is linked to, as "id: summary" (null when the sync does not tell).</summary>
        public string[] WorkItemDescription { get; set; }
        /// <summary>True when it holds no change yet.</summary>
        public bool IsEmpty { get; set; }
        /// <summary>True for the component's current change set, the one check-ins go to.</summary>
        public bool IsCurrent { get; set; }

        public static ChangesetInfo GetChangeSetInfo(ChangesetInfo info)
        {
            ChangesetInfo copy = (ChangesetInfo)info.MemberwiseClone();
            copy.WorkItemDescription = info.WorkItemDescription == null ? null : (string[])info.WorkItemDescription.Clone();
            return copy;
        }

        /// <summary>The outgoing change sets of a component, the last one current.</summary>
        internal static List<ChangesetInfo> From(ChangeSetSyncDTO[] outgoing)
        {
            return outgoing.Select((cs, i) => new ChangesetInfo
            {
                ChangeSetId = cs.ChangeSetItemId,
                ChangesetComment = cs.Comment,
                IsEmpty = cs.VersionableItemIds == null || cs.VersionableItemIds.Length == 0,
                IsCurrent = i == outgoing.Length - 1
            }).ToList();
        }
    }
}
