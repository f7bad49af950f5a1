using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Windows.Threading;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.foundation.ui.explorer.threading
{
    /// <summary>
    /// Explorer calls the extension on its own threads, which have no WPF message loop. This
    /// manager keeps one STA thread with a Dispatcher per ThreadKey, started when first needed,
    /// and runs UI operations there in the order they were given.
    /// </summary>
    public sealed class UIThreadManager
    {
        private static readonly object instanceLock = new object();
        private static UIThreadManager defaultInstance;

        private readonly object threadsLock = new object();
        private readonly Dictionary<ThreadKey, Dispatcher> dispatchers = new Dictionary<ThreadKey, Dispatcher>();

        private UIThreadManager()
        {
        }

        public static UIThreadManager DefaultInstance
        {
            get
            {
                lock (instanceLock)
                {
                    if (defaultInstance == null)
                    {
                        defaultInstance = new UIThreadManager();
                    }
                    return defaultInstance;
                }
            }
        }

        /// <summary>
        /// Queues the operation on the UI thread of the key and returns; a failing operation is traced.
        /// </summary>
        public void RunAsyncOperationInUIThread(ThreadKey key, UIOperation operation, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, UiUtilsCommonResources.Operation_in_progress, 2);
            try
            {
                Dispatcher dispatcher = GetDispatcher(key);
                monitor.Worked(1);
                dispatcher.BeginInvoke(new Action(() =>
                {
                    try
                    {
                        operation.Run(null);
                    }
                    catch (Exception e)
                    {
                        RTCTrace.Exception(e);
                    }
                }));
                monitor.Worked(1);
            }
            finally
            {
                monitor.Done();
            }
        }

        private Dispatcher GetDispatcher(ThreadKey key)
        {
            lock (threadsLock)
            {
                Dispatcher dispatcher;
                if (dispatchers.TryGetValue(key, out dispatcher))
                {
                    return dispatcher;
                }
                ManualResetEvent started = new ManualResetEvent(false);
                Thread thread = new Thread(() =>
                {
                    dispatcher = Dispatcher.CurrentDispatcher;
                    started.Set();
                    Dispatcher.Run();
                });
                thread.Name = "UI " + key;
                thread.IsBackground = true;
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
                started.WaitOne();
                dispatchers[key] = dispatcher;
                RTCTrace.Msg(TraceLevel.Info, "UIThreadManager: started the UI thread " + thread.Name);
                return dispatcher;
            }
        }
    }
}
