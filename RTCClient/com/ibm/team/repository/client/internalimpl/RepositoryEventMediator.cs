/*
 * Acts as one process-wide hub that broadcasts repository lifecycle notifications to subscribers:
 * repositories being added, removed or changing ID, each login stage, login errors and
 * cancellation, logout, connection-property changes and server renames. Subscribers attach through
 * twelve events whose add and remove accessors update private delegate fields with a lock-free
 * compare-and-swap loop. Callers get the shared object from DefaultInstance and fire notifications
 * through the On... methods and RaiseServerRenamedError. Each of those raisers takes a snapshot of
 * the current invocation list and calls handlers one at a time, with this mediator as sender. A
 * handler that throws is traced as a warning and the remaining handlers still run. The two login
 * raisers check the repository's error state between handlers, and the phase-one raiser also
 * drives a progress monitor.
 */
using System;
using System.Diagnostics;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.client.resources;
using com.ibm.team.repository.common;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.repository.client.internalimpl
{
    public class TeamRepositoryEventMediator : ITeamRepositoryEventMediator
    {
        /// <summary>
        /// Backing delegates for the public events. Each is null until a handler is attached and
        /// becomes null again when its last handler is removed, which is why every raiser tests for
        /// null before asking for the invocation list.
        /// </summary>
        private EventHandler<RepositoryOperationEventArgs> RepositoryAddedHandler;
        private EventHandler<RepositoryOperationEventArgs> RepositoryIdChangedHandler;
        private EventHandler<RepositoryOperationEventArgs> RepositoryRemovedHandler;
        private EventHandler<RepositoryOperationEventArgs> RepositoryLoggedInHandler;
        private EventHandler<RepositoryOperationEventArgs> RepositoryLogInPhase1Handler;

        /// <summary>
        /// Fields for the error, cancel, logout, property-change, rename and logging-in events.
        /// Each is written only through the compare-and-swap accessors below and read by its
        /// matching raiser.
        /// </summary>
        private EventHandler<RepositoryOperationEventArgs> RepositoryLoginErrorHandler;
        private EventHandler<RepositoryOperationEventArgs> RepositoryLoginCanceledHandler;
        private EventHandler<RepositoryOperationEventArgs> RepositoryAboutToLogoutHandler;
        private EventHandler<RepositoryOperationEventArgs> RepositoryLoggedOutHandler;
        private EventHandler<RepositoryOperationEventArgs> RepositoryConnectionPropertiesChangedHandler;
        /// <summary>
        /// The only backing field with a different argument type: its subscribers receive
        /// ServerRenamedEventArgs instead of RepositoryOperationEventArgs.
        /// </summary>
        private EventHandler<ServerRenamedEventArgs> ServerRenamedHandler;
        private EventHandler<RepositoryOperationEventArgs> RepositoryLoggingInHandler;


        /// <summary>
        /// The explicit accessors subscribe and unsubscribe with a compare-and-swap retry loop on
        /// the backing field instead of a lock. The same pattern is repeated for each event below,
        /// so a change to it should be made to all twelve.
        /// </summary>
        public event EventHandler <RepositoryOperationEventArgs> RepositoryAdded
        {
            add
            {
                EventHandler<RepositoryOperationEventArgs> oldHandler;
                // Snapshot of the current delegate. The loop tries to publish a combined delegate
                // built from this snapshot and refreshes the snapshot whenever another thread got
                // there first.
                EventHandler<RepositoryOperationEventArgs> currHandler = RepositoryAddedHandler;
                do
                {
                    oldHandler = currHandler;
                    // Delegates are immutable, so Combine builds a new multicast delegate and
                    // leaves the snapshot untouched. Combining with a null value gives back the
                    // snapshot unchanged. Adding the same handler twice makes it run twice per
                    // raise.
                    EventHandler<RepositoryOperationEventArgs> newHandler = (EventHandler<RepositoryOperationEventArgs>)System.Delegate.Combine(oldHandler, value);
                    // CompareExchange stores newHandler only if the field still holds oldHandler,
                    // and it returns whatever the field held. Example: threads A and B both read
                    // null. A stores its handler first, so B's exchange returns A's handler
                    // instead of null. B's store is skipped, B loops, and it combines onto A's
                    // handler so both are kept.
                    currHandler = System.Threading.Interlocked.CompareExchange<EventHandler<RepositoryOperationEventArgs>>(ref RepositoryAddedHandler, newHandler, oldHandler);
                } while (currHandler != oldHandler);
            }
            remove
            {
                EventHandler<RepositoryOperationEventArgs> oldHandler;
                // Snapshot for the removal attempt. Like the add path, it is refreshed from the
                // exchange result whenever a concurrent change wins.
                EventHandler<RepositoryOperationEventArgs> currHandler = RepositoryAddedHandler;
                do
                {
                    oldHandler = currHandler;
                    // Remove drops the last occurrence of value from the list. If value was never
                    // subscribed, the result equals the snapshot. Removing the only handler yields
                    // null, which the raisers treat as having no subscribers.
                    EventHandler<RepositoryOperationEventArgs> newHandler = (EventHandler<RepositoryOperationEventArgs>)System.Delegate.Remove(oldHandler, value);
                    // Same retry rule as the add accessor: if the list changed since the snapshot,
                    // the exchange fails and the removal is recomputed against the current list.
                    currHandler = System.Threading.Interlocked.CompareExchange<EventHandler<RepositoryOperationEventArgs>>(ref RepositoryAddedHandler, newHandler, oldHandler);
                } while (currHandler != oldHandler);
            }
        }

        /// <summary>
        /// Backed by RepositoryIdChangedHandler and raised by OnRepositoryIdChanged, using the same
        /// compare-and-swap accessors.
        /// </summary>
        public event EventHandler<RepositoryOperationEventArgs> RepositoryIdChanged
        {

            add
            {
                EventHandler<RepositoryOperationEventArgs> oldHandler;
                EventHandler<RepositoryOperationEventArgs> currHandler = RepositoryIdChangedHandler;
                do
                {
                    oldHandler = currHandler;
                    EventHandler<RepositoryOperationEventArgs> newHandler = (EventHandler<RepositoryOperationEventArgs>)System.Delegate.Combine(oldHandler, value);
                    currHandler = System.Threading.Interlocked.CompareExchange<EventHandler<RepositoryOperationEventArgs>>(ref RepositoryIdChangedHandler, newHandler, oldHandler);
                } while (currHandler != oldHandler);
            }
            remove
            {
                EventHandler<RepositoryOperationEventArgs> oldHandler;
                EventHandler<RepositoryOperationEventArgs> currHandler = RepositoryIdChangedHandler;
                do
                {
                    oldHandler = currHandler;
                    EventHandler<RepositoryOperationEventArgs> newHandler = (EventHandler<RepositoryOperationEventArgs>)System.Delegate.Remove(oldHandler, value);
                    currHandler = System.Threading.Interlocked.CompareExchange<EventHandler<RepositoryOperationEventArgs>>(ref RepositoryIdChangedHandler, newHandler, oldHandler);
                } while (currHandler != oldHandler);
            }
        }

        /// <summary>
        /// Backed by RepositoryRemovedHandler and raised by OnRepositoryRemoved.
        /// </summary>
        public event EventHandler<RepositoryOperationEventArgs> RepositoryRemoved
        {
            add
            {
                EventHandler<RepositoryOperationEventArgs> oldHandler;
                EventHandler<RepositoryOperationEventArgs> currHandler = RepositoryRemovedHandler;
                do
                {
                    oldHandler = currHandler;
                    EventHandler<RepositoryOperationEventArgs> newHandler = (EventHandler<RepositoryOperationEventArgs>)System.Delegate.Combine(oldHandler, value);
                    currHandler = System.Threading.Interlocked.CompareExchange<EventHandler<RepositoryOperationEventArgs>>(ref RepositoryRemovedHandler, newHandler, oldHandler);
                } while (currHandler != oldHandler);
            }
            remove
            {
                EventHandler<RepositoryOperationEventArgs> oldHandler;
                EventHandler<RepositoryOperationEventArgs> currHandler = RepositoryRemovedHandler;
                do
                {
                    oldHandler = currHandler;
                    EventHandler<RepositoryOperationEventArgs> newHandler = (EventHandler<RepositoryOperationEventArgs>)System.Delegate.Remove(oldHandler, value);
                    currHandler = System.Threading.Interlocked.CompareExchange<EventHandler<RepositoryOperationEventArgs>>(ref RepositoryRemovedHandler, newHandler, oldHandler);
                } while (currHandler != oldHandler);
            }
        }

        /// <summary>
        /// Backed by RepositoryLoggingInHandler and raised by OnRepositoryLoggingIn. Its handlers
        /// run regardless of the repository's error state.
        /// </summary>
        public event EventHandler<RepositoryOperationEventArgs> RepositoryLoggingIn
        {
            add
            {
                EventHandler<RepositoryOperationEventArgs> oldHandler;
                EventHandler<RepositoryOperationEventArgs> currHandler = RepositoryLoggingInHandler;
                do
                {
                    oldHandler = currHandler;
                    // Combine and the compare-and-swap sit on one line here but behave exactly as
                    // in the other add accessors.
                    EventHandler<RepositoryOperationEventArgs> newHandler = (EventHandler<RepositoryOperationEventArgs>)System.Delegate.Combine(oldHandler, value); currHandler = System.Threading.Interlocked.CompareExchange<EventHandler<RepositoryOperationEventArgs>>(ref RepositoryLoggingInHandler, newHandler, oldHandler);
                } while (currHandler != oldHandler);
            }
            remove
            {
                EventHandler<RepositoryOperationEventArgs> oldHandler;
                EventHandler<RepositoryOperationEventArgs> currHandler = RepositoryLoggingInHandler;
                do
                {
                    oldHandler = currHandler;
                    // Removal counterpart of the line above, with the same retry behaviour as the
                    // other remove accessors.
                    EventHandler<RepositoryOperationEventArgs> newHandler = (EventHandler<RepositoryOperationEventArgs>)System.Delegate.Remove(oldHandler, value); currHandler = System.Threading.Interlocked.CompareExchange<EventHandler<RepositoryOperationEventArgs>>(ref RepositoryLoggingInHandler, newHandler, oldHandler);
                } while (currHandler != oldHandler);
            }
        }

        /// <summary>
        /// Subscribers to this event receive a sub progress monitor in their arguments. By leaving
        /// the repository in an error state, a handler stops the remaining handlers from being
        /// called; see OnRepositoryLoginPhase1.
        /// </summary>
        public event EventHandler<RepositoryOperationEventArgs> RepositoryLogInPhase1
        {

            add
            {
                EventHandler<RepositoryOperationEventArgs> oldHandler;
                EventHandler<RepositoryOperationEventArgs> currHandler = RepositoryLogInPhase1Handler;
                do
                {
                    oldHandler = currHandler;
                    EventHandler<RepositoryOperationEventArgs> newHandler = (EventHandler<RepositoryOperationEventArgs>)System.Delegate.Combine(oldHandler, value);
                    currHandler = System.Threading.Interlocked.CompareExchange<EventHandler<RepositoryOperationEventArgs>>(ref RepositoryLogInPhase1Handler, newHandler, oldHandler);
                } while (currHandler != oldHandler);
            }
            remove
            {
                EventHandler<RepositoryOperationEventArgs> oldHandler;
                EventHandler<RepositoryOperationEventArgs> currHandler = RepositoryLogInPhase1Handler;
                do
                {
                    oldHandler = currHandler;
                    EventHandler<RepositoryOperationEventArgs> newHandler = (EventHandler<RepositoryOperationEventArgs>)System.Delegate.Remove(oldHandler, value);
                    currHandler = System.Threading.Interlocked.CompareExchange<EventHandler<RepositoryOperationEventArgs>>(ref RepositoryLogInPhase1Handler, newHandler, oldHandler);
                } while (currHandler != oldHandler);
            }
        }

        /// <summary>
        /// Raised by OnRepositoryLogin. Its handlers are skipped whenever the repository reports an
        /// error at the moment their turn comes.
        /// </summary>
        public event EventHandler<RepositoryOperationEventArgs> RepositoryLoggedIn
        {

            add
            {
                EventHandler<RepositoryOperationEventArgs> oldHandler;
                EventHandler<RepositoryOperationEventArgs> currHandler = RepositoryLoggedInHandler;
                do
                {
                    oldHandler = currHandler;
                    EventHandler<RepositoryOperationEventArgs> newHandler = (EventHandler<RepositoryOperationEventArgs>)System.Delegate.Combine(oldHandler, value);
                    currHandler = System.Threading.Interlocked.CompareExchange<EventHandler<RepositoryOperationEventArgs>>(ref RepositoryLoggedInHandler, newHandler, oldHandler);
                } while (currHandler != oldHandler);
            }
            remove
            {
                EventHandler<RepositoryOperationEventArgs> oldHandler;
                EventHandler<RepositoryOperationEventArgs> currHandler = RepositoryLoggedInHandler;
                do
                {
                    oldHandler = currHandler;
                    EventHandler<RepositoryOperationEventArgs> newHandler = (EventHandler<RepositoryOperationEventArgs>)System.Delegate.Remove(oldHandler, value);
                    currHandler = System.Threading.Interlocked.CompareExchange<EventHandler<RepositoryOperationEventArgs>>(ref RepositoryLoggedInHandler, newHandler, oldHandler);
                } while (currHandler != oldHandler);
            }
        }

        /// <summary>
        /// Backed by RepositoryLoginErrorHandler and raised by OnRepositoryLoginError, which does
        /// not check the error state before calling handlers.
        /// </summary>
        public event EventHandler<RepositoryOperationEventArgs> RepositoryLoginError
        {
            add
            {
                EventHandler<RepositoryOperationEventArgs> oldHandler;
                EventHandler<RepositoryOperationEventArgs> currHandler = RepositoryLoginErrorHandler;
                do
                {
                    oldHandler = currHandler;
                    EventHandler<RepositoryOperationEventArgs> newHandler = (EventHandler<RepositoryOperationEventArgs>)System.Delegate.Combine(oldHandler, value);
                    currHandler = System.Threading.Interlocked.CompareExchange<EventHandler<RepositoryOperationEventArgs>>(ref RepositoryLoginErrorHandler, newHandler, oldHandler);
                } while (currHandler != oldHandler);
            }
            remove
            {
                EventHandler<RepositoryOperationEventArgs> oldHandler;
                EventHandler<RepositoryOperationEventArgs> currHandler = RepositoryLoginErrorHandler;
                do
                {
                    oldHandler = currHandler;
                    EventHandler<RepositoryOperationEventArgs> newHandler = (EventHandler<RepositoryOperationEventArgs>)System.Delegate.Remove(oldHandler, value);
                    currHandler = System.Threading.Interlocked.CompareExchange<EventHandler<RepositoryOperationEventArgs>>(ref RepositoryLoginErrorHandler, newHandler, oldHandler);
                } while (currHandler != oldHandler);
            }
        }

        /// <summary>
        /// Backed by RepositoryLoginCanceledHandler and raised by OnRepositoryLoginCanceled.
        /// </summary>
        public event EventHandler<RepositoryOperationEventArgs> RepositoryLoginCanceled
        {
            add
            {
                EventHandler<RepositoryOperationEventArgs> oldHandler;
                EventHandler<RepositoryOperationEventArgs> currHandler = RepositoryLoginCanceledHandler;
                do
                {
                    oldHandler = currHandler;
                    EventHandler<RepositoryOperationEventArgs> newHandler = (EventHandler<RepositoryOperationEventArgs>)System.Delegate.Combine(oldHandler, value);
                    currHandler = System.Threading.Interlocked.CompareExchange<EventHandler<RepositoryOperationEventArgs>>(ref RepositoryLoginCanceledHandler, newHandler, oldHandler);
                } while (currHandler != oldHandler);
            }
            remove
            {
                EventHandler<RepositoryOperationEventArgs> oldHandler;
                EventHandler<RepositoryOperationEventArgs> currHandler = RepositoryLoginCanceledHandler;
                do
                {
                    oldHandler = currHandler;
                    EventHandler<RepositoryOperationEventArgs> newHandler = (EventHandler<RepositoryOperationEventArgs>)System.Delegate.Remove(oldHandler, value);
                    currHandler = System.Threading.Interlocked.CompareExchange<EventHandler<RepositoryOperationEventArgs>>(ref RepositoryLoginCanceledHandler, newHandler, oldHandler);
                } while (currHandler != oldHandler);
            }
        }

        /// <summary>
        /// Raised by OnRepositoryAboutToLogout before the logged-out notification that
        /// OnRepositoryLogout sends.
        /// </summary>
        public event EventHandler<RepositoryOperationEventArgs> RepositoryAboutToLogout
        {
            add
            {
                EventHandler<RepositoryOperationEventArgs> oldHandler;
                EventHandler<RepositoryOperationEventArgs> currHandler = RepositoryAboutToLogoutHandler;
                do
                {
                    oldHandler = currHandler;
                    EventHandler<RepositoryOperationEventArgs> newHandler = (EventHandler<RepositoryOperationEventArgs>)System.Delegate.Combine(oldHandler, value);
                    currHandler = System.Threading.Interlocked.CompareExchange<EventHandler<RepositoryOperationEventArgs>>(ref RepositoryAboutToLogoutHandler, newHandler, oldHandler);
                } while (currHandler != oldHandler);
            }
            remove
            {
                EventHandler<RepositoryOperationEventArgs> oldHandler;
                EventHandler<RepositoryOperationEventArgs> currHandler = RepositoryAboutToLogoutHandler;
                do
                {
                    oldHandler = currHandler;
                    EventHandler<RepositoryOperationEventArgs> newHandler = (EventHandler<RepositoryOperationEventArgs>)System.Delegate.Remove(oldHandler, value);
                    currHandler = System.Threading.Interlocked.CompareExchange<EventHandler<RepositoryOperationEventArgs>>(ref RepositoryAboutToLogoutHandler, newHandler, oldHandler);
                } while (currHandler != oldHandler);
            }
        }

        /// <summary>
        /// Backed by RepositoryLoggedOutHandler and raised by OnRepositoryLogout.
        /// </summary>
        public event EventHandler<RepositoryOperationEventArgs> RepositoryLoggedOut
        {
            add
            {
                EventHandler<RepositoryOperationEventArgs> oldHandler;
                EventHandler<RepositoryOperationEventArgs> currHandler = RepositoryLoggedOutHandler;
                do
                {
                    oldHandler = currHandler;
                    EventHandler<RepositoryOperationEventArgs> newHandler = (EventHandler<RepositoryOperationEventArgs>)System.Delegate.Combine(oldHandler, value);
                    currHandler = System.Threading.Interlocked.CompareExchange<EventHandler<RepositoryOperationEventArgs>>(ref RepositoryLoggedOutHandler, newHandler, oldHandler);
                } while (currHandler != oldHandler);
            }
            remove
            {
                EventHandler<RepositoryOperationEventArgs> oldHandler;
                EventHandler<RepositoryOperationEventArgs> currHandler = RepositoryLoggedOutHandler;
                do
                {
                    oldHandler = currHandler;
                    EventHandler<RepositoryOperationEventArgs> newHandler = (EventHandler<RepositoryOperationEventArgs>)System.Delegate.Remove(oldHandler, value);
                    currHandler = System.Threading.Interlocked.CompareExchange<EventHandler<RepositoryOperationEventArgs>>(ref RepositoryLoggedOutHandler, newHandler, oldHandler);
                } while (currHandler != oldHandler);
            }
        }

        /// <summary>
        /// Raised by OnRepositoryConnectionPropertiesChanged, the only raiser that writes no info
        /// traces.
        /// </summary>
        public event EventHandler<RepositoryOperationEventArgs> RepositoryConnectionPropertiesChanged
        {
            add
            {
                EventHandler<RepositoryOperationEventArgs> oldHandler;
                EventHandler<RepositoryOperationEventArgs> currHandler = RepositoryConnectionPropertiesChangedHandler;
                do
                {
                    oldHandler = currHandler;
                    EventHandler<RepositoryOperationEventArgs> newHandler = (EventHandler<RepositoryOperationEventArgs>)System.Delegate.Combine(oldHandler, value);
                    currHandler = System.Threading.Interlocked.CompareExchange<EventHandler<RepositoryOperationEventArgs>>(ref RepositoryConnectionPropertiesChangedHandler, newHandler, oldHandler);
                } while (currHandler != oldHandler);
            }
            remove
            {
                EventHandler<RepositoryOperationEventArgs> oldHandler;
                EventHandler<RepositoryOperationEventArgs> currHandler = RepositoryConnectionPropertiesChangedHandler;
                do
                {
                    oldHandler = currHandler;
                    EventHandler<RepositoryOperationEventArgs> newHandler = (EventHandler<RepositoryOperationEventArgs>)System.Delegate.Remove(oldHandler, value);
                    currHandler = System.Threading.Interlocked.CompareExchange<EventHandler<RepositoryOperationEventArgs>>(ref RepositoryConnectionPropertiesChangedHandler, newHandler, oldHandler);
                } while (currHandler != oldHandler);
            }
        }

        /// <summary>
        /// Raised by the public RaiseServerRenamedError with ServerRenamedEventArgs, so handlers
        /// must be written against that argument type.
        /// </summary>
        public event EventHandler<ServerRenamedEventArgs> ServerRenamed
        {
            add
            {
                EventHandler<ServerRenamedEventArgs> oldHandler;
                EventHandler<ServerRenamedEventArgs> currHandler = ServerRenamedHandler;
                do
                {
                    oldHandler = currHandler;
                    EventHandler<ServerRenamedEventArgs> newHandler = (EventHandler<ServerRenamedEventArgs>)System.Delegate.Combine(oldHandler, value);
                    currHandler = System.Threading.Interlocked.CompareExchange<EventHandler<ServerRenamedEventArgs>>(ref ServerRenamedHandler, newHandler, oldHandler);
                } while (currHandler != oldHandler);
            }
            remove
            {
                EventHandler<ServerRenamedEventArgs> oldHandler;
                EventHandler<ServerRenamedEventArgs> currHandler = ServerRenamedHandler;
                do
                {
                    oldHandler = currHandler;
                    EventHandler<ServerRenamedEventArgs> newHandler = (EventHandler<ServerRenamedEventArgs>)System.Delegate.Remove(oldHandler, value);
                    currHandler = System.Threading.Interlocked.CompareExchange<EventHandler<ServerRenamedEventArgs>>(ref ServerRenamedHandler, newHandler, oldHandler);
                } while (currHandler != oldHandler);
            }
        }

        /// <summary>
        /// Private so that DefaultInstance is the only way to get a mediator. This keeps a single
        /// set of subscriber lists that every raiser and subscriber shares.
        /// </summary>
        private TeamRepositoryEventMediator()
        {
        }

        /// <summary>
        /// Creates the mediator lazily on first access. The null test and the construction both
        /// happen under lockInstance, so two threads racing on the first read cannot create two
        /// mediators and split subscribers between them.
        /// </summary>
        public static TeamRepositoryEventMediator DefaultInstance
        {
            get
            {
                lock (lockInstance)
                {
                    if (null == instance)
                    {
                        instance = new TeamRepositoryEventMediator();
                    }
                }
                // Returned after the lock is released. Within this class the field is assigned
                // only once, so each caller receives the same object.
                return instance;
            }
        }

        /// <summary>
        /// Tells subscribers a login is starting. It writes no entry or completion trace and does
        /// not look at the repository's error state before calling each handler.
        /// </summary>
        internal void OnRepositoryLoggingIn(ITeamRepository repository)
        {
            if (null != RepositoryLoggingInHandler)
            {
                // GetInvocationList copies the current handlers into an array. A subscription
                // added or removed while the loop runs therefore only affects later raises.
                Delegate[] handlers = RepositoryLoggingInHandler.GetInvocationList();
                foreach (System.Delegate handler in handlers)
                {
                    try
                    {
                        // DynamicInvoke calls the handler by reflection with this mediator as
                        // sender. A fresh argument object is built for each handler, so no handler
                        // sees another handler's changes to its arguments.
                        handler.DynamicInvoke(new object[] { this, new RepositoryOperationEventArgs(repository) });
                    }
                    catch (Exception ex)
                    {
                        // A handler's exception arrives wrapped in the TargetInvocationException
                        // that DynamicInvoke raises. Catching it here lets the loop move on to the
                        // next handler instead of aborting the broadcast.
                        RTCTrace.Msg(TraceLevel.Warning, "TeamRepositoryEventMediator::OnRepositoryLoggingIn:Error responding to repository logging in : " + ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Runs the first phase of login: each subscriber does its work under one shared progress
        /// task with one unit per handler. Handlers stop being called as soon as one of them leaves
        /// the repository in an error state.
        /// </summary>
        internal void OnRepositoryLoginPhase1(ITeamRepository repository, IProgressMonitor monitor)
        {
            // Reads repository.ConnectionInfo before anything else, so a null repository throws
            // here, outside any catch, before any handler runs.
            RTCTrace.Msg(TraceLevel.Info, "TeamRepositoryEventMediator::OnRepositoryLoginPhase1 - Repository log in phase 1event for " + repository.ConnectionInfo.RepositoryURI);
            // Set when any handler throws. It suppresses the completion trace at the end but does
            // not stop later handlers from running.
            bool anyExceptions = false;
            if (null != RepositoryLogInPhase1Handler)
            {
                Delegate[] handlers = RepositoryLogInPhase1Handler.GetInvocationList();
                // BeginWork sizes the task to handlers.Length units, and the monitor it returns
                // replaces the parameter for the rest of the method. Example: with three handlers
                // the task has three units and each handler gets a child worth one. With no
                // subscribers this point is never reached and the monitor is left untouched.
                monitor = ProgressMonitorUtil.BeginWork(monitor, RepositoryClientResources.REPOSITORY_LOGIN_MESSAGE, handlers.Length);
                try
                {
                    foreach (System.Delegate handler in handlers)
                    {
                        try
                        {
                            // A handler runs only while the repository reports NO_ERROR. If the
                            // state is already an error on entry, every handler is skipped, though
                            // the loop still walks the whole list.
                            if (TeamRepositoryErrorState.NO_ERROR == repository.ErrorState)
                            {
                                // Each handler gets its own SubProgressMonitor covering one unit
                                // of the parent, so its progress is scaled into the overall login
                                // task.
                                RepositoryOperationEventArgs args = new RepositoryOperationEventArgs(repository, new SubProgressMonitor(monitor, 1));
                                handler.DynamicInvoke(new object[] { this, args });
                                // Handlers report failure by changing the repository's error state
                                // rather than by throwing. Breaking here leaves the later handlers
                                // uncalled. Example: with three handlers, if the second sets an
                                // error, the third never runs and its unused unit is closed by
                                // Done.
                                if (TeamRepositoryErrorState.NO_ERROR != repository.ErrorState)
                                {
                                    break;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // A thrown exception does not break the loop. The next handler is
                            // still called unless the error state has also changed.
                            anyExceptions = true;
                            RTCTrace.Msg(TraceLevel.Warning, "TeamRepositoryEventMediator::OnRepositoryLogin: Error responding to repository login : " + ex.Message);
                        }
                    }
                }
                finally
                {
                    // Runs however the loop ends, including after the break, so the task that
                    // BeginWork opened is always closed once handlers exist.
                    monitor.Done();
                }
            }

            // Completion is traced only when no handler threw. A handler that merely set an error
            // state does not suppress this trace.
            if (!anyExceptions)
            {
                RTCTrace.Msg(TraceLevel.Info, "TeamRepositoryEventMediator::OnRepositoryLogin - Repository log in complete for " + repository.ConnectionInfo.RepositoryURI);
            }
        }

        /// <summary>
        /// Broadcasts that login completed, skipping any handler whose turn comes while the
        /// repository is in an error state. Unlike phase one there is no break: each remaining
        /// handler is checked again and runs if the state is NO_ERROR at its turn.
        /// </summary>
        internal void OnRepositoryLogin(ITeamRepository repository)
        {
            // The entry trace dereferences repository.ConnectionInfo, so a null repository throws
            // before any handler is consulted.
            RTCTrace.Msg(TraceLevel.Info, "TeamRepositoryEventMediator::OnRepositoryLogin - Repository log in event for " + repository.ConnectionInfo.RepositoryURI);
            bool anyExceptions = false;
            if (null != RepositoryLoggedInHandler)
            {
                Delegate[] handlers = RepositoryLoggedInHandler.GetInvocationList();
                foreach (System.Delegate handler in handlers)
                {
                    try
                    {
                        // Re-checked before each handler because an earlier handler may have put
                        // the repository into an error state.
                        if (TeamRepositoryErrorState.NO_ERROR == repository.ErrorState)
                        {
                            handler.DynamicInvoke(new object[] { this, new RepositoryOperationEventArgs(repository) });
                        }
                    }
                    catch (Exception ex)
                    {
                        // Records the failure only for the completion trace. Later handlers are
                        // still considered.
                        anyExceptions = true;
                        RTCTrace.Msg(TraceLevel.Warning, "TeamRepositoryEventMediator::OnRepositoryLogin: Error responding to repository login : " + ex.Message);
                    }
                }
            }

            if (!anyExceptions)
            {
                RTCTrace.Msg(TraceLevel.Info, "TeamRepositoryEventMediator::OnRepositoryLogin - Repository log in complete for " + repository.ConnectionInfo.RepositoryURI);
            }
        }

        /// <summary>
        /// Reports a failed login to subscribers. It writes no info traces, only a warning for each
        /// handler that throws, and calls handlers regardless of the error state.
        /// </summary>
        internal void OnRepositoryLoginError(ITeamRepository repository)
        {
            if (null != RepositoryLoginErrorHandler)
            {
                // Snapshot of the error subscribers. Handlers attached during the broadcast are
                // not called this time.
                Delegate[] handlers = RepositoryLoginErrorHandler.GetInvocationList();
                foreach (System.Delegate handler in handlers)
                {
                    try
                    {
                        handler.DynamicInvoke(new object[] { this, new RepositoryOperationEventArgs(repository) });
                    }
                    catch (Exception ex)
                    {
                        RTCTrace.Msg(TraceLevel.Warning, "TeamRepositoryEventMediator::OnRepositoryLoginError:Error responding to repository login error : " + ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Reports a cancelled login. Like the error raiser, it calls each subscribed handler and
        /// traces only handler failures.
        /// </summary>
        internal void OnRepositoryLoginCanceled(ITeamRepository repository)
        {
            if (null != RepositoryLoginCanceledHandler)
            {
                // Snapshot of the cancel subscribers taken before any is called.
                Delegate[] handlers = RepositoryLoginCanceledHandler.GetInvocationList();
                foreach (System.Delegate handler in handlers)
                {
                    try
                    {
                        handler.DynamicInvoke(new object[] { this, new RepositoryOperationEventArgs(repository) });
                    }
                    catch (Exception ex)
                    {
                        RTCTrace.Msg(TraceLevel.Warning, "TeamRepositoryEventMediator::OnRepositoryLoginCanceled:Error responding to repository login cancel : " + ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Warns subscribers that a logout is about to happen. Handler exceptions are traced and
        /// swallowed, so the method returns normally to its caller even when a subscriber fails.
        /// </summary>
        internal void OnRepositoryAboutToLogout(ITeamRepository repository)
        {
            if (null != RepositoryAboutToLogoutHandler)
            {
                // Snapshot taken once, so a handler that unsubscribes itself during the call does
                // not disturb the remaining iterations.
                Delegate[] handlers = RepositoryAboutToLogoutHandler.GetInvocationList();
                foreach (System.Delegate handler in handlers)
                {
                    try
                    {
                        handler.DynamicInvoke(new object[] { this, new RepositoryOperationEventArgs(repository) });
                    }
                    catch (Exception ex)
                    {
                        RTCTrace.Msg(TraceLevel.Warning, "TeamRepositoryEventMediator::OnRepositoryAboutToLogout:Error responding to repository about to log out : " + ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Announces a completed logout. The broadcast is framed by an info trace on entry and a
        /// completion trace that is written only when no handler threw.
        /// </summary>
        internal void OnRepositoryLogout(ITeamRepository repository)
        {
            // Reads repository.ConnectionInfo first, so a null repository fails before any logout
            // handler runs.
            RTCTrace.Msg(TraceLevel.Info, "TeamRepositoryEventMediator::OnRepositoryLogout: Repository logout for " + repository.ConnectionInfo.RepositoryURI);
            bool anyExceptions = false;
            if (null != RepositoryLoggedOutHandler)
            {
                Delegate[] handlers = RepositoryLoggedOutHandler.GetInvocationList();
                foreach (System.Delegate handler in handlers)
                {
                    try
                    {
                        handler.DynamicInvoke(new object[] { this, new RepositoryOperationEventArgs(repository) });
                    }
                    catch (Exception ex)
                    {
                        // Only suppresses the final trace. The remaining logout handlers are still
                        // called.
                        anyExceptions = true;
                        RTCTrace.Msg(TraceLevel.Warning, "TeamRepositoryEventMediator::OnRepositoryLogout: Error responding to repository log out : " + ex.Message);
                    }
                }
            }

            if (!anyExceptions)
            {
                RTCTrace.Msg(TraceLevel.Info, "TeamRepositoryEventMediator::OnRepositoryLogout: Repository logout completed for " + repository.ConnectionInfo.RepositoryURI);
            }
        }

        /// <summary>
        /// Announces that a repository was added, using the same pattern of entry trace,
        /// per-handler catch and conditional completion trace as the logout raiser.
        /// </summary>
        internal void OnRepositoryAdded(ITeamRepository repository)
        {
            RTCTrace.Msg(TraceLevel.Info, "TeamRepositoryEventMediator::OnRepositoryAdded: Repository added with URI " + repository.ConnectionInfo.RepositoryURI);
            bool anyExceptions = false;
            if (null != RepositoryAddedHandler)
            {
                Delegate[] handlers = RepositoryAddedHandler.GetInvocationList();
                // Iterates the array copy, so handlers that subscribe from inside an added-event
                // handler are not called for this repository.
                foreach (System.Delegate handler in handlers)
                {
                    try
                    {
                        handler.DynamicInvoke(new object[] { this, new RepositoryOperationEventArgs(repository) });
                    }
                    catch (Exception ex)
                    {
                        // The failure flag suppresses the completion trace; the loop continues
                        // with the next handler.
                        anyExceptions = true;
                        RTCTrace.Msg(TraceLevel.Warning, "TeamRepositoryEventMediator::OnRepositoryAdded: Error responding to repository add : " + ex.Message);

                    }
                }
            }

            if (!anyExceptions)
            {
                RTCTrace.Msg(TraceLevel.Info, "TeamRepositoryEventMediator::OnRepositoryAdded:Completed repository add with URI " + repository.ConnectionInfo.RepositoryURI);
            }
        }

        /// <summary>
        /// Announces that a repository was removed. The entry and completion traces are only
        /// distinguishable by level, because they carry the same text.
        /// </summary>
        internal void OnRepositoryRemoved(ITeamRepository repository)
        {
            RTCTrace.Msg(TraceLevel.Info, "TeamRepositoryEventMediator::OnRepositoryRemoved: Repository removed with URI " + repository.ConnectionInfo.RepositoryURI);
            bool anyExceptions = false;
            if (null != RepositoryRemovedHandler)
            {
                // Snapshot of the removal subscribers, unaffected by subscription changes made
                // inside the loop.
                Delegate[] handlers = RepositoryRemovedHandler.GetInvocationList();
                foreach (System.Delegate handler in handlers)
                {
                    try
                    {
                        handler.DynamicInvoke(new object[] { this, new RepositoryOperationEventArgs(repository) });
                    }
                    catch (Exception ex)
                    {
                        anyExceptions = true;
                        RTCTrace.Msg(TraceLevel.Warning, "TeamRepositoryEventMediator::OnRepositoryRemoved: Error responding to repository remove : " + ex.Message);
                    }
                }
            }

            if (!anyExceptions)
            {
                RTCTrace.Msg(TraceLevel.Info, "TeamRepositoryEventMediator::OnRepositoryRemoved: Repository removed with URI " + repository.ConnectionInfo.RepositoryURI);
            }
        }

        /// <summary>
        /// Broadcasts a change of connection properties with no entry or completion trace; only
        /// handler failures are logged.
        /// </summary>
        internal void OnRepositoryConnectionPropertiesChanged(ITeamRepository repository)
        {
            if (null != RepositoryConnectionPropertiesChangedHandler)
            {
                Delegate[] handlers = RepositoryConnectionPropertiesChangedHandler.GetInvocationList();
                foreach (System.Delegate handler in handlers)
                {
                    try
                    {
                        handler.DynamicInvoke(new object[] { this, new RepositoryOperationEventArgs(repository) });
                    }
                    catch (Exception ex)
                    {
                        RTCTrace.Msg(TraceLevel.Warning, "Error responding to repository properties change : " + ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Announces a new repository ID. Both traces read repository.RepositoryId, so the ID
        /// logged is whatever the repository reports when each trace runs.
        /// </summary>
        internal void OnRepositoryIdChanged(ITeamRepository repository)
        {
            RTCTrace.Msg(TraceLevel.Info, "TeamRepositoryEventMediator::OnRepositoryIdChanged: Repository ID changed to " + repository.RepositoryId);
            bool anyExceptions = false;
            if (null != RepositoryIdChangedHandler)
            {
                Delegate[] handlers = RepositoryIdChangedHandler.GetInvocationList();
                // Each ID-change handler is called with the mediator as sender and a new
                // RepositoryOperationEventArgs wrapping the same repository.
                foreach (System.Delegate handler in handlers)
                {
                    try
                    {
                        handler.DynamicInvoke(new object[] { this, new RepositoryOperationEventArgs(repository) });
                    }
                    catch (Exception ex)
                    {
                        anyExceptions = true;
                        RTCTrace.Msg(TraceLevel.Warning, "TeamRepositoryEventMediator::OnRepositoryIdChanged: Error responding to repository ID change : " + ex.Message);
                    }
                }
            }
            if (!anyExceptions)
            {
                RTCTrace.Msg(TraceLevel.Info, "TeamRepositoryEventMediator::OnRepositoryIdChanged:Completed repository ID Change to ID " + repository.RepositoryId);

            }
        }

        /// <summary>
        /// Public, unlike the other raisers, and passes ServerRenamedEventArgs rather than
        /// RepositoryOperationEventArgs. The entry trace reads repository.ServerInfo.StateId, so
        /// the repository must be non-null before any handler can run.
        /// </summary>
        public void RaiseServerRenamedError(ITeamRepository repository)
        {
            RTCTrace.Msg(TraceLevel.Info, "TeamRepositoryEventMediator::RaiseServerRenamedError: new state id is " + repository.ServerInfo.StateId);
            bool anyExceptions = false;
            if (null != ServerRenamedHandler)
            {
                // Snapshot of the rename subscribers taken once for the whole broadcast.
                Delegate[] handlers = ServerRenamedHandler.GetInvocationList();
                foreach (System.Delegate handler in handlers)
                {
                    try
                    {
                        // Each handler receives its own ServerRenamedEventArgs built from the
                        // repository.
                        handler.DynamicInvoke(new object[] { this, new ServerRenamedEventArgs(repository) });
                    }
                    catch (Exception ex)
                    {
                        // A failed rename handler is traced and the loop goes on. The flag only
                        // decides whether the completion trace below is written.
                        anyExceptions = true;
                        RTCTrace.Msg(TraceLevel.Warning, "TeamRepositoryEventMediator::RaiseServerRenamedError: Error responding to server rename : " + ex.Message);
                    }
                }
            }

            if (!anyExceptions)
            {
                RTCTrace.Msg(TraceLevel.Info, "TeamRepositoryEventMediator::RaiseServerRenamedError:Completed server rename");
            }
        }

        // Member variables
        private static TeamRepositoryEventMediator instance = null;
        /// <summary>
        /// Static lock object used only by DefaultInstance, while the instance field above stays
        /// null until that property is first read. Because the lock object is private, no outside
        /// code can take the same lock and stall instance creation.
        /// </summary>
        private static Object lockInstance = new Object();
    }
}
