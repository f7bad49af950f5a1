/*
 * Keeps the client's list of project areas in memory and mirrors each addition, change and removal
 * to a ProcessPreferencesPersistenceManager, saving after every change. Construction loads the
 * persisted areas and refreshes each one from its repository when that repository is connected,
 * raising connected and logged-in events. Areas are matched by ProjectAreaComparer and grouped by
 * repository through RepositoryComparer. The log-in and log-out methods change state on the cached
 * objects, so callers keep the same instances, and only log-in persists the refreshed data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.ibm.team.process.client.internalimpl;
using com.ibm.team.process.common;
using com.ibm.team.process.common.events;
using com.ibm.team.repository;
using com.ibm.team.repository.common;
using com.ibm.team.repository.service;
using com.ibm.team.repository.service.rest;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.tracing;
using com.ibm.team.RTC.NET.diagnostic;
using System.Diagnostics;


namespace com.ibm.team.process.client.internalimpl
{
    class ConnectedProjectAreaRegistry
    {
        private List<ProjectAreaWorkingCopy> _projectAreas = new List<ProjectAreaWorkingCopy>();
        private ProcessClient _processClient;
        private ProcessPreferencesPersistenceManager _persistenceManager;

        public ConnectedProjectAreaRegistry(ProcessClient processClient)
        {
            _persistenceManager = new ProcessPreferencesPersistenceManager();
            _processClient = processClient;
            // Initialize must run after _persistenceManager and _processClient are set, since it
            // reads preferences and may call the server.
            Initialize();
        }

        /// <summary>
        /// Adds a project area to the registry's data structure and persistence manager.
        /// </summary>
        internal void AddProjectArea(ProjectAreaWorkingCopy projArea)
        {
            // A duplicate, as judged by ProjectAreaComparer, is ignored without touching the
            // persisted data. For a new area, the store and save happen before the in-memory add.
            if (_projectAreas.Any(pa => { return new ProjectAreaComparer().Equals(pa, projArea); }))
            {
                return;
            }
            _persistenceManager.StoreProjectArea(projArea);
            _persistenceManager.Save();

            lock (_projectAreas)
            {
                _projectAreas.Add(projArea);
            }
        }


        /// <summary>
        /// Updates the registry to reflect new project area data.  Returns the updated project area object if successful.
        /// </summary>
        internal ProjectAreaWorkingCopy UpdateProjectAreaInRegistry(ProjectAreaWorkingCopy projectArea)
        {
            // Returns the registry's own matching object after copying the given data into it, so
            // existing references see the update. A null result means the area is not registered,
            // and nothing is stored in that case.
            foreach (ProjectAreaWorkingCopy client_projectArea in _projectAreas)
            {
                if (new ProjectAreaComparer().Equals(projectArea, client_projectArea))
                {
                    RefreshProjectAreaFromJazzRepository(projectArea, client_projectArea);
                    return client_projectArea;
                }
            }
            return null;
        }

        private void RefreshProjectAreaFromJazzRepository(ProjectAreaWorkingCopy repositoryProjectArea, ProjectAreaWorkingCopy localProjectArea)
        {
                // The local object keeps its identity and only its State and DTO are replaced.
                // ProjectAreaDTOChanged runs on it before it is stored and saved.
                localProjectArea.State = repositoryProjectArea.State;
                localProjectArea.DTO = repositoryProjectArea.DTO;
                localProjectArea.ProjectAreaDTOChanged();

            _persistenceManager.StoreProjectArea(localProjectArea);
            _persistenceManager.Save();
        }

        /// <summary>
        /// Removes a project area from the registry and persistence manager.
        /// </summary>
        internal void RemoveProjectArea(ProjectAreaWorkingCopy projArea)
        {
            lock (_projectAreas)
            {
                // Every matching entry is removed, not just the first. The persisted entry is
                // removed afterwards, outside the lock.
                _projectAreas.RemoveAll(delegate(ProjectAreaWorkingCopy existingArea)
                {
                    if (new ProjectAreaComparer().Equals(existingArea, projArea))
                    {
                        return true;
                    }
                    return false;
                });
            }
            _persistenceManager.RemoveProjectArea(projArea);
            _persistenceManager.Save();
        }

        internal List<ProjectAreaWorkingCopy> GetProjectAreas()
        {
            // Sorts the live list in place by DTO name using string.CompareTo and returns that
            // same list, not a copy.
            _projectAreas.Sort(delegate(ProjectAreaWorkingCopy p1, ProjectAreaWorkingCopy p2)
            {
                return p1.DTO.Name.CompareTo(p2.DTO.Name);
            });
            return _projectAreas;
        }

        /// <summary>
        /// Loads project areas from the PersistenceManager and initializes the registry.
        /// </summary>
        internal void Initialize()
        {
            ProjectAreaWorkingCopy[] projAreas = _persistenceManager.LoadProjectAreasFromPreferences();
            for (int i = 0; i < projAreas.Length; i++)
            {
                InitializeProjectArea(projAreas[i]);
            }
        }

        internal List<ProjectAreaWorkingCopy> RemoveProjectAreas(ITeamRepository repository)
        {
            List<ProjectAreaWorkingCopy> projAreas = new List<ProjectAreaWorkingCopy>();
            // Matches are gathered first and removed in a second pass. RemoveProjectArea shrinks
            // _projectAreas, which would shift the indices in this loop.
            for (int i = 0; i < _projectAreas.Count; i++)
            {
                if (new RepositoryComparer().Equals(_projectAreas[i].Parent, repository))
                {
                    projAreas.Add(_projectAreas[i]);
                }
            }

            for (int x = 0; x < projAreas.Count; x++)
            {
                RemoveProjectArea(projAreas[x]);
            }
            return projAreas;
        }

        internal List<ProjectAreaWorkingCopy> LogOutProjectAreas(ITeamRepository repository)
        {
            List<ProjectAreaWorkingCopy> projAreas = new List<ProjectAreaWorkingCopy>();
            foreach (ProjectAreaWorkingCopy client_projectArea in _projectAreas)
            {
                if (new RepositoryComparer().Equals(client_projectArea.Parent, repository))
                {
                    // Logging out only marks the state and drops cached team areas. The entries
                    // stay in the registry and nothing is persisted here.
                    client_projectArea.State = ProjectAreaState.LoggedOut;
                    client_projectArea.teamAreas.Clear();
                    projAreas.Add(client_projectArea);
                }
            }
            return projAreas;
        }

        internal List<ProjectAreaWorkingCopy> LogInProjectAreas(ITeamRepository repository)
        {
            List<ProjectAreaWorkingCopy> projAreas = new List<ProjectAreaWorkingCopy>();
            ProjectAreaWorkingCopy repositoryProjectArea;

             foreach (ProjectAreaWorkingCopy projectArea in _projectAreas)
             {
                 repositoryProjectArea = null;
                 if (new RepositoryComparer().Equals(projectArea.Parent, repository))
                 {
                     try
                     {
                         // A null monitor is passed. If the area no longer exists on the server,
                         // the exception is traced as an error and the area is skipped, staying in
                         // the list in its previous state.
                         repositoryProjectArea = _processClient.GetProjectAreaByUUID(repository, projectArea.DTO.ItemId, null);
                     }
                     catch (TeamRepositoryException) { RTCTrace.Msg(TraceLevel.Error, "Could not find project area with name " + projectArea.DisplayName + ", and UUID " + projectArea.DTO.ItemId + ", possibly old preference data. Not logging into project area."); }
                     if (repositoryProjectArea != null)
                     {
                         // Setting Connected on the fetched copy is what carries the new state
                         // into the local object through RefreshProjectAreaFromJazzRepository.
                         repositoryProjectArea.State = ProjectAreaState.Connected;
                         RefreshProjectAreaFromJazzRepository(repositoryProjectArea, projectArea);
                         projAreas.Add(projectArea);
                     }
                 }
             }
             return projAreas;
        }

        private void InitializeProjectArea(ProjectAreaWorkingCopy projArea)
        {
            ITeamRepository repository = projArea.Parent;
            
            // Only a connected repository with no error state is asked for fresh data. Otherwise
            // the persisted copy is kept and marked LoggedOut.
            if (repository.State == (TeamRepositoryState.Connected) && repository.ErrorState == TeamRepositoryErrorState.None)
            {
                try
                {
                    // projArea is replaced by the server's copy, so the registry holds the fetched
                    // object. If the fetch throws, the area is traced and is neither added nor
                    // announced.
                    projArea = _processClient.GetProjectAreaByUUID(repository, projArea.DTO.ItemId, null);
                }
                catch (TeamRepositoryException) { RTCTrace.Msg(TraceLevel.Error, "Could not find project area with name " + projArea.DisplayName + ", and UUID " + projArea.DTO.ItemId + ", possibly old preference data.. Ignoring project area."); return; }
                projArea.State = ProjectAreaState.Connected;
            }
            else
            {
                projArea.State = ProjectAreaState.LoggedOut;
            }
            AddProjectArea(projArea);
            List<ProjectAreaWorkingCopy> projAreaIds = new List<ProjectAreaWorkingCopy>();
            projAreaIds.Add(projArea);
            // Each area that reaches this point raises ProjectAreasConnected, even when logged
            // out. ProjectAreasLoggedIn follows only for areas in the Connected state.
            ProcessEventMediator.DefaultInstance.RaiseProjectAreasConnected(new ProjectAreaOperationEventArgs(projAreaIds));
            if (projArea.State == ProjectAreaState.Connected)
            {
                ProcessEventMediator.DefaultInstance.RaiseProjectAreasLoggedIn(new ProjectAreaOperationEventArgs(projAreaIds));
            }
        }
    }
}
