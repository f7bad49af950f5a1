using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows.Threading;

namespace com.ibm.team.foundation.ui
{
    /// <summary>
    /// An ObservableCollection that worker threads may change while a WPF control shows it:
    /// each listener whose target belongs to a Dispatcher (a control, a collection view) hears
    /// of the change on that Dispatcher's thread, and the change waits until it has; the other
    /// listeners hear of it on the changing thread.
    /// </summary>
    public class WorkerThreadObservableCollection<T> : ObservableCollection<T>
    {
        public override event NotifyCollectionChangedEventHandler CollectionChanged;

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            NotifyCollectionChangedEventHandler handlers = CollectionChanged;
            if (handlers == null)
            {
                return;
            }
            using (BlockReentrancy())
            {
                foreach (NotifyCollectionChangedEventHandler handler in handlers.GetInvocationList())
                {
                    DispatcherObject owner = handler.Target as DispatcherObject;
                    if (owner != null && owner.Dispatcher != null && !owner.Dispatcher.CheckAccess())
                    {
                        owner.Dispatcher.Invoke(DispatcherPriority.DataBind, handler, this, e);
                    }
                    else
                    {
                        handler(this, e);
                    }
                }
            }
        }
    }
}
