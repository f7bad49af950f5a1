/*
 * Polls every two minutes on a System.Threading.Timer for out-of-sync workspaces in the current
 * sandbox. When any are found, it raises ScmEventMediator.OnResourcesOutOfSync with the sandbox
 * path and the connection ids of those workspaces. The timer is created when the DefaultInstance
 * static field is initialized, and with a due time of zero the first check runs straight away. Any
 * exception during a check is traced and swallowed inside the callback.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.core.data;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.utils;
using com.ibm.team.foundation.ui;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.common.events;
using com.ibm.team.scm.ui;
using com.ibm.team.scm.ui.util;

namespace com.ibm.team.explorer.scm.handlers {
    internal class OutOfSyncWorkspaceDetector {
        public static readonly OutOfSyncWorkspaceDetector DefaultInstance = new OutOfSyncWorkspaceDetector();

        private readonly int _period = 2 * 60 * 1000; // two minutes
        /// <summary>
        /// Kept in a field so the timer stays referenced for the life of the singleton and keeps
        /// firing.
        /// </summary>
        private readonly Timer _timer;

        private OutOfSyncWorkspaceDetector() {

            TimerCallback callback = new TimerCallback(CheckForOutOfSyncWorkspaces);
            // Due time 0 and period 120000 ms (2 * 60 * 1000), so checks run at start-up and every
            // two minutes after that on thread-pool threads.
            _timer = new Timer(callback, null, 0, _period);

        }

        private void CheckForOutOfSyncWorkspaces(object state) {
            try {
                String sandboxPath = FilesystemClient.DefaultInstance.CurrentSandbox;
                // With no current sandbox there is nothing to check, so this tick does nothing and
                // the next tick tries again.
                if (string.IsNullOrEmpty(sandboxPath)) {
                    return;
                }
                List<string> workspaceConnectionIdsOutOfSync;
                // A fresh NullProgressMonitor is passed because this check runs with no visible
                // progress.
                bool areThereOutOfSyncWorkspaces = FilesystemUtil.AreThereOutOfSyncWorkspaces(out workspaceConnectionIdsOutOfSync, new NullProgressMonitor());

                // notify subscribers
                if (areThereOutOfSyncWorkspaces) {
                    ScmEventMediator.DefaultInstance.OnResourcesOutOfSync(sandboxPath, workspaceConnectionIdsOutOfSync);
                }
            } catch (Exception e) {
                RTCTrace.Msg(TraceLevel.Error,
                    "Error occured while checking for out of sync workspaces");
                RTCTrace.Exception(e);
            }
        }
    }
}
