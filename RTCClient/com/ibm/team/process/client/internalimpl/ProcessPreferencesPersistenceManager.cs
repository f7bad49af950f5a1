/*
 * Persists the user's connected project areas as entries in a named preference file, process.prefs
 * by default. Each area is stored in the connectedprojectarea category under a key made of the
 * repository URI, a colon and the item id, holding the name, item id and repository URI. Loading
 * rebuilds a ProjectAreaWorkingCopy for each entry whose repository the repository client
 * resolves. If any entry lacks a stored item id, loading clears the preferences, stores the loaded
 * areas again in the current layout and saves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.process.common;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.vs.@internal.service.dto;
using com.ibm.team.foundation.core.preferences;

namespace com.ibm.team.process.client.internalimpl
{
    public class ProcessPreferencesPersistenceManager : AbstractPersistenceManager
    {
        string DEFAULT_PROCESS_PREFS = "process.prefs";
        string CONNECTEDPROJECTAREA = "connectedprojectarea";
        string REPOSITORYURI = "repositoryuri";
        string PROJECTAREAID = "projectareaid";
        string NAME = "name";
        string COLON = ":";

        private string fileName;
        private UserPreferences processPreferences;

        internal ProcessPreferencesPersistenceManager()
        {
            fileName = DEFAULT_PROCESS_PREFS;
            InitializePreferences(fileName);
        }

        /// <summary>
        /// Both constructors funnel through here, so processPreferences is always set once
        /// construction finishes.
        /// </summary>
        private void InitializePreferences(String fileName)
        {
            processPreferences = UserPreferences.GetCurrentPreferences(fileName);
        }

        public ProcessPreferencesPersistenceManager(String fileName)
        {
            this.fileName = fileName;
            InitializePreferences(fileName);
        }

        /// <summary>
        /// Uses the platform-wide repository client. The overload below lets a caller supply its
        /// own.
        /// </summary>
        internal ProjectAreaWorkingCopy[] LoadProjectAreasFromPreferences()
        {
            ITeamRepositoryClient repositoryClient = TeamPlatform.GetTeamRepositoryClient();
            return _LoadProjectAreasFromPreferences(repositoryClient);
        }

        internal ProjectAreaWorkingCopy[] LoadProjectAreasFromPreferences(ITeamRepositoryClient repositoryClient)
        {
            return _LoadProjectAreasFromPreferences(repositoryClient);
        }

        private ProjectAreaWorkingCopy[] _LoadProjectAreasFromPreferences(ITeamRepositoryClient repositoryClient)
        {
            /* load all the connected project areas from the preference */
            UserPreference[] preferences = processPreferences.GetPreferences(CONNECTEDPROJECTAREA);
            // Stays true only while every entry carries projectareaid. One entry without it
            // switches on the rewrite after the loop.
            bool NO_MIGRATION = true;

            List<ProjectAreaWorkingCopy> projectAreaWCList = new List<ProjectAreaWorkingCopy>();
            for (int i = 0; i < preferences.Length; i++)
            {
                String repoURI = preferences[i].Get(REPOSITORYURI);
                ITeamRepository repository = repositoryClient.GetTeamRepository(repoURI);
                // Entries whose repository URI the client cannot resolve are skipped and never
                // appear in the returned array. When a rewrite follows, they are also absent from
                // the list stored back.
                if (repository != null)
                {
                    /* Using the ProjectArea class just as a simple DTO, so use the simple constructor */
                    ProjectAreaDTO projectArea = new ProjectAreaDTO();
                    projectArea.ItemId = preferences[i].Get(PROJECTAREAID);
                    if (projectArea.ItemId == null)
                    {
                        // Falls back to the preference's own id as the item id and marks the file
                        // for rewriting in the current format.
                        projectArea.ItemId = preferences[i].Id;
                        NO_MIGRATION = false;
                    }
                    projectArea.Name = preferences[i].Get(NAME);
                    ProjectAreaWorkingCopy wc = new ProjectAreaWorkingCopy(repository, projectArea);
                    projectAreaWCList.Add(wc);
                }
            }
            // Rewriting goes through StoreProjectArea, so each entry gets the new URI-colon-id
            // key. Save then writes the result.
            if (!NO_MIGRATION)
            {
                /* clear out the versionable id based id */
                processPreferences.ClearPreferences();
                foreach (ProjectAreaWorkingCopy wc in projectAreaWCList)
                {
                    StoreProjectArea(wc);
                }
                /* store the changes */
                Save();
            }
            return projectAreaWCList.ToArray();
        }

        internal void StoreProjectArea(ProjectAreaWorkingCopy projectArea)
        {
            // An existing entry with the same category and key is what UpdatePreference targets.
            // Storing an area twice therefore goes to one key, for example URI R and item id X
            // give key R:X.
            UserPreference prefs = new UserPreference(CONNECTEDPROJECTAREA, GetKey(projectArea));
            prefs.Put(NAME, projectArea.DTO.Name);
            prefs.Put(PROJECTAREAID, projectArea.DTO.ItemId);
            prefs.Put(REPOSITORYURI, projectArea.Parent.ConnectionInfo.RepositoryURI);

            processPreferences.UpdatePreference(prefs);
        }

        internal void RemoveProjectArea(ProjectAreaWorkingCopy projectArea)
        {
            // Built with the same GetKey as StoreProjectArea, so removal matches only entries
            // written in the current key format.
            processPreferences.RemovePreference(CONNECTEDPROJECTAREA, GetKey(projectArea));
        }

        /// <summary>
        /// Requires projectArea.Parent.ConnectionInfo and DTO to be non-null; the URI comes first,
        /// then the colon, then the item id.
        /// </summary>
        private string GetKey(ProjectAreaWorkingCopy projectArea)
        {
            return projectArea.Parent.ConnectionInfo.RepositoryURI + COLON + projectArea.DTO.ItemId;
        }

        public void DeletePreferences()
        {
            processPreferences.DeletePreferences();
        }
        /// <summary>
        /// Writes whatever processPreferences currently holds; the store and remove methods above
        /// do not call it themselves.
        /// </summary>
        public override void Save()
        {
            processPreferences.Save();
        }
    }
}
