/*
 * Keeps one shared client that tracks which project areas are connected and fetches project areas,
 * team areas, contributors, development lines and iterations from a repository through
 * ProcessClientProxy.DefaultInstance. Remote results arrive as DTOs and are wrapped in working
 * copies: project areas are sorted by name, and team areas are linked into a parent/child tree and
 * cached on each project area's teamAreas list. Connect, disconnect and refresh calls update the
 * ConnectedProjectAreaRegistry and then raise events on ProcessEventMediator.DefaultInstance. The
 * instance also listens for repository login, logout and removal events, so registered project
 * areas follow their repository's state. Most fetch methods declare 120 units of progress, report
 * 10 at the start, and report 10 more and call Done in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;

using com.ibm.team.repository;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.process.common;
using com.ibm.team.process.common.events;
using com.ibm.team.process.client.resources;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.vs.@internal.service.dto;
using com.ibm.team.process.common.wrapper;

namespace com.ibm.team.process.client.internalimpl
{
    /// <summary>
    /// One instance is created lazily and shared. It owns the registry of connected project areas
    /// and is the only subscriber this class adds to repository events.
    /// </summary>
    public class ProcessClient : com.ibm.team.process.client.IProcessClient
    {
        /// <summary>
        /// GetInstance and DefaultInstance share this lock, so concurrent first calls still create
        /// only one ProcessClient.
        /// </summary>
        private static Object createLock = new Object();
        private static ProcessClient instance;

        private ConnectedProjectAreaRegistry registry;

        /// <summary>
        /// Creates the instance under the lock on first use. Reading instance after the lock is
        /// fine because no shown code assigns it anywhere else.
        /// </summary>
        public static com.ibm.team.process.client.IProcessClient GetInstance()
        {
            lock (createLock)
            {
                if (instance == null)
                {
                    instance = new ProcessClient();
                }
            }
            return instance;
        }

        /// <summary>
        /// Same lazy creation as GetInstance, exposed as a property; both paths return the same
        /// object.
        /// </summary>
        public static IProcessClient DefaultInstance
        {
            get
            {
                lock (createLock)
                {
                    if (instance == null)
                    {
                        instance = new ProcessClient();
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// Field initializers run before the constructor body, so the repository client is fetched
        /// when the singleton is first built.
        /// </summary>
        private ITeamRepositoryClient teamRepositoryClient = TeamPlatform.GetTeamRepositoryClient();

        /// <summary>
        /// The constructor is private, so only GetInstance or DefaultInstance can run it, and each
        /// event handler is attached once.
        /// </summary>
        private ProcessClient()
        {
            // Listen to events from repository client
            TeamPlatform.GetTeamRepositoryEventMediator().RepositoryLoggedOut += this.OnRepositoryLoggedOut;
            TeamPlatform.GetTeamRepositoryEventMediator().RepositoryLoggedIn += this.OnRepositoryLoggedIn;
            TeamPlatform.GetTeamRepositoryEventMediator().RepositoryRemoved += this.OnRepositoryRemoved;

            // The registry receives a reference back to this client. The event handlers below use
            // the registry, so it must be set before any repository event is handled.
            this.registry = new ConnectedProjectAreaRegistry(this);
        }

        /// <summary>
        /// Returns the registry's list as is, with both logged-in and logged-out project areas.
        /// </summary>
        public List<ProjectAreaWorkingCopy> GetConnectedProjectAreas()
        {
            List<ProjectAreaWorkingCopy> projects = this.registry.GetProjectAreas();
            return projects;
        }

        /// <summary>
        /// Keeps only the project areas whose Parent repository RepositoryComparer considers equal
        /// to selectedRepository. The result is a new list, and the registry is not changed.
        /// </summary>
        public List<ProjectAreaWorkingCopy> GetConnectedProjectAreas(ITeamRepository selectedRepository)
        {
            List<ProjectAreaWorkingCopy> projects = this.registry.GetProjectAreas();
            List<ProjectAreaWorkingCopy> connectedProjects = new List<ProjectAreaWorkingCopy>();

            foreach (var project in projects)
            {
                if (new RepositoryComparer().Equals(project.Parent, selectedRepository))
                {
                    connectedProjects.Add(project);
                }
            }

            return connectedProjects;
        }

        /// <summary>
        /// Filters the connected list down to areas whose State is LOGGED_IN; logged-out areas of a
        /// closed repository are left out.
        /// </summary>
        public List<ProjectAreaWorkingCopy> GetLoggedInProjectAreas()
        {
            List<ProjectAreaWorkingCopy> all = this.GetConnectedProjectAreas();
            List<ProjectAreaWorkingCopy> allLoggedIn = new List<ProjectAreaWorkingCopy>();
            foreach (ProjectAreaWorkingCopy project in all)
            {
                if (project.State == ProjectAreaState.LOGGED_IN)
                {
                    allLoggedIn.Add(project);
                }
            }

            return allLoggedIn;
        }

        /// <summary>
        /// Each area is marked LOGGED_IN before it is registered. Two events are raised once for
        /// the whole list, connected first and then logged in. An empty list still raises both
        /// events.
        /// </summary>
        public void ConnectProjectAreas(List<ProjectAreaWorkingCopy> projectAreas)
        {
            foreach (ProjectAreaWorkingCopy projectArea in projectAreas)
            {
                projectArea.State = ProjectAreaState.LOGGED_IN;
                this.registry.AddProjectArea(projectArea);
            }

            ProcessEventMediator.DefaultInstance.RaiseProjectAreasConnected(new ProjectAreaOperationEventArgs(projectAreas));
            ProcessEventMediator.DefaultInstance.RaiseProjectAreasLoggedIn(new ProjectAreaOperationEventArgs(projectAreas));
        }

        /// <summary>
        /// Removes each area from the registry and then raises one disconnected event for the whole
        /// list. The working copies themselves are not modified.
        /// </summary>
        public void DisconnectProjectAreas(List<ProjectAreaWorkingCopy> projectAreas)
        {
            foreach (ProjectAreaWorkingCopy projectArea in projectAreas)
            {
                this.registry.RemoveProjectArea(projectArea);
            }

            ProcessEventMediator.DefaultInstance.RaiseProjectAreasDisconnected(new ProjectAreaOperationEventArgs(projectAreas));
        }

        /// <summary>
        /// Defaults to hiding archived project areas and not restricting the result to archived
        /// ones.
        /// </summary>
        public List<ProjectAreaWorkingCopy> GetAllProjectAreas(ITeamRepository repository,
            IProgressMonitor monitor)
        {
            return GetAllProjectAreas(repository, true, false, monitor);
        }

        public List<ProjectAreaWorkingCopy> GetAllProjectAreas(ITeamRepository repository, bool hideArchivedProjects,
            IProgressMonitor monitor)
        {
            return GetAllProjectAreas(repository, hideArchivedProjects, false, monitor);
        }
        
        /// <summary>
        /// Each returned working copy is new and marked LOGGED_IN; none is added to the registry.
        /// Progress reports 10 units, 75 after the remote call, and 10 in the finally block. The
        /// finally block runs even when the repository check throws.
        /// </summary>
        public List<ProjectAreaWorkingCopy> GetAllProjectAreas(ITeamRepository repository, bool hideArchivedProjects,
            bool onlyArchivedProjects, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, ProcessClientResources.FETCHING_PROJECT_AREAS_MESSAGE, 120);
            try
            {
                // 10% of the work done
                monitor.Worked(10);

                // The check comes after BeginWork, so the finally block still completes the
                // monitor when it throws.
                if (repository == null)
                {
                    throw new TeamRepositoryException(ProcessClientResources.INVALID_REPOSITORY_FOR_PROJECT_AREA);
                }

                List<ProjectAreaWorkingCopy> allProjectAreas = null;
                ProjectAreaDTO[] list = ProcessClientProxy.DefaultInstance.GetAllProjectAreas(repository, hideArchivedProjects, onlyArchivedProjects);

                // 75% of the work done
                monitor.Worked(75);

                allProjectAreas = new List<ProjectAreaWorkingCopy>();
                for (int i = 0; i < list.Length; i++)
                {
                    ProjectAreaWorkingCopy area = new ProjectAreaWorkingCopy(repository, list[i], ProjectAreaState.LOGGED_IN);
                    allProjectAreas.Add(area);
                }
                // Sort the project areas
                allProjectAreas.Sort(delegate(ProjectAreaWorkingCopy p1, ProjectAreaWorkingCopy p2) { return p1.DTO.Name.CompareTo(p2.DTO.Name); });

                return allProjectAreas;
            }
            finally
            {
                // 100% of the work done
                monitor.Worked(10);
                monitor.Done();
            }
        }

        /// <summary>
        /// Passes refresh as true, so the connected-area cache is skipped and the server is always
        /// queried.
        /// </summary>
        public ProjectAreaWorkingCopy GetProjectAreaByUUID(ITeamRepository repository, string strUUID, 
            IProgressMonitor monitor)
        {
            return GetProjectAreaByUUID(repository, strUUID, true, monitor);
        }


        /// <summary>
        /// When refresh is false, the connected areas of this repository are searched first by
        /// exact string match on DTO.ItemId, and a hit returns the registered instance. A miss, or
        /// refresh set to true, queries the server and returns a new LOGGED_IN copy that is not
        /// registered.
        /// </summary>
        public ProjectAreaWorkingCopy GetProjectAreaByUUID(ITeamRepository repository, string strUUID, bool refresh,
            IProgressMonitor monitor)
        {
            // The cache lookup runs before the repository and UUID checks below, so those checks
            // apply only on the server path.
            if (!refresh)
            {
                List<ProjectAreaWorkingCopy> connectedPAs = GetConnectedProjectAreas(repository);

                foreach (ProjectAreaWorkingCopy pa in connectedPAs)
                {
                    if (pa.DTO.ItemId.Equals(strUUID))
                    {
                        return pa;
                    }
                }
            }

            monitor = ProgressMonitorUtil.BeginWork(monitor, ProcessClientResources.FETCHING_PROJECT_AREA_UUID_MESSAGE, 120);
            try
            {
                // 10% of the work done
                monitor.Worked(10);

                if (repository == null)
                {
                    throw new TeamRepositoryException(ProcessClientResources.INVALID_REPOSITORY_FOR_PROJECT_AREA);
                }

                if (strUUID == null)
                {
                    throw new TeamRepositoryException(ProcessClientResources.INVALID_PROJECT_AREA_ID);
                }

                ProjectAreaDTO list = ProcessClientProxy.DefaultInstance.GetProjectAreaByUUID(repository, strUUID);

                // The proxy may return null for an unknown UUID. That case is turned into a
                // TeamRepositoryException, so callers never receive null from this method.
                if (list != null)
                {
                    ProjectAreaWorkingCopy area = new ProjectAreaWorkingCopy(repository, list, ProjectAreaState.LOGGED_IN);
                    return area;
                }
                else
                {
                    throw new TeamRepositoryException(ProcessClientResources.INVALID_REPOSITORY_FOR_PROJECT_AREA);
                }

            }
            finally
            {
                // 100% of the work done
                monitor.Worked(10);
                monitor.Done();
            }
        }

        /// <summary>
        /// Searches the connected areas of this repository first, checking their team areas, which
        /// uses each area's team-area cache. If nothing is connected, all 100 units go to a full
        /// server search. If the connected search finds nothing, the server search gets the
        /// remaining 50. Returns null when no project area contains the team area.
        /// </summary>
        public ProjectAreaWorkingCopy GetProjectAreaForTeamArea(
            ITeamRepository repository,
            String teamAreaId,
            IProgressMonitor monitor)
        {
            List<ProjectAreaWorkingCopy> allProjectAreas = GetConnectedProjectAreas(repository);

            monitor = ProgressMonitorUtil.BeginWork(monitor,
                ProcessClientResources.FETCHING_TEAM_AREAS_MESSAGE, 120);
            try
            {
                // 10% of the work done
                monitor.Worked(10);

                // With no connected areas there is nothing to search locally, so the server search
                // gets the whole 100-unit share.
                if (allProjectAreas.Count == 0)
                    return FetchProjectAreaForTeamArea(repository, teamAreaId,
                                                  new SubProgressMonitor(monitor, 100));

                var pa = GetConnectedProjectAreaForTeamArea(allProjectAreas, 
                                             teamAreaId, 
                                             new SubProgressMonitor(monitor, 50));
                if (pa == null)
                    return FetchProjectAreaForTeamArea(repository, teamAreaId,
                                                  new SubProgressMonitor(monitor, 50));
                return pa;
            }
            finally
            {
                monitor.Done();
            }
        }




        /// <summary>
        /// Declares one unit per project area plus 10: 5 at the start and 5 in finally. For
        /// example, 3 areas give a scale of 13. The outer loop stops at the first project area
        /// whose team areas include teamAreaId, so later areas are not loaded.
        /// </summary>
        private ProjectAreaWorkingCopy GetConnectedProjectAreaForTeamArea(
             List<ProjectAreaWorkingCopy> allProjectAreas,
             String teamAreaId,
             IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor,
                ProcessClientResources.FETCHING_TEAM_AREAS_MESSAGE, allProjectAreas.Count + 10);
            try
            {
                monitor.Worked(5);
                ProjectAreaWorkingCopy projectAreaForTeamArea = null;
                foreach (ProjectAreaWorkingCopy projectArea in allProjectAreas)
                {
                    // Each project area gets one unit, so loading its team areas is reported as a
                    // single step of this scan.
                    SubProgressMonitor subMonitor = new SubProgressMonitor(monitor, 1);
                    List<TeamAreaWorkingCopy> allTeamAreas = GetTeamAreasForProjectArea(projectArea, subMonitor);
                    foreach (TeamAreaWorkingCopy area in allTeamAreas)
                    {
                        // Uses a case-sensitive string match on ItemId. The inner break only
                        // leaves the team-area loop, so the check below ends the outer loop.
                        if (area.ItemId.Equals(teamAreaId))
                        {
                            projectAreaForTeamArea = projectArea;
                            break;
                        }
                    }
                    if (projectAreaForTeamArea != null)
                    {
                        break;
                    }
                }
                return projectAreaForTeamArea;
            }
            finally
            {
                // 100% of the work done
                monitor.Worked(5);
                monitor.Done();
            }
        }

        /// <summary>
        /// Fetches every non-archived project area from the server and loads each one's team areas
        /// until one contains teamAreaId. These copies are new, with empty teamAreas caches, so
        /// each examined area loads its hierarchy from the server. Returns null if none matches.
        /// </summary>
        public ProjectAreaWorkingCopy FetchProjectAreaForTeamArea(
         ITeamRepository repository,
         String teamAreaId,
         IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor,
                ProcessClientResources.FETCHING_PROJECT_AREAS_MESSAGE, 120);
            try
            {
                // 10% of the work done
                monitor.Worked(10);
                List<ProjectAreaWorkingCopy> allProjectAreas = GetAllProjectAreas(repository, new SubProgressMonitor(monitor, 50));

                // This 50-unit share is split evenly across the project areas in the loop below.
                IProgressMonitor subMonitor = new SubProgressMonitor(monitor, 50);
                ProjectAreaWorkingCopy projectAreaForTeamArea = null;
                foreach (ProjectAreaWorkingCopy projectArea in allProjectAreas)
                {
                    List<TeamAreaWorkingCopy> allTeamAreas = GetTeamAreasForProjectArea(projectArea,
                                                               new SubProgressMonitor(subMonitor,
                                                                   50 / allProjectAreas.Count));
                    foreach (TeamAreaWorkingCopy area in allTeamAreas)
                    {
                        if (area.ItemId.Equals(teamAreaId))
                        {
                            projectAreaForTeamArea = projectArea;
                            break;
                        }
                    }
                    if (projectAreaForTeamArea != null)
                    {
                        break;
                    }
                }
                return projectAreaForTeamArea;
            }
            finally
            {
                // 100% of the work done
                monitor.Worked(10);
                monitor.Done();
            }
        }

        /// <summary>
        /// Returns the team areas cached on projectArea when the cache is non-empty. Otherwise it
        /// loads the process hierarchy from the server, flattens it and stores it in the cache. An
        /// empty result is not cached, so a project area without team areas queries the server on
        /// every call.
        /// </summary>
        public List<TeamAreaWorkingCopy> GetTeamAreasForProjectArea(ProjectAreaWorkingCopy projectArea,
                   IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor,
                  ProcessClientResources.FETCHING_TEAM_AREAS_MESSAGE, 120);
            try
            {

                // 10% of the work done
                monitor.Worked(10);

                if (projectArea == null)
                {
                    throw new TeamRepositoryException(ProcessClientResources.INVALID_PROJECT_AREA_FOR_TEAM_AREA);
                }

                // Returns the cache list object itself, so changes a caller makes to it change the
                // cache too.
                if (projectArea.teamAreas.Count != 0)
                {
                    return projectArea.teamAreas;
                }

                ITeamRepository repository = projectArea.Parent;
                ProcessAreaDTO projectAreaDTO = ProcessClientProxy.DefaultInstance.GetProjectHierarchy(repository, projectArea.DTO.ItemId);




                // 75% of the work done
                monitor.Worked(75);
                // The hierarchy DTO is the project area itself; only its descendants become
                // TeamAreaWorkingCopy entries. The monitor is passed down but the recursion
                // reports no work on it.
                List<TeamAreaWorkingCopy> allTeamAreas = GetAllTeamAreas(projectArea, projectAreaDTO, monitor);

                if (allTeamAreas.Count != 0)
                {
                    // The cache gets copies of the references in allTeamAreas, so the list
                    // returned by this call is a different object from projectArea.teamAreas.
                    projectArea.teamAreas.AddRange(allTeamAreas);
                }

                return allTeamAreas;
            }
            finally
            {
                // 100% of the work done
                monitor.Worked(10);
                monitor.Done();
            }
        }

        /// <summary>
        /// Recursively flattens processArea's descendants. Each child is added, then all of its
        /// descendants. Descendants whose ParentTeamArea is still null are exactly this child's
        /// direct children, because deeper ones were linked in the recursive call. For example,
        /// child A with child B gives [A, B] with B.ParentTeamArea set to A. Direct children of
        /// processArea keep a null parent.
        /// </summary>
        private List<TeamAreaWorkingCopy> GetAllTeamAreas(ProjectAreaWorkingCopy projectArea, ProcessAreaDTO processArea, IProgressMonitor monitor)
        {
            ProcessAreaDTO[] children = processArea.Children;
            List<TeamAreaWorkingCopy> allTeamAreas = new List<TeamAreaWorkingCopy>();
            if (children != null)
            {
                for (int i = 0; i < children.Length; i++)
                {
                    TeamAreaWorkingCopy area = new TeamAreaWorkingCopy(projectArea, children[i].ItemId, children[i].Name);
                    allTeamAreas.Add(area);
                    List<TeamAreaWorkingCopy> childrenAreas = GetAllTeamAreas(projectArea, children[i], monitor);
                    allTeamAreas.AddRange(childrenAreas);
                    foreach (TeamAreaWorkingCopy childArea in childrenAreas)
                    {
                        // The null check keeps grandchildren attached to the parent set at the
                        // lower level instead of to this area.
                        if (childArea.ParentTeamArea == null)
                        {
                            childArea.ParentTeamArea = area;
                            area.AddChild(childArea);
                        }
                    }
                }
            }
            // Sort the team areas here
            allTeamAreas.Sort(delegate(TeamAreaWorkingCopy p1, TeamAreaWorkingCopy p2) { return p1.Name.CompareTo(p2.Name); });
            return allTeamAreas;
        }

        /// <summary>
        /// Returns only the top-level team areas, those with no ParentTeamArea. Deeper areas are
        /// reachable through the children added by GetAllTeamAreas.
        /// </summary>
        public List<TeamAreaWorkingCopy> GetTeamAreaHierarchyForProjectArea(
              ProjectAreaWorkingCopy projectArea,
              IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor,
                  ProcessClientResources.FETCHING_TEAM_AREA_HIERARCHY_MESSAGE, 120);
            try
            {
                // 10% of the work done
                monitor.Worked(10);

                // Goes through the team-area cache, so repeated calls for the same project area do
                // not hit the server once team areas exist.
                List<TeamAreaWorkingCopy> teamAreas = GetTeamAreasForProjectArea(projectArea, monitor);
                List<TeamAreaWorkingCopy> returnTeamAreas = new List<TeamAreaWorkingCopy>();
                foreach (TeamAreaWorkingCopy teamArea in teamAreas)
                {
                    if (teamArea.ParentTeamArea == null)
                    {
                        returnTeamAreas.Add(teamArea);
                    }
                }
                return returnTeamAreas;
            }
            finally
            {
                // 100% of the work done
                monitor.Worked(10);
                monitor.Done();
            }
        }

        /// <summary>
        /// Returns the direct children of teamArea by comparing each area's ParentTeamArea.ItemId
        /// with teamArea.ItemId in the flat list of the owning project area (teamArea.Parent).
        /// Grandchildren are not included.
        /// </summary>
        public List<TeamAreaWorkingCopy> GetTeamAreaHierarchyForTeamArea(TeamAreaWorkingCopy teamArea,
              IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor,
                  ProcessClientResources.FETCHING_TEAM_AREA_HIERARCHY_MESSAGE, 120);
            try
            {
                // 10% of the work done
                monitor.Worked(10);

                List<TeamAreaWorkingCopy> teamAreas = GetTeamAreasForProjectArea(teamArea.Parent, monitor);
                List<TeamAreaWorkingCopy> returnTeamAreas = new List<TeamAreaWorkingCopy>();
                foreach (TeamAreaWorkingCopy area in teamAreas)
                {
                    if (area.ParentTeamArea != null && area.ParentTeamArea.ItemId.Equals(teamArea.ItemId))
                    {
                        returnTeamAreas.Add(area);
                    }
                }
                return returnTeamAreas;
            }
            finally
            {
                // 100% of the work done
                monitor.Worked(10);
                monitor.Done();
            }

        }

        /// <summary>
        /// Returns the proxy result unchanged, which may be null. Callers such as
        /// GetContributorsForTeamArea must check it.
        /// </summary>
        public TeamAreaDTO GetTeamAreaByUUID(ITeamRepository repository, string strUUID, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, ProcessClientResources.FETCHING_TEAM_AREA_BY_UUID_MESSAGE, 120);
            try
            {
                // 10% of the work done
                monitor.Worked(10);

                if (repository == null)
                {
                    throw new TeamRepositoryException(ProcessClientResources.INVALID_REPOSITORY_FOR_TEAM_AREA);
                }

                if (strUUID == null)
                {
                    throw new TeamRepositoryException(ProcessClientResources.INVALID_TEAM_AREA_ID);
                }

                TeamAreaDTO list = ProcessClientProxy.DefaultInstance.GetTeamAreaByUUID(repository, strUUID);

                return list;
            }
            finally
            {
                // 100% of the work done
                monitor.Worked(10);
                monitor.Done();
            }
        }

        /// <summary>
        /// Looks up the team area on the server and maps its Members. A null lookup result is
        /// turned into a TeamRepositoryException with the team-area-id message.
        /// </summary>
        public List<ContributorWorkingCopy> GetContributorsForTeamArea(ITeamRepository repository, string strUUID, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, ProcessClientResources.FETCHING_CONTRIBUTORS, 120);
            try
            {
                monitor.Worked(10);
                TeamAreaDTO teamArea = GetTeamAreaByUUID(repository, strUUID, new SubProgressMonitor(monitor, 100));
                if (teamArea == null)
                {
                    throw new TeamRepositoryException(ProcessClientResources.INVALID_TEAM_AREA_ID);
                }
                // TeamAreaDTO is passed where a ProcessAreaDTO is expected, so the same member
                // mapping serves team and project areas.
                return GetMembers(teamArea, repository);
            }
            finally
            {
                monitor.Worked(10);
                monitor.Done();
            }
        }

        /// <summary>
        /// Uses GetProjectAreaByUUID with refresh set to true, so the project area always comes
        /// from the server, and an unknown UUID surfaces as that method's TeamRepositoryException.
        /// </summary>
        public List<ContributorWorkingCopy> GetContributorsForProjectAea(ITeamRepository repository, string strUUID, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, ProcessClientResources.FETCHING_CONTRIBUTORS, 120);
            try
            {
                monitor.Worked(10);
                ProjectAreaWorkingCopy projectArea = GetProjectAreaByUUID(repository, strUUID, new SubProgressMonitor(monitor, 100));
                return GetMembers(projectArea.DTO, repository);
            }
            finally
            {
                monitor.Worked(10);
                monitor.Done();
            }
        }

        /// <summary>
        /// Copies each member's id, user id, name, email and archived flag into a new
        /// ContributorWorkingCopy. ProcessAreas is left unset here. A null Members array yields an
        /// empty list.
        /// </summary>
        private List<ContributorWorkingCopy> GetMembers(ProcessAreaDTO processArea, ITeamRepository repository)
        {
            List<ContributorWorkingCopy> members = new List<ContributorWorkingCopy>();
            if (processArea.Members != null)
            {
                foreach (ContributorDTO cDTO in processArea.Members)
                {
                    members.Add(new ContributorWorkingCopy(cDTO.ItemId, repository)
                    {
                        UserId = cDTO.UserId, Name = cDTO.Name, EmailAddress = cDTO.EmailAddress, Archived = cDTO.Archived
                    });
                }
            }
            return members;
        }

        /// <summary>
        /// Does a linear scan of the registry with ProjectAreaComparer and returns on the first
        /// match. An empty registry yields false.
        /// </summary>
        public bool IsProjectAreaConnected(ProjectAreaWorkingCopy projectArea)
        {
            List<ProjectAreaWorkingCopy> connectedProjectAreas = this.registry.GetProjectAreas();
            bool connected = false;
            foreach (ProjectAreaWorkingCopy project in connectedProjectAreas)
            {
                if (new ProjectAreaComparer().Equals(project, projectArea))
                {
                    connected = true;
                    break;
                }
            }
            return connected;
        }

        /// <summary>
        /// Declares 1100 units: 50 at the start, 800 after the remote query and 50 in finally. The
        /// result is built outside the try, so it is returned only when no exception escaped. Only
        /// ContributorDTO items are converted, and any other result element is skipped.
        /// </summary>
        private List<ContributorWorkingCopy> GetContributors(string searchTerm,
                                               ContributorSearchField searchField,
                                               int? pageNum, int? pageSize,
                                               bool hideAdminGuest,
                                               bool hideUnassigned,
                                               bool hideArchivedUsers, string filterOutUsers,
                                               ITeamRepository repository,
                                               IProgressMonitor monitor)
        {

            monitor = ProgressMonitorUtil.BeginWork(monitor,
                ProcessClientResources.FETCHING_CONTRIBUTORS, 1100);

            List<ContributorWorkingCopy> contributorsToReturn = new List<ContributorWorkingCopy>();

            try
            {
                monitor.Worked(50);

                if (repository == null)
                {
                    throw new TeamRepositoryException(ProcessClientResources.INVALID_REPOSITORY_FOR_FETCHING_CONTRIBUTORS);
                }

                // A null queryString, used for ALL and for any unlisted enum value, is passed to
                // the proxy without a field name.
                string queryString = null;
                switch (searchField)
                {
                    case ContributorSearchField.USERNAME:
                        queryString = "name";
                        break;
                    case ContributorSearchField.USERID:
                        queryString = "userId";
                        break;
                    case ContributorSearchField.EMAIL:
                        queryString = "emailaddress";
                        break;
                    case ContributorSearchField.ALL:
                        queryString = null;
                        break;

                }

                // searchTerm must be non-null because Contains is called on it. User wildcards are
                // mapped: '*' becomes '%' and '?' becomes '_'.
                if (searchTerm.Contains("*"))
                {
                    searchTerm = searchTerm.Replace("*", "%");
                }

                if (searchTerm.Contains("?"))
                {
                    searchTerm = searchTerm.Replace("?", "_");
                }

                //Add wildcards
                searchTerm = "%" + searchTerm + "%";

                ResultSetDTO rSetDTO = ProcessClientProxy.DefaultInstance.getContributors(searchTerm, queryString,
                                                                                          pageNum, pageSize,
                                                                                          hideAdminGuest, hideUnassigned, hideArchivedUsers, filterOutUsers,
                                                                                          repository);

                // 75% of the work done
                monitor.Worked(800);

                // A null result set or a Count of 0 leaves the list empty without reading
                // Elements.
                if (rSetDTO != null && rSetDTO.Count > 0)
                {
                    foreach (RepoItemDTO item in rSetDTO.Elements)
                    {
                        if (item is ContributorDTO)
                        {
                            ContributorDTO cDTO = (ContributorDTO)item;
                            ContributorWorkingCopy cWorkingCopy = new ContributorWorkingCopy(cDTO.ItemId, repository);
                            cWorkingCopy.UserId = cDTO.UserId;
                            cWorkingCopy.Name = cDTO.Name;
                            cWorkingCopy.EmailAddress = cDTO.EmailAddress;
                            cWorkingCopy.Archived = cDTO.Archived;

                            // ProcessAreas is always assigned, as an empty list when the DTO has
                            // none. Each entry carries only an id and a name.
                            List<ProcessAreaWorkingCopy> paList = new List<ProcessAreaWorkingCopy>();
                            if (cDTO.ProcessAreas != null && cDTO.ProcessAreas.Length > 0)
                            {
                                foreach (ProcessAreaDTO paDTO in cDTO.ProcessAreas)
                                {
                                    ProcessAreaWorkingCopy paWorkingCopy = new ProcessAreaWorkingCopy(paDTO.ItemId, repository);
                                    paWorkingCopy.Name = paDTO.Name;
                                    paList.Add(paWorkingCopy);
                                }
                            }
                            cWorkingCopy.ProcessAreas = paList;

                            contributorsToReturn.Add(cWorkingCopy);
                        }
                    }
                }
            }
            finally
            {
                // 100% of the work done
                monitor.Worked(50);
                monitor.Done();
            }

            return contributorsToReturn;
        }

        /// <summary>
        /// Requests the first page with no page number and a page size of 250.
        /// </summary>
        public List<ContributorWorkingCopy> GetContributors(string searchTerm,
                                                                ContributorSearchField searchField,
                                                                bool hideAdminGuest,
                                                                bool hideUnassigned,
                                                                bool hideArchivedUsers, string filterOutUsers,
                                                                ITeamRepository repository,
                                                                IProgressMonitor monitor)
        {
            return GetContributors(searchTerm, searchField, null, 250,
                                   hideAdminGuest, hideUnassigned, hideArchivedUsers, filterOutUsers, repository, monitor);
        }

        /// <summary>
        /// Each area is re-fetched from the server, replaced in the registry, and has its team-area
        /// cache reloaded. An area that fails with TeamRepositoryException is traced and skipped.
        /// One refreshed event is raised with only the areas that succeeded, and it is raised even
        /// when that list is empty.
        /// </summary>
        public void RefreshProjectAreas(
                       List<ProjectAreaWorkingCopy> projectAreas,
                       IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor,
                  ProcessClientResources.REFRESHING_PROJECT_AREA, 120);
            try
            {
                // 10% of the work done
                monitor.Worked(10);
                List<ProjectAreaWorkingCopy> refreshedProjectAreas = new List<ProjectAreaWorkingCopy>();
                foreach (ProjectAreaWorkingCopy projectArea in projectAreas)
                {

                    // Each area's share of the 100 units uses integer division. For example, 3
                    // areas get 33 each.
                    SubProgressMonitor subMonitor =
                           new SubProgressMonitor(monitor, 100 / projectAreas.Count);
                    // Each area's 100 units split 30 for re-fetching and 70 for reloading team
                    // areas. The inner finally completes the per-area monitor even when the area
                    // fails.
                    IProgressMonitor subMonitor2 = ProgressMonitorUtil.BeginWork(subMonitor,
                         ProcessClientResources.REFRESHING_PROJECT_AREA, 100);
                    try
                    {
                        try
                        {
                            // refresh defaults to true here, so the registered copy is not
                            // returned from the cache.
                            ProjectAreaWorkingCopy refreshedProjectArea =
                            GetProjectAreaByUUID(projectArea.Parent, projectArea.DTO.ItemId,
                                                 new SubProgressMonitor(subMonitor2, 30));
                            // replace the refreshed copy in the registry
                            ProjectAreaWorkingCopy addedPA = this.registry.UpdateProjectAreaInRegistry(refreshedProjectArea);
                            // If the registry returns null, GetTeamAreasForProjectArea throws
                            // TeamRepositoryException for the null project area. The catch below
                            // traces it, so null never reaches refreshedProjectAreas.
                            if (addedPA != null)
                            {
                                // Clearing the cache forces GetTeamAreasForProjectArea to reload
                                // from the server, because it uses the cache only when it is
                                // non-empty.
                                addedPA.teamAreas.Clear();
                            }
                            // Get Team Areas as well for the refreshed copy
                            GetTeamAreasForProjectArea(addedPA, new SubProgressMonitor(subMonitor2, 70));
                            refreshedProjectAreas.Add(addedPA);
                        }
                        catch (TeamRepositoryException)
                        {
                            // Only TeamRepositoryException is caught. Any other exception leaves
                            // the loop and skips the refreshed event.
                            RTCTrace.Msg(TraceLevel.Error, "Could not refresh project area with name " + projectArea.DisplayName + ", and UUID " +
                                projectArea.DTO.ItemId + ", possibly old preference data.");
                        }
                    }
                    finally
                    {
                        subMonitor2.Done();
                    }
                }
                ProcessEventMediator.DefaultInstance.RaiseProjectAreasRefreshed(new ProjectAreaOperationEventArgs(refreshedProjectAreas));
            }
            finally
            {
                // 100% of the work done
                monitor.Worked(10);
                monitor.Done();
            }
        }

        /// <summary>
        /// Each top-level process area returned for the user is treated as a project area. It is
        /// not included itself, but its ItemId tags every descendant. Descendants come back in
        /// depth-first preorder, unsorted and not cached. A null proxy result yields an empty list.
        /// </summary>
        public List<TeamAreaWrapper> GetProcessAreasForUser(ITeamRepository repository, string userID)
        {
            com.ibm.team.vs.@internal.service.dto.ProcessAreaDTO[] pAreas = ProcessClientProxy.DefaultInstance.GetProcessAreasForUser(repository, userID);
            List<TeamAreaWrapper> allTeamAreas = new List<TeamAreaWrapper>();

            if (pAreas != null)
            {
                string repoURI = repository.ConnectionInfo.RepositoryURI;
                foreach (ProcessAreaDTO processArea in pAreas)
                {
                    if (processArea.Children != null)
                    {
                        foreach (ProcessAreaDTO childArea in processArea.Children)
                        {
                            allTeamAreas.AddRange(GetAllTeamAreas(childArea, repoURI, processArea.ItemId));
                        }
                    }
                }
            }
            return allTeamAreas;
        }

        /// <summary>
        /// Adds processDTO, then its descendants recursively in preorder. For example, T1 with
        /// child T2 gives [T1, T2], both tagged with the same projectAreaId and repoURI. A null
        /// processDTO adds nothing.
        /// </summary>
        private List<TeamAreaWrapper> GetAllTeamAreas(ProcessAreaDTO processDTO, string repoURI, string projectAreaId)
        {
            List<TeamAreaWrapper> retVal = new List<TeamAreaWrapper>();

            if (processDTO != null)
            {
                retVal.Add(new TeamAreaWrapper(repoURI, processDTO.Name, processDTO.ItemId, projectAreaId));

                if (processDTO.Children != null)
                {
                    foreach (ProcessAreaDTO child in processDTO.Children)
                    {
                        retVal.AddRange(GetAllTeamAreas(child, repoURI, projectAreaId));
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Reports 10 of 100 units before the proxy call. Done in finally completes the monitor
        /// whether or not the call succeeds. The DTO array is returned as the proxy gives it.
        /// </summary>
        public DevelopmentLineDTO[] GetProjectDevLines(ITeamRepository repository, string paUUID, bool includeArchive, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, string.Empty, 100);
            try
            {
                monitor.Worked(10);

                DevelopmentLineDTO[] dtos = ProcessClientProxy.DefaultInstance.GetDevLinesForProjectArea(repository, paUUID, includeArchive);

                return dtos;
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Same progress pattern as GetProjectDevLines; iterations are looked up by development
        /// line UUID.
        /// </summary>
        public IterationDTO[] GetDevLineIterations(ITeamRepository repository, string devLineUUID, bool includeArchive, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, string.Empty, 100);
            try
            {
                monitor.Worked(10);

                IterationDTO[] dtos = ProcessClientProxy.DefaultInstance.GetIterationsForDevLines(repository, devLineUUID, includeArchive);

                return dtos;
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Same progress pattern, with iterations looked up by team area UUID.
        /// </summary>
        public IterationDTO[] GetTeamAreaIterations(ITeamRepository repository, string teamAreaUUID, bool includeArchive, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, string.Empty, 100);
            try
            {
                monitor.Worked(10);

                IterationDTO[] dtos = ProcessClientProxy.DefaultInstance.GetIterationsForTeamArea(repository, teamAreaUUID, includeArchive);

                return dtos;
            }
            finally
            {
                monitor.Done();
            }
        }
        #region Event handling methods

        /// <summary>
        /// Drops every registered project area of the removed repository and raises a disconnected
        /// event with them, even when the list is empty.
        /// </summary>
        void OnRepositoryRemoved(object sender, RepositoryOperationEventArgs e)
        {
            ITeamRepository repository = e.repository;
            List<ProjectAreaWorkingCopy> projectAreas = this.registry.RemoveProjectAreas(repository);
            ProcessEventMediator.DefaultInstance.RaiseProjectAreasDisconnected(new ProjectAreaOperationEventArgs(projectAreas));
        }

        /// <summary>
        /// Project areas are marked logged out only when the repository reaches
        /// AUTHETICATED_AFTER_CLOSED. Any other state leaves the registry and events untouched.
        /// </summary>
        void OnRepositoryLoggedOut(object sender, RepositoryOperationEventArgs e)
        {
            ITeamRepository repository = e.repository;

            if (repository.State == TeamRepositoryState.AUTHETICATED_AFTER_CLOSED)
            {
                List<ProjectAreaWorkingCopy> projectAreas = this.registry.LogOutProjectAreas(repository);
                ProcessEventMediator.DefaultInstance.RaiseProjectAreasLoggedOut(new ProjectAreaOperationEventArgs(projectAreas));
            }
        }

        /// <summary>
        /// Only the AUTHENTICATED state logs the repository's registered areas back in. The
        /// logged-in event is raised only when at least one area was affected.
        /// </summary>
        void OnRepositoryLoggedIn(object sender, RepositoryOperationEventArgs e)
        {
            ITeamRepository repository = e.repository;

            if (e.repository.State == TeamRepositoryState.AUTHENTICATED)
            {
                List<ProjectAreaWorkingCopy> projectAreas = this.registry.LogInProjectAreas(repository);
                if (projectAreas != null && projectAreas.Count > 0)
                {
                    ProcessEventMediator.DefaultInstance.RaiseProjectAreasLoggedIn(new ProjectAreaOperationEventArgs(projectAreas));
                }
            }
        }

        #endregion // Event handling methods
    }
}
