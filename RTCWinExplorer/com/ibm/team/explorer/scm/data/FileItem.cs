/*
 * Captures, once and in its constructor, what the SCM sandbox knows about one path. The path is
 * normalized, and its symlink and directory flags are set. When the path lies in the current
 * sandbox, its resource properties give the item, component, workspace and root ids, the
 * repository URL and the sync info. Every one of these is readonly. Any path outside the sandbox,
 * or any lookup that fails, leaves the defaults: empty strings, false flags and the default sync
 * info.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.foundation.core.io;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.dtos;
using com.ibm.team.scm.ui.util;

namespace com.ibm.team.explorer.scm.data
{
    /// <summary>
    /// Wrapper item around a collection of SCM sandbox information.
    /// </summary>
    public sealed class 
        FileItem : Wrapper
    {
        /// <summary>
        /// The empty-string defaults stand for "not known" and stay empty unless the sandbox lookup
        /// fills them.
        /// </summary>
        public readonly string _repositoryUrl = string.Empty;
        public readonly string ComponentItemId = string.Empty;
        public readonly string WorkspaceItemId = string.Empty;
        public readonly string VersionableItemId = string.Empty;
        public readonly string VersionableItemType = string.Empty;
        public readonly string RootVersionableItemId = string.Empty;
        public readonly string RootVersionablePath = string.Empty;

        private readonly String _path;
        public readonly bool IsSymlink;
        public readonly bool IsFile;
        public readonly bool IsDirectory;
        public readonly bool HasSymlinkParent;
        public readonly bool CanWorkInspiteOfSymlinkParent;
        private readonly ScmWinExplorerSyncInfo _syncinfo;

        public readonly bool IsTopLevelItem;
        public readonly bool IsLoadedAs;

        /// <summary>
        /// The full path to the item
        /// </summary>
        public String Path
        {
            get { return _path; }
        }

        /// <summary>
        /// The repository URL of this workspace.
        /// </summary>
        public override String RepositoryURL
        {
            get { return _repositoryUrl; }
        }

        /// <summary>
        /// The synchronization info for the item.
        /// </summary>
        public ScmWinExplorerSyncInfo SyncInfo
        {
            get { return _syncinfo; }
        }

        public FileItem(String path)
        {
            _path = ResilientPath.GetResilientPath(path);
            // The default sync info is set before the early return, so SyncInfo has a value even
            // for an empty path.
            _syncinfo = ScmWinExplorerSyncInfo.GetDefaultSyncInfo();

            // A null or empty normalized path leaves every flag false, including IsFile.
            if (String.IsNullOrEmpty(_path))
            {
                return;
            }

            IsSymlink = SymbolicLinkUtil.IsPathSymlink(_path);
            IsDirectory = ResilientPath.IsDirectory(_path);
            // IsFile is just "not a directory" and is not checked on its own.
            IsFile = !IsDirectory;

            string sandbox = ScmWinExplorerUtils.GetCurrentSandbox();
            // The SCM lookups only happen when there is a current sandbox and the path lies inside
            // it.
            if (!String.IsNullOrEmpty(sandbox) && ScmWinExplorerUtils.IsInCurrentSandbox(_path))
            {
                try
                {
                    System.IO.DirectoryInfo parent = System.IO.Directory.GetParent(_path);
                    // A root path has no parent. In that case the error is logged and every SCM
                    // field keeps its default.
                    if (parent == null)
                    {
                        RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "FileItem : Error gettinasg parent path");
                    }
                    else
                    {
                        String symlinkParentPath = null;
                        HasSymlinkParent = SymbolicLinkUtil.GetSymlinkParent(parent.FullName, sandbox, out symlinkParentPath);
                        CanWorkInspiteOfSymlinkParent = SymbolicLinkUtil.CanWorkInspiteOfSymlinkParent(sandbox, _path, HasSymlinkParent);
                        // Runs synchronously with a NullProgressMonitor, so building a FileItem
                        // blocks until the properties come back.
                        ResourcePropertiesDTO props = FilesystemClient.DefaultInstance.GetResourceProperties(sandbox, _path, new NullProgressMonitor());
                        if (props != null)
                        {
                            VersionableItemId = props.ItemId;
                            VersionableItemType = props.VersionableItemType;
                            if (props.Share != null)
                            {
                                if (!String.IsNullOrEmpty(props.Share.RepositoryId))
                                {
                                    _repositoryUrl = FilesystemClient.DefaultInstance.GetRepositoryUrl(props.Share.RepositoryId);
                                }

                                if (!String.IsNullOrEmpty(props.Share.ComponentItemId))
                                {
                                    ComponentItemId = props.Share.ComponentItemId;
                                }

                                // The workspace id is only taken when the share's context is a
                                // workspace.
                                if (props.Share.IsWorkspaceContext && !String.IsNullOrEmpty(props.Share.ContextItemId))
                                {
                                    WorkspaceItemId = props.Share.ContextItemId;
                                }
                                // The item is top level when its own id matches the root
                                // versionable id of its share.
                                IsTopLevelItem = props.Share.RootVersionableItemId.Equals(VersionableItemId);
                                IsLoadedAs = props.Share.IsLoadedWithAnotherName;
                                
                                RootVersionableItemId = props.Share.RootVersionableItemId;
                                // The root path is the sandbox path joined with the share's path
                                // after conversion and normalization.
                                RootVersionablePath = ResilientPath.Combine(sandbox, ResilientPath.GetResilientPath(PathUtil.GetResourcePath(props.Share.Path)));
                            }
                        }

                        // Items under a symlink parent keep the default sync info, even when
                        // properties were found.
                        if (!HasSymlinkParent)
                        {
                            _syncinfo = new ScmWinExplorerSyncInfo(_path, props, IsDirectory);
                        }
                    }
                }
                catch(Exception e)
                {
                    // Exceptions are logged, and any fields already set before the failure keep
                    // their values.
                    RTCTrace.Exception(e);
                }
            }
        }

        /// <summary>
        /// Returns the paths in the same order as the items. A null list gives an empty list.
        /// </summary>
        public static List<String> GetPaths(IList<FileItem> items)
        {
            List<String> list = new List<String>();
            if (items == null)
            {
                return list;
            }

            foreach (FileItem item in items)
            {
                list.Add(item.Path);
            }

            return list;
        }
    }
}
