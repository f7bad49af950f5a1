/*
 * A dialog lets the user pick one repository workspace or stream from a list. The data context
 * decides which repository query to send, based on its three flags, and turns the results into
 * BasicWorkspaceDetails sorted by name. The dialog loads the items through OperationUtil while it
 * is being constructed and binds them to a list box. It enables its action button only while an
 * item is selected. The caller then reads SelectedWorkspace and SelectedRepository.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.usercontrols;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.repository.common;
using com.ibm.team.scm.client;
using com.ibm.team.scm.dto;
using com.ibm.team.scm.rest.dto;
using com.ibm.team.scm.ui.util;

namespace com.ibm.team.scm.ui.usercontrols.workspacestreampicker
{
    /// <summary>A repository workspace or stream as the picker lists it.</summary>
    public class BasicWorkspaceDetails
    {
        public BasicWorkspaceDetails(string itemId, string name)
        {
            ItemId = itemId;
            Name = name;
        }

        public string ItemId { get; private set; }

        public string Name { get; private set; }

        /// <summary>
        /// The list box binds these objects without a template, so it shows each one by this text.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>The repository workspaces and/or streams of a repository that the picker offers.</summary>
    public class WorkspaceStreamPickerDataContext
    {
        private readonly bool includeWorkspaces;
        private readonly bool includeStreams;
        private readonly bool ownedByUser;

        /// <param name="ownedByUser">only the workspaces of the logged-in user</param>
        public WorkspaceStreamPickerDataContext(ITeamRepository repository, bool includeWorkspaces, bool includeStreams, bool ownedByUser)
        {
            Repository = repository;
            this.includeWorkspaces = includeWorkspaces;
            this.includeStreams = includeStreams;
            this.ownedByUser = ownedByUser;
        }

        public ITeamRepository Repository { get; private set; }

        /// <returns>the workspaces and streams offered, by name</returns>
        public List<BasicWorkspaceDetails> GetItems(IProgressMonitor monitor)
        {
            ScmClient scm = ScmClient.DefaultInstance;
            IEnumerable<Workspace> found;
            // Only this flag combination uses the current contributor's own workspace list. Every
            // other combination, for example ownedByUser with streams included, goes to the
            // criteria queries below, which take no owner.
            if (ownedByUser && includeWorkspaces && !includeStreams)
            {
                found = scm.GetCurrentContributorWorkspaces(Repository, monitor);
            }
            else
            {
                // Both flags set runs the combined query, and streams alone runs the stream query.
                // Every other case runs the workspace query, including the one where both flags
                // are false.
                WorkspaceListDTO list = includeWorkspaces && includeStreams ? scm.GetWorkspacesAndStreamsBasedOnCriteria(Repository, "", null, monitor)
                    : includeStreams ? scm.GetStreamsBasedOnCriteria(Repository, "", null, monitor) : scm.GetWorkspacesBasedOnCriteria(Repository, "", null, monitor);
                // A reply without items counts as an empty list instead of throwing.
                found = (list.Items ?? new WorkspaceListItemDTO[0]).Select(i => i.Workspace);
            }
            // OrderBy is a stable sort, so items with equal names keep the order the server
            // returned them in.
            return found.Select(w => new BasicWorkspaceDetails(w.ItemId, w.Name)).OrderBy(w => w.Name).ToList();
        }
    }

    /// <summary>Lets the user pick one of the workspaces or streams of the data context.</summary>
    public class WorkspaceStreamPickerDialog : RTCDialog
    {
        private readonly ListBox list = new ListBox { Height = 250 };

        public WorkspaceStreamPickerDialog(DependencyObject parent, WorkspaceStreamPickerDataContext dataContext)
        {
            Title = ScmUILibraryCommonMessages.PickWorkspaceTitle;
            Width = 400;
            SizeToContent = SizeToContent.Height;
            WPFUtil.ParentToWin32Window(parent, this);
            // The repository URL is captured once, at construction, from the data context's
            // connection info.
            SelectedRepository = dataContext.Repository.ConnectionInfo.RepositoryURI;
            List<BasicWorkspaceDetails> items = null;
            // The return value of Run is not used here, so if the load fails, items stays null and
            // the dialog opens with an empty list.
            OperationUtil.Run(Title, ScmUILibraryCommonMessages.PickWorkspaceError, monitor => items = dataContext.GetItems(monitor));
            list.ItemsSource = items;
            DialogButtonPanel buttons = new DialogButtonPanel();
            buttons.SetActionHandler(this);
            // The action button starts disabled and then follows the selection through the handler
            // below.
            buttons.EnableActionButton = false;
            list.SelectionChanged += (sender, e) => buttons.EnableActionButton = list.SelectedItem != null;
            StackPanel panel = new StackPanel { Margin = new Thickness(10) };
            panel.Children.Add(list);
            panel.Children.Add(buttons);
            Content = panel;
        }

        /// <summary>
        /// This is null until an item is selected; the as cast returns null instead of throwing.
        /// </summary>
        public BasicWorkspaceDetails SelectedWorkspace
        {
            get { return list.SelectedItem as BasicWorkspaceDetails; }
        }

        /// <summary>The URL of the repository the workspace is picked from.</summary>
        public string SelectedRepository { get; private set; }
    }
}
