using System.Windows.Input;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.ui.sandboxexplorer;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.scm.ui;

namespace com.ibm.team.filesystem.ui.handlers
{
    /// <summary>Resolves the conflict of a file of the sandbox the way the subclass says, with a progress window.</summary>
    public abstract class ResolveVersionableHandler : OperationCommandHandler
    {
        private static readonly RoutedCommand ResolveCommand = new RoutedCommand("ResolveVersionable", typeof(ResolveVersionableHandler));

        private readonly string sandbox;
        private readonly string path;
        private readonly string resolution;

        protected ResolveVersionableHandler(string sandbox, string path, string resolution)
            : base(null, ResolveCommand)
        {
            this.sandbox = sandbox;
            this.path = path;
            this.resolution = resolution;
        }

        public override string ActionTitle
        {
            get { return ScmUILibraryCommonMessages.ResolveTitle; }
        }

        protected override string ErrorMessage
        {
            get { return ScmUILibraryCommonMessages.ResolveError; }
        }

        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            return new ResolveVersionableOperation(sandbox, path, resolution);
        }
    }

    /// <summary>Keeps the local content of the file.</summary>
    public class ResolveWithMineVersionableHandler : ResolveVersionableHandler
    {
        public ResolveWithMineVersionableHandler(string sandbox, string path)
            : base(sandbox, path, FilesystemClient.RESOLVE_MINE)
        {
        }
    }

    /// <summary>Takes the incoming content of the file.</summary>
    public class ResolveWithProposedVersionableHandler : ResolveVersionableHandler
    {
        public ResolveWithProposedVersionableHandler(string sandbox, string path)
            : base(sandbox, path, FilesystemClient.RESOLVE_PROPOSED)
        {
        }
    }

    /// <summary>Keeps the file as it is (merged by the user) and marks it resolved.</summary>
    public class ResolveAsMergedVersionableHandler : ResolveVersionableHandler
    {
        public ResolveAsMergedVersionableHandler(string sandbox, string path)
            : base(sandbox, path, FilesystemClient.RESOLVE_MERGED)
        {
        }
    }

    /// <summary>Resolves the file only when it was made the same as the incoming version.</summary>
    public class AutoResolveVersionableHandler : ResolveVersionableHandler
    {
        public AutoResolveVersionableHandler(string sandbox, string path)
            : base(sandbox, path, FilesystemClient.RESOLVE_AUTO)
        {
        }
    }

    /// <summary>Resolves the conflict of a file with one of FilesystemClient's resolutions, then refreshes the sandbox cache.</summary>
    public class ResolveVersionableOperation : AbstractOperation
    {
        private readonly string sandbox;
        private readonly string path;
        private readonly string resolution;

        public ResolveVersionableOperation(string sandbox, string path, string resolution)
        {
            this.sandbox = sandbox;
            this.path = path;
            this.resolution = resolution;
        }

        public override bool Run(IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUILibraryCommonMessages.ResolveTitle, 10);
            try
            {
                FilesystemClient.DefaultInstance.Resolve(sandbox, new[] { path }, resolution, new SubProgressMonitor(monitor, 8));
                SandboxInformatonCache.DefaultInstance.Refresh(sandbox, new[] { path }, new SubProgressMonitor(monitor, 2));
                return true;
            }
            finally
            {
                monitor.Done();
            }
        }
    }
}
