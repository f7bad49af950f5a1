using System;

namespace com.ibm.team.process.ui.events
{
    /// <summary>What the accept team invitation page found in the invitation, or its error.</summary>
    public enum AcceptTeamInvitePageErrorID
    {
        /// <summary>the invitation is valid</summary>
        EVERYTHING_OKAY,
        /// <summary>the invitation is valid and the page may finish at once</summary>
        FINISH_ENABLED,
        /// <summary>the text names no repository or no project area</summary>
        INVALID_INVITATION,
        /// <summary>the repository connection could not log in</summary>
        LOGIN_FAILED,
        /// <summary>the repository has no project area of a name the invitation gives</summary>
        UNKNOWN_PROJECT_AREA
    }

    public class AcceptTeamInvitePageEventArgs : EventArgs
    {
        public AcceptTeamInvitePageErrorID id;
        public string message;

        public AcceptTeamInvitePageEventArgs(AcceptTeamInvitePageErrorID id, string message)
        {
            this.id = id;
            this.message = message;
        }
    }
}
