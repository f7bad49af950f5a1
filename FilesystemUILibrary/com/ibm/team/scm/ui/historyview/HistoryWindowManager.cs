using System.Linq;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.scm.rest.dto;
using com.ibm.team.scm.ui.historyview.view.inputs;
using com.ibm.team.scm.ui.util;

namespace com.ibm.team.scm.ui.historyview.view.inputs
{
    /// <summary>The history of a shared file of a sandbox: the change sets that changed it in its workspace.</summary>
    public class ChangeSetsFromExternalFile
    {
        public ChangeSetsFromExternalFile(string sandbox, string path)
        {
            Sandbox = sandbox;
            Path = path;
        }

        public string Sandbox { get; private set; }

        public string Path { get; private set; }

        /// <returns>the change sets, newest first</returns>
        public ChangeSetDTO[] GetChangeSets(IProgressMonitor monitor)
        {
            string repositoryId = FilesystemClient.DefaultInstance.GetResourceProperties(Sandbox, Path, monitor).Share?.RepositoryId;
            if (repositoryId == null)
            {
                throw new ResourceNotFoundException(string.Format(ScmUILibraryCommonMessages.NotShared, Path));
            }
            return FilesystemClient.DefaultInstance.GetFileHistory(TeamRepositoryClient.DefaultInstance.GetTeamRepositoryById(repositoryId), Sandbox, Path, monitor);
        }
    }
}

namespace com.ibm.team.scm.ui.historyview.standalone
{
    /// <summary>Shows the history of a file in a window of its own.</summary>
    public class HistoryWindowManager
    {
        private static readonly object lockInstance = new object();
        private static HistoryWindowManager instance;

        public static HistoryWindowManager Instance
        {
            get
            {
                lock (lockInstance)
                {
                    if (instance == null)
                    {
                        instance = new HistoryWindowManager();
                    }
                    return instance;
                }
            }
        }

        /// <summary>Reads the change sets of the input in the background, then lists their comments, newest first.</summary>
        public void ShowHistory(string title, ChangeSetsFromExternalFile input)
        {
            ShowHistory(title, input.GetChangeSets);
        }

        /// <summary>Reads the change sets (newest first) in the background, then lists their comments.</summary>
        public void ShowHistory(string title, System.Func<IProgressMonitor, ChangeSetDTO[]> history)
        {
            ChangeSetDTO[] changeSets = null;
            if (OperationUtil.Run(ScmUILibraryCommonMessages.HistoryTitle, ScmUILibraryCommonMessages.HistoryError, monitor => changeSets = history(monitor)))
            {
                ListBox list = new ListBox { ItemsSource = changeSets.Select(cs => string.IsNullOrEmpty(cs.Comment) ? ScmUILibraryCommonMessages.NoComment : cs.Comment).ToList() };
                new Window { Title = string.Format(ScmUILibraryCommonMessages.HistoryOf, title), Content = list, Width = 500, Height = 400 }.Show();
            }
        }
    }
}
