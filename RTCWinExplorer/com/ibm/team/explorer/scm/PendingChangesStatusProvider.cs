/*
 * Works out the pending-changes state of one sandbox path and opens a PendingChangesStatus window
 * when there is something to report. Properties fetched from the filesystem client fill gaps in
 * the cached sync info. A cached folder or file entry is topped up with the Shared and Ignored
 * flags. A path missing from the cache gets a fresh info built from those properties alone. Files
 * also have their lock state refreshed, folders do not, and the window is created only if at least
 * one state flag ends up true.
 */
using System.Windows;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.filesystem.ui.sandboxexplorer;

namespace com.ibm.team.explorer.scm
{
    /// <summary>
    /// This is a sandbox sync (Pending Changes )status provider method which gets
    /// inititalized either from Sandbox explorer or Windows Explorer.
    /// </summary>
    public sealed class PendingChangesStatusProvider
    {
        /// <summary>
        /// This method gets the Pending Changes status for a given path and then initialize PendingChangesStatus UI
        /// If isDesktop true then initialize it as full screen kind of window else as a pop up window.
        /// </summary> 
        public static void GetPendingChangesStatus(DependencyObject parent, string path, bool isDesktop)
        {
            // Fetched for every path, even when the cache has an entry, because both branches
            // below read its Shared, Ignored and Dirty values.
            ResourcePropertiesDTO dto =
                (ResourcePropertiesDTO)
                    FilesystemClient.DefaultInstance.GetResourceProperties(SyncCache.Instance.GetCopyFileArea(),
                                                                           path,
                                                                           new NullProgressMonitor());

            SandboxItemSyncInfo syncInfoOfTheCurrentResource;
            // Folders and files go through different cache lookups; only the file branch refreshes
            // Locked.
            if (com.ibm.team.foundation.core.io.ResilientPath.IsDirectory(path))
            {
                syncInfoOfTheCurrentResource =
                    SandboxInformatonCache.DefaultInstance.GetSandboxItemSyncInfoForFolder(
                        com.ibm.team.foundation.core.io.ResilientPath.GetResilientPath(path));
                if (syncInfoOfTheCurrentResource != null)
                {
                    // Flags are only raised here, never cleared: a cached true stays true and a
                    // cached false takes the dto value, so each result is the OR of both sources.
                    if (!syncInfoOfTheCurrentResource.Shared)
                        syncInfoOfTheCurrentResource.Shared = dto.Shared;

                    if (!syncInfoOfTheCurrentResource.Ignored)
                        syncInfoOfTheCurrentResource.Ignored = dto.Ignored;
                }
                else
                {
                    // With no cached entry the info comes only from dto, with Dirty mapped to
                    // Unresolved; Incoming, Outgoing, Conflict, LocalConflict and Locked are not
                    // set here.
                    syncInfoOfTheCurrentResource = new SandboxItemSyncInfo()
                                                       {
                                                           Shared = dto.Shared,
                                                           Ignored = dto.Ignored,
                                                           Unresolved = dto.Dirty
                                                       };
                }
            }
            else
            {
                syncInfoOfTheCurrentResource =
                    SandboxInformatonCache.DefaultInstance.GetSandboxItemSyncInfo(
                        com.ibm.team.foundation.core.io.ResilientPath.GetResilientPath(path));
                if(syncInfoOfTheCurrentResource != null )
                {
                    // Lock state is recomputed on each call for files and overwrites whatever the
                    // cached info held, unlike Shared and Ignored.
                    syncInfoOfTheCurrentResource.Locked = SandboxUtil.IsLocked(com.ibm.team.foundation.core.io.ResilientPath.GetResilientPath(path));

                    if (!syncInfoOfTheCurrentResource.Shared)
                        syncInfoOfTheCurrentResource.Shared = dto.Shared;

                    if (!syncInfoOfTheCurrentResource.Ignored)
                        syncInfoOfTheCurrentResource.Ignored = dto.Ignored;
                }
                else
                {
                    syncInfoOfTheCurrentResource = new SandboxItemSyncInfo()
                                                       {
                                                           Shared = dto.Shared,
                                                           Ignored = dto.Ignored, Unresolved = dto.Dirty
                                                       };
                }
            }

			// Example: a clean, unshared, unignored file absent from the cache gets every flag
			// from dto as false, so the condition fails and no window is shown.
			if (syncInfoOfTheCurrentResource.Ignored ||syncInfoOfTheCurrentResource.Incoming || syncInfoOfTheCurrentResource.Locked || syncInfoOfTheCurrentResource.Outgoing || syncInfoOfTheCurrentResource.Conflict || syncInfoOfTheCurrentResource.LocalConflict || syncInfoOfTheCurrentResource.Unresolved || syncInfoOfTheCurrentResource.Shared)
            {
                PendingChangesStatus pendingChngsStsUI = new PendingChangesStatus(parent, syncInfoOfTheCurrentResource, path, isDesktop);
                pendingChngsStsUI.Show();
            }
        }
    }
}
