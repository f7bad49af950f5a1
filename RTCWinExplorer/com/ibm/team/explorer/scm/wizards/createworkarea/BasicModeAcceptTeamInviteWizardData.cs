using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using com.ibm.team.explorer.scm.resources;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.common;
using com.ibm.team.scm.client;
using com.ibm.team.scm.rest.dto;

namespace com.ibm.team.explorer.scm.wizards.createworkarea
{
    /// <summary>
    /// What the pages of the create-work-area wizard gather: the work area folder, the accepted team
    /// invitation (its repository), the stream (by URL or a connect file) and the load rule file.
    /// A change of a validity raises "FinalButtonStatus", on which the pages re-check their Finish button. On Finish the
    /// controller has the work area created and loaded (CreateAndLoadWorkArea).
    /// </summary>
    public class BasicModeAcceptTeamInviteWizardData : INotifyPropertyChanged
    {
        private object acceptTeamInvitePage1;
        private bool validWorkAreaLocation;
        private bool validAcceptTeamInvite;
        private bool validRepositoryWorkspaceRuleFile;

        public event PropertyChangedEventHandler PropertyChanged;

        public string WorkAreaString { get; set; }

        public string RepositoryWorkspaceStreamUrl { get; set; }

        public string RepositoryWorkspaceRuleFile { get; set; }

        public string LocalLoadRuleFile { get; set; }

        public ITeamRepository Repository { get; set; }

        /// <summary>The invitation page (kept as an object: Mono, lacking WPF, can then load this class).</summary>
        public BasicModeAcceptTeamInvitePage1 AcceptTeamInvitePage1
        {
            get { return (BasicModeAcceptTeamInvitePage1) acceptTeamInvitePage1; }
            set { acceptTeamInvitePage1 = value; }
        }

        public bool ValidWorkAreaLocation
        {
            get { return validWorkAreaLocation; }
            // Each validity setter raises FinalButtonStatus on every assignment, even when the
            // value is unchanged.
            set { validWorkAreaLocation = value; OnFinalButtonStatus(); }
        }

        public bool ValidAcceptTeamInvite
        {
            get { return validAcceptTeamInvite; }
            set { validAcceptTeamInvite = value; OnFinalButtonStatus(); }
        }

        public bool ValidRepositoryWorkspaceRuleFile
        {
            get { return validRepositoryWorkspaceRuleFile; }
            set { validRepositoryWorkspaceRuleFile = value; OnFinalButtonStatus(); }
        }

        /// <summary>
        /// Creates a repository workspace seeded from the stream, with its components (those the load rule
        /// file names, when there is one), and loads it into the work area folder; returns its item id.
        /// </summary>
        internal string CreateAndLoadWorkArea(IProgressMonitor monitor)
        {
            // Work is split into 100 units: 20 to fetch the stream, 30 to create the workspace and
            // 50 to load.
            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmWinExplorerResources.Create_Work_Area_Title, 100);
            try
            {
                // A typed stream URL takes precedence. The connect file is read only when that URL
                // is null or empty.
                string streamUrl = !string.IsNullOrEmpty(RepositoryWorkspaceStreamUrl)
                    ? RepositoryWorkspaceStreamUrl : StreamUrlOfConnectFile(RepositoryWorkspaceRuleFile);
                if (string.IsNullOrEmpty(streamUrl))
                {
                    throw new Exception(ScmWinExplorerResources.Create_WorkArea_Error_No_StreamURL);
                }
                // The query is dropped and trailing slashes trimmed before taking the last
                // segment. For example, ".../com.ibm.team.scm.Workspace/_id/?x=1" gives "_id".
                string streamId = streamUrl.Split('?')[0].TrimEnd('/').Split('/').Last();
                ITeamRepository repository = Repository;
                WorkspaceDTO stream = ScmClient.DefaultInstance.GetWorkspace(repository, streamId, new SubProgressMonitor(monitor, 20));
                // With no load rule file, every component of the stream is taken. With one, a
                // component is taken when its name appears anywhere in the file's text.
                string rules = string.IsNullOrEmpty(LocalLoadRuleFile) ? null : File.ReadAllText(LocalLoadRuleFile);
                List<string> componentIds = new List<string>();
                // A stream whose Components is null yields no component ids rather than an
                // exception.
                foreach (com.ibm.team.scm.dto.Component component in stream.Components ?? new com.ibm.team.scm.dto.Component[0])
                {
                    if (rules == null || rules.Contains(component.Name))
                    {
                        componentIds.Add(component.ItemId);
                    }
                }
                // Path.GetFileName returns an empty string for a path ending in a separator, hence
                // the TrimEnd. For example, "C:\work\proj\" and stream "Main" give "proj Main".
                string name = Path.GetFileName(WorkAreaString.TrimEnd(Path.DirectorySeparatorChar)) + " " + stream.Workspace.Name;
                WorkspaceDTO workspace = ScmClient.DefaultInstance.CreateWorkspace(repository, name, null, stream.Workspace,
                    componentIds, new SubProgressMonitor(monitor, 30));
                FilesystemClient.DefaultInstance.Load(repository, WorkAreaString, workspace.Workspace.ItemId,
                    componentIds.ToArray(), new SubProgressMonitor(monitor, 50));
                return workspace.Workspace.ItemId;
            }
            finally
            {
                // Done also runs when a step throws, so the progress monitor always finishes.
                monitor.Done();
            }
        }

        /// <summary>The stream URL a connect file gives: the first absolute URI among its attributes and texts that names a stream (resource/itemOid/com.ibm.team.scm.Workspace/&lt;id&gt;).</summary>
        private static string StreamUrlOfConnectFile(string file)
        {
            if (string.IsNullOrEmpty(file))
            {
                return null;
            }
            // A missing file or malformed XML throws here. The exception reaches the controller's
            // error dialog.
            XDocument document = XDocument.Load(file);
            // Attribute values of all elements come before the trimmed text of leaf elements, so a
            // matching attribute wins over a matching text.
            IEnumerable<string> values = document.Descendants().SelectMany(el => el.Attributes().Select(a => a.Value))
                .Concat(document.Descendants().Where(el => !el.HasElements).Select(el => el.Value.Trim()));
            return values.FirstOrDefault(v => Uri.IsWellFormedUriString(v, UriKind.Absolute) && v.Contains("/resource/itemOid/com.ibm.team.scm.Workspace/"));
        }

        private void OnFinalButtonStatus()
        {
            // The handler is copied first so an unsubscribe between the null check and the call
            // cannot leave it null.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs("FinalButtonStatus"));
            }
        }
    }
}
