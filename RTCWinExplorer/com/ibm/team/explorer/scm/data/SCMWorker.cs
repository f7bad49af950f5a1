/*
 * Parameter holders for SCM operations. The input bundles the selected items, their paths and a
 * dispatcher. The output carries a sandbox and a share directory, and a subclass adds versionable
 * ids.
 */
using System;
using System.Collections.Generic;
using System.Windows.Threading;

namespace com.ibm.team.explorer.scm.data
{
    public sealed class SCMDelegateInParms
    {
        public readonly IList<FileItem> Items;
        public readonly IList<String> Paths;
        public readonly Dispatcher Dispatcher;

        public SCMDelegateInParms(IList<FileItem> items, Dispatcher d)
        {
            Items = items;
            Dispatcher = d;
            // Paths are built once here from items. A null items list gives an empty Paths.
            Paths = FileItem.GetPaths(items);
        }
    }

    public class SCMDelegateOutParms
    {
        private readonly String _mSandbox;
        private readonly String _mSharedir;


        public String Sandbox
        {
            get { return _mSandbox; }
        }

        public String Sharedir
        {
            get { return _mSharedir; }
        }

        public SCMDelegateOutParms (string sandbox, string sharedir)
        {
            this._mSandbox = sandbox;
            this._mSharedir = sharedir;
        }
    }


    public sealed class SCMDelegateParmsVersionables : SCMDelegateOutParms
    {
        private readonly List<String> _mVersionableIds;

        public List<String> VersionableIds
        {
            get { return _mVersionableIds; }
        }


        /// <summary>
        /// Keeps the caller's list reference, so later changes to that list show through
        /// VersionableIds.
        /// </summary>
        public SCMDelegateParmsVersionables(string sandbox, string sharedir, List<string> versionables):base(sandbox, sharedir)
        {
            this._mVersionableIds = versionables;
        }
    }
}
