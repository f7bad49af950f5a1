/*
 * Defines the client-side contract for process data: which project areas the user has connected,
 * lookups of project areas and team areas with their hierarchies, contributor searches, and
 * development lines and iterations. Most lookups take an ITeamRepository to pick the server and an
 * IProgressMonitor for progress reporting. Connection state moves through lists of
 * ProjectAreaWorkingCopy. Team-area, development-line and iteration lookups return DTOs or working
 * copies straight from the call.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.process.common;
using com.ibm.team.process.common.wrapper;
using com.ibm.team.repository.common;
using com.ibm.team.vs.@internal.service.dto;

namespace com.ibm.team.process.client
{
    public interface IProcessClient
    {
        /*
         * Methods for Authenticating the logged in users and managing connections
         */
        List<ProjectAreaWorkingCopy> GetConnectedProjectAreas();
        /// <summary>
        /// Same query as the parameterless overload, but it also takes the repository to look in.
        /// </summary>
        List<ProjectAreaWorkingCopy> GetConnectedProjectAreas(ITeamRepository selectedRepository);
        List<ProjectAreaWorkingCopy> GetLoggedInProjectAreas();
        void ConnectProjectAreas(List<ProjectAreaWorkingCopy> projectAreas);
        void DisconnectProjectAreas(List<ProjectAreaWorkingCopy> projectAreas);
        /// <summary>
        /// Answers for a single working copy rather than for a list.
        /// </summary>
        Boolean IsProjectAreaConnected(ProjectAreaWorkingCopy projectArea);

        /*
         * Methods for Retrieving all the visible project areas for the logged in user
         */
        List<ProjectAreaWorkingCopy> GetAllProjectAreas(ITeamRepository repository, IProgressMonitor monitor);
        /// <summary>
        /// Overloads add archive filters one at a time. hideArchived and onlyArchivedProjects both
        /// reach the caller's implementation, so combining them is left to it.
        /// </summary>
        List<ProjectAreaWorkingCopy> GetAllProjectAreas(ITeamRepository repository, bool hideArchived, IProgressMonitor monitor);
        List<ProjectAreaWorkingCopy>GetAllProjectAreas(ITeamRepository repository, bool hideArchived, bool onlyArchivedProjects, IProgressMonitor monitor);
        ProjectAreaWorkingCopy GetProjectAreaByUUID(ITeamRepository repository, String strUUID, IProgressMonitor monitor);
        /// <summary>
        /// Adds a refresh flag to the plain UUID lookup above.
        /// </summary>
        ProjectAreaWorkingCopy GetProjectAreaByUUID(ITeamRepository repository, String strUUID, Boolean refresh, IProgressMonitor monitor);
        /// <summary>
        /// Takes a team-area id as a string and returns the project area that the implementation
        /// associates with it.
        /// </summary>
        ProjectAreaWorkingCopy GetProjectAreaForTeamArea(ITeamRepository repository, String teamAreaId, IProgressMonitor monitor);

        /*
         * Methods for Retrieving all the visible team areas for the logged in user
         */
        List<TeamAreaWorkingCopy> GetTeamAreasForProjectArea(ProjectAreaWorkingCopy ProjectArea, IProgressMonitor monitor);
        /// <summary>
        /// Unlike GetTeamAreasForProjectArea, this names the hierarchy. Both take and return
        /// working copies rather than ids.
        /// </summary>
        List<TeamAreaWorkingCopy> GetTeamAreaHierarchyForProjectArea(ProjectAreaWorkingCopy ProjectArea, IProgressMonitor monitor);
        List<TeamAreaWorkingCopy> GetTeamAreaHierarchyForTeamArea(TeamAreaWorkingCopy ProjectArea, IProgressMonitor monitor);
        /// <summary>
        /// Returns the raw TeamAreaDTO rather than a TeamAreaWorkingCopy.
        /// </summary>
        TeamAreaDTO GetTeamAreaByUUID(ITeamRepository repository, String strUUID, IProgressMonitor monitor);
        /// <summary>
        /// Both contributor lookups identify the area by UUID string and repository, not by working
        /// copy.
        /// </summary>
        List<ContributorWorkingCopy> GetContributorsForTeamArea(ITeamRepository repository, String strUUID, IProgressMonitor monitor);
        List<ContributorWorkingCopy> GetContributorsForProjectAea(ITeamRepository repository, String strUUID, IProgressMonitor monitor);

        /*
         * Methods for retrieving user(s)
         */
        List<ContributorWorkingCopy> GetContributors(String searchTerm, ContributorSearchField searchField, Boolean hideAdminGuest, Boolean hideUnassigned, Boolean hideArchivedUsers, String filterOutUsers, ITeamRepository repository, IProgressMonitor monitor);

        /*
         * Methods for refresh the project area(s)
         */
        void RefreshProjectAreas(List<ProjectAreaWorkingCopy> projectAreas, IProgressMonitor monitor);

        /* methods that return lists of objects instead of arrays */
        List<TeamAreaWrapper> GetProcessAreasForUser(ITeamRepository repository, String userID);

        /// <summary>
        /// These three return DTO arrays rather than lists. Each is keyed by the UUID of the owning
        /// project area, development line or team area, together with an archive flag.
        /// </summary>
        DevelopmentLineDTO[] GetProjectDevLines(ITeamRepository repository, String paUUID, bool includeArchive, IProgressMonitor monitor);

        IterationDTO[] GetDevLineIterations(ITeamRepository repository, String devLineUUID, Boolean includeArchive, IProgressMonitor monitor);

        IterationDTO[] GetTeamAreaIterations(ITeamRepository repository, String teamAreaUUID, Boolean includeArchive, IProgressMonitor monitor);

    }
}
