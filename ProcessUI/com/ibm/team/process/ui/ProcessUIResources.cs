/*
 * Holds constant texts for the process and repository dialogs. Those containing {0} or {1} are
 * format strings whose placeholders are filled when shown.
 */
namespace com.ibm.team.process.ui
{
    /// <summary>
    /// The texts of the process and repository dialogs.
    /// </summary>
    internal static class ProcessUIResources
    {
        /// <summary>
        /// The keys named here, teamRepository and projectArea, are the same ones InvalidInvitation
        /// says a valid invitation needs.
        /// </summary>
        public const string InvitationHelp = "Paste the team invitation you received. It names the repository (teamRepository=...), your user ID (userId=...) and the project areas (projectArea=..., one per line).";
        public const string InvalidInvitation = "The text is not a team invitation: it needs a repository URI (teamRepository=http...) and at least one project area (projectArea=...).";
        public const string AcceptingInvitation = "Accepting the team invitation...";
        /// <summary>
        /// The text has two placeholders, {0} and {1}, to be filled in order.
        /// </summary>
        public const string LoginFailed = "Could not log in to {0}: {1}";
        public const string UnknownProjectArea = "The repository {0} has no project area \"{1}\".";
        public const string AcceptTeamInvitationTitle = "Accept Team Invitation";
        public const string ConnectToProjectAreasTitle = "Connect to Project Areas";
        public const string Repository = "Repository:";
        public const string ProjectAreas = "Project areas to connect:";
        /// <summary>
        /// ServerVersion and ClientVersion each take one value in {0}.
        /// </summary>
        public const string ServerVersion = "Server version: {0}";
        public const string ClientVersion = "Client version: {0}";
        public const string Download = "Download a compatible client";
    }
}
