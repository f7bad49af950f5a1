/*
 * The first read of DefaultInstance creates the singleton and registers a Deliver context-menu
 * contribution for ChangeSetWrapper items. Both happen under one lock, so the registration happens
 * once however many threads read the property. The contribution groups the selected change sets by
 * component and delivers each group from the workspace and sandbox the context manager reports for
 * that component.
 */
using System.Collections.Generic;
using System.Linq;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.util;
using com.ibm.team.scm.workitem.util;

namespace com.ibm.team.scm.workitem
{
    /// <summary>Registers the SCM work item contributions of the views: Deliver on outgoing change sets.</summary>
    public sealed class ScmWorkItemsContributionsInitializer
    {
        private static readonly object LockObject = new object();
        private static ScmWorkItemsContributionsInitializer defaultInstance;

        public static ScmWorkItemsContributionsInitializer DefaultInstance
        {
            get
            {
                // The lock keeps two first reads from both creating an instance and registering
                // the menu contribution twice.
                lock (LockObject)
                {
                    if (defaultInstance == null)
                    {
                        defaultInstance = new ScmWorkItemsContributionsInitializer();
                        MenuContributionRegistry.INSTANCE.AddContextMenuContribution(typeof(ChangeSetWrapper), new DeliverChangeSetsMenuContribution());
                    }
                    return defaultInstance;
                }
            }
        }

        /// <summary>Delivers the selected change sets to the flow target of the workspace of the current sandbox that holds them.</summary>
        private sealed class DeliverChangeSetsMenuContribution : CommandMenuContribution<ChangeSetWrapper>
        {
            public DeliverChangeSetsMenuContribution()
                : base(DeliverAndAssociateWorkItem.DeliverTitle, MenuGroup.REPOSITORY)
            {
            }

            protected override void Run(IList<ChangeSetWrapper> elements, object parentView)
            {
                OperationUtil.Run(DeliverAndAssociateWorkItem.DeliverTitle, DeliverAndAssociateWorkItem.DeliverError, monitor =>
                {
                    // Grouping by ComponentItemId gives one Deliver call per component, so three
                    // change sets in two components make two calls.
                    foreach (IGrouping<string, ChangeSetWrapper> component in elements.GroupBy(c => c.ComponentItemId))
                    {
                        string sandbox;
                        // The workspace and sandbox are looked up per component, so groups in
                        // different sandboxes are delivered separately.
                        string workspace = FilesystemOperationContextManager.DefaultInstance.GetWorkspaceOfComponent(component.Key, out sandbox, monitor);
                        // Only the selected change sets of the group are passed, identified by
                        // their item IDs.
                        FilesystemClient.DefaultInstance.Deliver(sandbox, workspace, component.Key, component.Select(c => c.ItemId).ToArray(), monitor);
                    }
                });
            }
        }
    }
}
