/*
 * A single shared instance raises three events about sandbox synchronization, each handler read
 * into a local before the null check and run synchronously with the mediator as sender. The
 * internal On methods are called from this assembly: SyncCache calls them when a sandbox becomes
 * current and when the daemon reports its metadata corrupt or in need of migration.
 */
using System;
using System.Collections.Generic;

namespace com.ibm.team.filesystem.client
{
    /// <summary>Events of the sandboxes' synchronization: their flow targets changed, their metadata is corrupt or must be migrated.</summary>
    public class SyncEventsMediator
    {
        private static readonly SyncEventsMediator instance = new SyncEventsMediator();

        public static SyncEventsMediator DefaultInstance
        {
            get { return instance; }
        }

        public event EventHandler<SyncTargetsChangedEventArgs> SyncTargetsChangedEvent;

        public event EventHandler<SandboxCorruptionEventArgs> SandboxCorruptionEvent;

        public event EventHandler<SandboxCorruptionEventArgs> SandboxMigrationEvent;

        internal void OnSyncTargetsChanged(List<TargetWorkspace> targets)
        {
            EventHandler<SyncTargetsChangedEventArgs> handler = SyncTargetsChangedEvent;
            if (handler != null)
            {
                handler(this, new SyncTargetsChangedEventArgs(targets));
            }
        }

        internal void OnSandboxCorruption(string sandbox, bool migration)
        {
            // The flag picks the event: true raises SandboxMigrationEvent, false
            // SandboxCorruptionEvent; both carry the same args type, so the args alone do not tell
            // the two apart.
            EventHandler<SandboxCorruptionEventArgs> handler = migration ? SandboxMigrationEvent : SandboxCorruptionEvent;
            if (handler != null)
            {
                handler(this, new SandboxCorruptionEventArgs(sandbox));
            }
        }

        public class SyncTargetsChangedEventArgs : EventArgs
        {
            public SyncTargetsChangedEventArgs(List<TargetWorkspace> targets)
            {
                TargetWorkspaces = targets;
            }

            /// <summary>
            /// The list is stored as passed, not copied; SyncCache builds a new one for each
            /// announcement, and it is empty when no workspace has a flow target.
            /// </summary>
            public List<TargetWorkspace> TargetWorkspaces { get; private set; }
        }

        public class SandboxCorruptionEventArgs : EventArgs
        {
            public SandboxCorruptionEventArgs(string sandbox)
            {
                Sandbox = sandbox;
            }

            public string Sandbox { get; private set; }
        }
    }
}
