using System.Collections.Generic;
using System.Linq;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.operations;

namespace com.ibm.team.filesystem.client.operations
{
    /// <summary>How an artifact to accept stands: NEW is incoming, not yet in the workspace.</summary>
    public enum ArtifactStatus
    {
        NEW
    }

    /// <summary>A repository workspace of a sandbox, as the sync shows it.</summary>
    public class WorkspaceArtifact
    {
        public WorkspaceArtifact(string sandbox, WorkspaceSyncDTO workspace)
        {
            Sandbox = sandbox;
            Workspace = workspace;
        }

        public string Sandbox { get; private set; }

        public WorkspaceSyncDTO Workspace { get; private set; }
    }

    /// <summary>A component of a workspace of a sandbox.</summary>
    public class ComponentArtifact
    {
        public ComponentArtifact(WorkspaceArtifact workspace, ComponentSyncDTO component)
        {
            Workspace = workspace;
            Component = component;
        }

        public WorkspaceArtifact Workspace { get; private set; }

        public ComponentSyncDTO Component { get; private set; }
    }

    /// <summary>A change set of a component to accept.</summary>
    public class ChangeSetArtifact
    {
        public ChangeSetArtifact(ComponentArtifact component, ChangeSetSyncDTO changeSet, ArtifactStatus status)
        {
            Component = component;
            ChangeSet = changeSet;
        }

        public ComponentArtifact Component { get; private set; }

        public ChangeSetSyncDTO ChangeSet { get; private set; }
    }

    /// <summary>A baseline of a component's flow target to accept: the accept brings the whole component up to its flow target.</summary>
    public class BaselineArtifact
    {
        public BaselineArtifact(ComponentArtifact component, BaselineSyncDTO baseline, ArtifactStatus status)
        {
            Component = component;
        }

        public ComponentArtifact Component { get; private set; }
    }

    /// <summary>The local changes an accept meets, and what to do with them.</summary>
    public class PendingChangesDilemma
    {
        public PendingChangesDilemma(UnresolvedFileSyncInfo[] pendingChanges)
        {
            PendingChanges = pendingChanges;
            Instruction = new PendingChangesInstruction();
        }

        public UnresolvedFileSyncInfo[] PendingChanges { get; private set; }

        public PendingChangesInstruction Instruction { get; private set; }
    }

    /// <summary>
    /// What to do with the local changes: CONTINUE checks them in, then accepts; IGNORE accepts leaving them; null is not decided
    /// yet (the accept then leaves them too).
    /// </summary>
    public class PendingChangesInstruction
    {
        public const string CONTINUE = "continue";
        public const string IGNORE = "ignore";

        public string pendingChangesInstruction;
    }

    /// <summary>
    /// Accepts into the sandbox's workspaces the change sets, baselines, components and workspaces given; the daemon accepts change
    /// sets, so a baseline, a component or a workspace is brought up to its flow target (all its incoming change sets).
    /// </summary>
    public class WorkspaceUpdateByAcceptOperation : AbstractOperation
    {
        private readonly List<WorkspaceArtifact> workspaces;
        private readonly List<ComponentArtifact> components;
        private readonly List<BaselineArtifact> baselines;
        private readonly List<ChangeSetArtifact> changeSets;

        public WorkspaceUpdateByAcceptOperation(List<WorkspaceArtifact> workspaces, List<ComponentArtifact> components,
            List<BaselineArtifact> baselines, List<ChangeSetArtifact> changeSets)
        {
            this.workspaces = workspaces;
            this.components = components;
            this.baselines = baselines;
            this.changeSets = changeSets;
            UnresolvedFileSyncInfo[] pending = SyncCache.Instance.GetCopyFileArea() == null ? new UnresolvedFileSyncInfo[0]
                : SyncCache.Instance.GetUnresolvedFiles(new NullProgressMonitor());
            PendingChangesDilemma = pending.Length == 0 ? null : new PendingChangesDilemma(pending);
        }

        /// <summary>The local changes of the current sandbox, or null when there are none.</summary>
        public PendingChangesDilemma PendingChangesDilemma { get; private set; }

        public override bool Run(IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, "Accepting", 100);
            try
            {
                FilesystemClient client = FilesystemClient.DefaultInstance;
                if (PendingChangesDilemma != null && PendingChangesDilemma.Instruction.pendingChangesInstruction == PendingChangesInstruction.CONTINUE)
                {
                    foreach (IGrouping<string, UnresolvedFileSyncInfo> component in PendingChangesDilemma.PendingChanges.GroupBy(p => p.componentItemId))
                    {
                        UnresolvedFileSyncInfo first = component.First();
                        client.CheckInVersionables(first.sandboxPath, first.repositoryUrl, first.workspaceItemId, component.Key, null, null, null,
                            component.Select(p => p.path).ToArray(), null, new SubProgressMonitor(monitor, 10));
                    }
                }
                List<ComponentArtifact> whole = components.Concat(baselines.Select(b => b.Component))
                    .Concat(workspaces.SelectMany(w => (w.Workspace.Components ?? new ComponentSyncDTO[0]).Select(c => new ComponentArtifact(w, c)))).ToList();
                foreach (ComponentArtifact component in whole)
                {
                    client.Accept(component.Workspace.Sandbox, component.Workspace.Workspace.WorkspaceItemId, component.Component.ComponentItemId, null,
                        new SubProgressMonitor(monitor, 10));
                }
                foreach (IGrouping<string, ChangeSetArtifact> component in changeSets.Where(c => !whole.Any(w => Key(w) == Key(c.Component))).GroupBy(c => Key(c.Component)))
                {
                    ComponentArtifact first = component.First().Component;
                    client.Accept(first.Workspace.Sandbox, first.Workspace.Workspace.WorkspaceItemId, first.Component.ComponentItemId,
                        component.Select(c => c.ChangeSet.ChangeSetItemId).Distinct().ToArray(), new SubProgressMonitor(monitor, 30));
                }
                return true;
            }
            finally
            {
                monitor.Done();
            }
        }

        private static string Key(ComponentArtifact component)
        {
            return component.Workspace.Sandbox + "|" + component.Workspace.Workspace.WorkspaceItemId + "|" + component.Component.ComponentItemId;
        }
    }
}
