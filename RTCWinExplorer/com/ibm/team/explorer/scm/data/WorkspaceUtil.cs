/*
 * Reports whether any workspace in the current sandbox has a current flow target, according to the
 * sync cache.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.filesystem.client;

namespace com.ibm.team.explorer.scm.data
{
    public class WorkspaceUtil
    {
        public static bool SandboxHasDeliverTargets(List<FileItem> items)
        {
            string sandbox = ScmWinExplorerUtils.GetCurrentSandbox();
            // With no current sandbox, false is returned without asking the cache.
            if (String.IsNullOrEmpty(sandbox))
            {
                return false;
            }

            try
            {
                return SyncCache.Instance.AnyWorkspaceHasCurrentFlowTarget(sandbox);
            }
            catch (Exception e)
            {
                // A failing cache query is logged and treated as false.
                com.ibm.team.RTC.NET.diagnostic.RTCTrace.Exception(e);
            }

            return false;
        }
    }
}
