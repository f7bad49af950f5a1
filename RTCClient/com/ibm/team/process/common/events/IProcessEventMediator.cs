/*
 * Declares a mediator for project area notifications: five events for connect, disconnect, login,
 * logout and refresh, with a Raise method paired by name to each. Every event and Raise method
 * uses ProjectAreaOperationEventArgs, so one argument object can describe any of these operations.
 */
using System;
namespace com.ibm.team.process.common.events
{
    public interface IProcessEventMediator
    {
        /// <summary>
        /// The disconnect event name is singular while its Raise method's name is plural;
        /// subscribers must use the event name as written here.
        /// </summary>
        event EventHandler<ProjectAreaOperationEventArgs> ProjectAreaDisconnected;
        event EventHandler<ProjectAreaOperationEventArgs> ProjectAreasConnected;
        event EventHandler<ProjectAreaOperationEventArgs> ProjectAreasLoggedIn;
        event EventHandler<ProjectAreaOperationEventArgs> ProjectAreaLoggedOut;
        event EventHandler<ProjectAreaOperationEventArgs> ProjectAreasRefreshed;

        void RaiseProjectAreasConnected
            (ProjectAreaOperationEventArgs args);

        void RaiseProjectAreasDisconnected
            (ProjectAreaOperationEventArgs args);

        void RaiseProjectAreasLoggedIn
            (ProjectAreaOperationEventArgs args);

        void RaiseProjectAreasLoggedOut
            (ProjectAreaOperationEventArgs args);

        void RaiseProjectAreasRefreshed
            (ProjectAreaOperationEventArgs args);
    }
}
