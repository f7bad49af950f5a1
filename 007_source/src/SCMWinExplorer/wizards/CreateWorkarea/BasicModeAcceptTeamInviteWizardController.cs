using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using com.ibm.team.explorer.scm.resources;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.wizards;
using com.ibm.team.repository.common;
using com.ibm.team.scm.client;
using com.ibm.team.scm.dto;
using com.ibm.team.scm.rest.dto;

namespace com.ibm.team.explorer.scm.wizards.createworkarea
{
    /// <summary>
    /// The basic-mode "create a work area" wizard: page 0 the work area folder (left out when the folder
    /// is given), page 1 the team invitation, page 2 the stream, page 3 the load rules. On Finish it
    /// creates a repository workspace from the stream and loads it into the work area.
    /// </summary>
    public class BasicModeAcceptTeamInviteWizardController : WizardController
    {
        private readonly BasicModeAcceptTeamInviteWizardData data = new BasicModeAcceptTeamInviteWizardData();

        public BasicModeAcceptTeamInviteWizardController(DependencyObject parent)
            : this(parent, null)
        {
        }

        public BasicModeAcceptTeamInviteWizardController(DependencyObject parent, string workAreaPath)
            : base(parent)
        {
            data.WorkAreaString = workAreaPath;
            data.ValidWorkAreaLocation = !string.IsNullOrEmpty(workAreaPath);
            WizardData = data;
        }

        protected override RTCPage CreateFirstPage()
        {
            return data.ValidWorkAreaLocation ? CreateInvitePage() : new BasicModeAcceptTeamInvitePage0(this);
        }

        public override RTCPage CreateNextPage(RTCPage current)
        {
            if (current is BasicModeAcceptTeamInvitePage0)
            {
                return CreateInvitePage();
            }
            if (current is BasicModeAcceptTeamInvitePage1)
            {
                return new BasicModeAcceptTeamInvitePage2(this);
            }
            if (current is BasicModeAcceptTeamInvitePage2)
            {
                return new BasicModeAcceptTeamInvitePage3(this);
            }
            return null;
        }

        private RTCPage CreateInvitePage()
        {
            data.AcceptTeamInvitePage1 = new BasicModeAcceptTeamInvitePage1(this);
            return data.AcceptTeamInvitePage1;
        }

        public override void OnReturn(RTCPage page, WizardReturnEventArgs e)
        {
            base.OnReturn(page, e);
            if (e.Result != WizardResult.FINISH || data.Repository == null)
            {
                return;
            }
            ProgressMonitorDialog dialog = new ProgressMonitorDialog(null, ScmWinExplorerResources.Create_Work_Area_Title);
            OperationRunner<BasicModeAcceptTeamInviteWizardData, string> runner =
                new OperationRunner<BasicModeAcceptTeamInviteWizardData, string>(dialog) { IsBlocking = false, CanCancel = true };
            runner.Run(CreateAndLoadWorkArea, data,
                delegate(BasicModeAcceptTeamInviteWizardData inparms, string workspace, bool isCancelled, Exception ex)
                {
                    if (ex != null)
                    {
                        ScmWinExplorerUtils.CreateAndShowErrorDialog(dialog.Dispatcher, ex);
                    }
                });
        }

        /// <summary>
        /// Creates a repository workspace seeded from the stream, with its components (those the load rule
        /// file names, when there is one), and loads it into the work area folder; returns its item id.
        /// </summary>
        internal static string CreateAndLoadWorkArea(BasicModeAcceptTeamInviteWizardData data, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmWinExplorerResources.Create_Work_Area_Title, 100);
            try
            {
                string streamUrl = !string.IsNullOrEmpty(data.RepositoryWorkspaceStreamUrl)
                    ? data.RepositoryWorkspaceStreamUrl : StreamUrlOfConnectFile(data.RepositoryWorkspaceRuleFile);
                if (string.IsNullOrEmpty(streamUrl))
                {
                    throw new Exception(ScmWinExplorerResources.Create_WorkArea_Error_No_StreamURL);
                }
                string streamId = streamUrl.Split('?')[0].TrimEnd('/').Split('/').Last();
                ITeamRepository repository = data.Repository;
                WorkspaceDTO stream = ScmClient.DefaultInstance.GetWorkspace(repository, streamId, new SubProgressMonitor(monitor, 20));
                string rules = string.IsNullOrEmpty(data.LocalLoadRuleFile) ? null : File.ReadAllText(data.LocalLoadRuleFile);
                List<string> componentIds = new List<string>();
                foreach (Component component in stream.Components ?? new Component[0])
                {
                    if (rules == null || rules.Contains(component.Name))
                    {
                        componentIds.Add(component.ItemId);
                    }
                }
                string name = Path.GetFileName(data.WorkAreaString.TrimEnd(Path.DirectorySeparatorChar)) + " " + stream.Workspace.Name;
                WorkspaceDTO workspace = ScmClient.DefaultInstance.CreateWorkspace(repository, name, null, stream.Workspace,
                    componentIds, new SubProgressMonitor(monitor, 30));
                FilesystemClient.DefaultInstance.Load(repository, data.WorkAreaString, workspace.Workspace.ItemId,
                    componentIds.ToArray(), new SubProgressMonitor(monitor, 50));
                return workspace.Workspace.ItemId;
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>The stream URL a connect file gives: the first absolute URI among its attributes and texts.</summary>
        private static string StreamUrlOfConnectFile(string file)
        {
            if (string.IsNullOrEmpty(file))
            {
                return null;
            }
            XDocument document = XDocument.Load(file);
            IEnumerable<string> values = document.Descendants().SelectMany(el => el.Attributes().Select(a => a.Value))
                .Concat(document.Descendants().Where(el => !el.HasElements).Select(el => el.Value.Trim()));
            return values.FirstOrDefault(v => Uri.IsWellFormedUriString(v, UriKind.Absolute));
        }
    }
}
