/*
 * Gives one shared hub where notifications for project area connect, disconnect, login, logout and
 * refresh are published and subscribed. Each event keeps its handlers in a private delegate field,
 * updated by a compare-and-swap loop so concurrent subscribe and unsubscribe calls need no lock.
 * Each Raise method takes a snapshot of that field's invocation list and calls every handler in
 * turn with this mediator as sender. A handler that throws is logged as a warning instead of
 * stopping the pass, and the pass is bracketed by Info trace lines.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.vs.@internal.service.dto;


namespace com.ibm.team.process.common.events
{
    public class ProcessEventMediator :IProcessEventMediator
    {
        /// <summary>
        /// Created on the first read of DefaultInstance and never reset by this class.
        /// </summary>
        static ProcessEventMediator instance = null;
        static readonly object lockInstance = new object();
        /// <summary>
        /// Private, so DefaultInstance is the only way to obtain the mediator.
        /// </summary>
        private ProcessEventMediator() { }

        public static ProcessEventMediator DefaultInstance
        {
            get
            {
                // Every read takes the lock, so two threads racing on first access still get the
                // same instance.
                lock (lockInstance)
                {
                    if (instance == null)
                    {

                        instance = new ProcessEventMediator();
                    }
                }
                // Returned after the lock is released; once set, the reference is never
                // reassigned, so no further locking is needed.
                return instance;
            }
        }

        //Project Areas Connected
        EventHandler<ProjectAreaOperationEventArgs> projectAreasConnected;
        /// <summary>
        /// Handlers subscribed here are called by RaiseProjectAreasConnected.
        /// </summary>
        public event EventHandler<ProjectAreaOperationEventArgs> ProjectAreasConnected
        {
            // Reads the current list and builds a combined copy. CompareExchange stores the copy
            // only if the field still holds what was read; if another thread changed it in
            // between, CompareExchange returns that newer list and the loop retries with it.
            // Delegate lists are immutable, so a lost race never alters a list a raiser already
            // holds.
            add {
                EventHandler<ProjectAreaOperationEventArgs> handle = projectAreasConnected;
                EventHandler<ProjectAreaOperationEventArgs> assumed;
                do {
                    assumed = handle;
                    var value2 = (EventHandler<ProjectAreaOperationEventArgs>)Delegate.Combine(assumed, value);
                    handle = System.Threading.Interlocked.CompareExchange(ref projectAreasConnected, value2, assumed);
                }
                while (handle != assumed);
            }

            // Delegate.Remove drops the last occurrence of the handler and returns the list
            // unchanged if the handler is absent. Removing the only handler leaves the field null,
            // which the Raise method checks.
            remove {
                EventHandler<ProjectAreaOperationEventArgs> handle = projectAreasConnected;
                EventHandler<ProjectAreaOperationEventArgs> assumed;
                do {
                    assumed = handle;
                    var value2 = (EventHandler<ProjectAreaOperationEventArgs>)Delegate.Remove(assumed, value);
                    handle = System.Threading.Interlocked.CompareExchange(ref projectAreasConnected, value2, assumed);
                }
                while (handle != assumed);
            }
        }

        
        public void RaiseProjectAreasConnected(ProjectAreaOperationEventArgs args) {
            
            RTCTrace.Msg(TraceLevel.Info, "ProcessEventMediator::RaiseProjectAreasConnected: Raising Project area connect");
            
            if (projectAreasConnected != null) {
                // GetInvocationList returns a new array, so handlers added or removed while this
                // loop runs take effect from the next raise. Handlers run in subscription order.
                var delegates = projectAreasConnected.GetInvocationList();
                foreach (var del in delegates) {
                    try {
                        // DynamicInvoke wraps a handler's exception in TargetInvocationException,
                        // so the logged text shows the handler's own exception as the inner one.
                        del.DynamicInvoke(this, args);
                    }
                    catch (Exception exp) {
                        
                        // Catching here lets the remaining handlers run and keeps the raise from
                        // throwing to its caller. Whether the warning appears depends on
                        // RTCTrace's switches.
                        RTCTrace.Msg(TraceLevel.Warning, "ProcessEventMediator::RaiseProjectAreasConnected: Error responding to project area connect : " + exp.ToString());
                    }
                }
            }
            // Logged even when no handler was subscribed.
            RTCTrace.Msg(TraceLevel.Info, "ProcessEventMediator::RaiseProjectAreasConnected: Completed Project area connect");
        
        }
        //Project Areas Disconnected
        EventHandler<ProjectAreaOperationEventArgs> projectAreaDisconnected;
        /// <summary>
        /// Raised by RaiseProjectAreasDisconnected, despite the singular event name. The add and
        /// remove accessors use the same compare-and-swap loop as ProjectAreasConnected.
        /// </summary>
        public event EventHandler<ProjectAreaOperationEventArgs> ProjectAreaDisconnected
        {
            add {
                EventHandler<ProjectAreaOperationEventArgs> handle = projectAreaDisconnected;
                EventHandler<ProjectAreaOperationEventArgs> assumed;
                do {
                    assumed = handle;
                    var value2 = (EventHandler<ProjectAreaOperationEventArgs>)Delegate.Combine(assumed, value);
                    handle = System.Threading.Interlocked.CompareExchange(ref projectAreaDisconnected, value2, assumed);
                }
                while (handle != assumed);
            }

            remove {
                EventHandler<ProjectAreaOperationEventArgs> handle = projectAreaDisconnected;
                EventHandler<ProjectAreaOperationEventArgs> assumed;
                do {
                    assumed = handle;
                    var value2 = (EventHandler<ProjectAreaOperationEventArgs>)Delegate.Remove(assumed, value);
                    handle = System.Threading.Interlocked.CompareExchange(ref projectAreaDisconnected, value2, assumed);
                }
                while (handle != assumed);
            }
        }

        
        /// <summary>
        /// Follows the same snapshot, invoke and log steps as the connect raise, over the
        /// disconnect handlers.
        /// </summary>
        public void RaiseProjectAreasDisconnected(ProjectAreaOperationEventArgs args) {
            RTCTrace.Msg(TraceLevel.Info, "ProcessEventMediator::RaiseProjectAreasDisconnected: Raising Project area disconnect");
            if (projectAreaDisconnected != null) {
                var delegates = projectAreaDisconnected.GetInvocationList();
                foreach (var del in delegates) {
                    try {
                        // The handler receives this mediator as sender, not the code that called
                        // the Raise method.
                        del.DynamicInvoke(this, args);
                    }
                    catch (Exception exp) {
                        RTCTrace.Msg(TraceLevel.Warning, "ProcessEventMediator::RaiseProjectAreasDisconnected: Error responding to project area disconnect : " + exp.ToString());
                    }
                }
            }
            RTCTrace.Msg(TraceLevel.Info, "ProcessEventMediator::RaiseProjectAreasDisconnected: Completed Project area disconnect");
        }

        //Project Areas Logged In
        EventHandler<ProjectAreaOperationEventArgs> projectAreasLoggedIn;
        /// <summary>
        /// Handlers subscribed here are called by RaiseProjectAreasLoggedIn.
        /// </summary>
        public event EventHandler<ProjectAreaOperationEventArgs> ProjectAreasLoggedIn
        {
            add {
                EventHandler<ProjectAreaOperationEventArgs> handle = projectAreasLoggedIn;
                EventHandler<ProjectAreaOperationEventArgs> assumed;
                do {
                    assumed = handle;
                    var value2 = (EventHandler<ProjectAreaOperationEventArgs>)Delegate.Combine(assumed, value);
                    handle = System.Threading.Interlocked.CompareExchange(ref projectAreasLoggedIn, value2, assumed);
                }
                while (handle != assumed);
            }

            remove {
                EventHandler<ProjectAreaOperationEventArgs> handle = projectAreasLoggedIn;
                EventHandler<ProjectAreaOperationEventArgs> assumed;
                do {
                    assumed = handle;
                    var value2 = (EventHandler<ProjectAreaOperationEventArgs>)Delegate.Remove(assumed, value);
                    handle = System.Threading.Interlocked.CompareExchange(ref projectAreasLoggedIn, value2, assumed);
                }
                while (handle != assumed);
            }
        }

        
        /// <summary>
        /// If one login handler fails, the failure is logged and the rest still run.
        /// </summary>
        public void RaiseProjectAreasLoggedIn(ProjectAreaOperationEventArgs args) {
            
            RTCTrace.Msg(TraceLevel.Info, "ProcessEventMediator::RaiseProjectAreasLoggedIn: Raising Project area login");
            
            if (projectAreasLoggedIn != null) {
                var delegates = projectAreasLoggedIn.GetInvocationList();
                foreach (var del in delegates) {
                    try {
                        // Each handler runs synchronously on the raising thread, so a slow handler
                        // delays the handlers after it and the caller.
                        del.DynamicInvoke(this, args);
                    }
                    catch (Exception exp) {
                        RTCTrace.Msg(TraceLevel.Warning, "ProcessEventMediator::RaiseProjectAreasLoggedIn: Error responding to project area log in : " + exp.ToString());
                    }
                }
            }
            RTCTrace.Msg(TraceLevel.Info, "ProcessEventMediator::RaiseProjectAreasLoggedIn: Completed Project area login");

        }

        //Project Areas Logged Out
        EventHandler<ProjectAreaOperationEventArgs> projectAreaLoggedOut;
        /// <summary>
        /// Paired with RaiseProjectAreasLoggedOut, whose name is plural while this event's name is
        /// singular.
        /// </summary>
        public event EventHandler<ProjectAreaOperationEventArgs> ProjectAreaLoggedOut
        {
            add {
                EventHandler<ProjectAreaOperationEventArgs> handle = projectAreaLoggedOut;
                EventHandler<ProjectAreaOperationEventArgs> assumed;
                do {
                    assumed = handle;
                    var value2 = (EventHandler<ProjectAreaOperationEventArgs>)Delegate.Combine(assumed, value);
                    handle = System.Threading.Interlocked.CompareExchange(ref projectAreaLoggedOut, value2, assumed);
                }
                while (handle != assumed);
            }

            remove {
                EventHandler<ProjectAreaOperationEventArgs> handle = projectAreaLoggedOut;
                EventHandler<ProjectAreaOperationEventArgs> assumed;
                do {
                    assumed = handle;
                    var value2 = (EventHandler<ProjectAreaOperationEventArgs>)Delegate.Remove(assumed, value);
                    handle = System.Threading.Interlocked.CompareExchange(ref projectAreaLoggedOut, value2, assumed);
                }
                while (handle != assumed);
            }
        }

        
        /// <summary>
        /// Every logout handler gets the same args object, so a handler that changes the list
        /// inside it affects the handlers that run after it.
        /// </summary>
        public void RaiseProjectAreasLoggedOut(ProjectAreaOperationEventArgs args) {
             RTCTrace.Msg(TraceLevel.Info, "ProcessEventMediator::RaiseProjectAreasLoggedOut: Raising Project area logout");
            if (projectAreaLoggedOut != null) {
                var delegates = projectAreaLoggedOut.GetInvocationList();
                foreach (var del in delegates) {
                    try {
                        del.DynamicInvoke(this, args);
                    }
                    catch (Exception exp) {
                        RTCTrace.Msg(TraceLevel.Warning, "ProcessEventMediator::RaiseProjectAreasLoggedOut: Error responding to project area log out : " + exp.ToString());
                    }
                }
            }
            RTCTrace.Msg(TraceLevel.Info, "ProcessEventMediator::RaiseProjectAreasLoggedOut: Completed Project area logout");

        }

        //Project Areas Refreshed
        EventHandler<ProjectAreaOperationEventArgs> projectAreasRefreshed;
        /// <summary>
        /// Handlers subscribed here are called by RaiseProjectAreasRefreshed.
        /// </summary>
        public event EventHandler<ProjectAreaOperationEventArgs> ProjectAreasRefreshed
        {
            add {
                EventHandler<ProjectAreaOperationEventArgs> handle = projectAreasRefreshed;
                EventHandler<ProjectAreaOperationEventArgs> assumed;
                do {
                    assumed = handle;
                    var value2 = (EventHandler<ProjectAreaOperationEventArgs>)Delegate.Combine(assumed, value);
                    handle = System.Threading.Interlocked.CompareExchange(ref projectAreasRefreshed, value2, assumed);
                }
                while (handle != assumed);
            }

            remove {
                EventHandler<ProjectAreaOperationEventArgs> handle = projectAreasRefreshed;
                EventHandler<ProjectAreaOperationEventArgs> assumed;
                do {
                    assumed = handle;
                    var value2 = (EventHandler<ProjectAreaOperationEventArgs>)Delegate.Remove(assumed, value);
                    handle = System.Threading.Interlocked.CompareExchange(ref projectAreasRefreshed, value2, assumed);
                }
                while (handle != assumed);
            }
        }

        
        public void RaiseProjectAreasRefreshed(ProjectAreaOperationEventArgs args) {
            // The opening trace line spells the method RaiseProjectAreaRefreshed, so a log search
            // for the start of a refresh needs that spelling.
            RTCTrace.Msg(TraceLevel.Info, "ProcessEventMediator::RaiseProjectAreaRefreshed: Raising Project area refresh");
            // With no subscribers, the method only writes its two Info lines.
            if (projectAreasRefreshed != null) {
                var delegates = projectAreasRefreshed.GetInvocationList();
                foreach (var del in delegates) {
                    try {
                        del.DynamicInvoke(this, args);
                    }
                    catch (Exception exp) {
                        RTCTrace.Msg(TraceLevel.Warning, "ProcessEventMediator::RaiseProjectAreasRefreshed: Error responding to project area refresh : " + exp.ToString());
                    }
                }
            }
            RTCTrace.Msg(TraceLevel.Info, "ProcessEventMediator::RaiseProjectAreasRefreshed: Completed Project area refresh");

        }
    }
}
