/*
 * Wraps the SCM REST services of a team repository behind one shared client object. Each method
 * turns its arguments into a request parameter object and returns the service's DTOs, or arrays
 * and lists built from them. Every call resolves either the plain SCM service or the rich-client
 * SCM service for the given repository through the shared REST service proxy, and the class keeps
 * no per-repository state of its own. Most methods begin a task on the caller's progress monitor,
 * hand a sub-monitor to the service call and end the task in a finally block. Workspace and stream
 * creation is two steps: a POST creates the item, then a PUT adds components, carrying the item's
 * id, its state id and one JSON command string per component. Several lookups chain calls, such as
 * paging through components by owner and then fetching project-area names to label them.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.utils;
using com.ibm.team.foundation.json;
using com.ibm.team.process.common;
using com.ibm.team.repository;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.repository.service.rest;
using com.ibm.team.repository.service.rest.internalimpl;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.client.resources;
using com.ibm.team.scm.common;
using com.ibm.team.scm.dto;
using com.ibm.team.scm.rest.dto;
using com.ibm.team.scm.service.rest;
using com.ibm.team.scm.common.rest;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.vs.@internal.service.dto;

namespace com.ibm.team.scm.client
{

    /// <summary>
    /// The only mutable members are the five option properties and the public static area-name
    /// strings, so the single shared instance can serve any repository passed to its methods.
    /// </summary>
    public class ScmClient
    {
        /// <summary>
        /// Used throughout as a count of progress work units: as a task total, as the amount
        /// reported before and after a service call, and as a sub-monitor share. For example,
        /// GetBaselines begins a task of 10 units and reports 1 + 8 + 1.
        /// </summary>
        public const int MAX_THREADS_DEFAULT = 10;

        /// <summary>
        /// Keys and values of the JSON command strings sent in ParmsPutWorkspace.components. Each
        /// string carries a cmd of addComponent or removeComponent and either a component item id
        /// or a component name. It may also carry a seed type with the seed item id.
        /// </summary>
        private const String CMD = "cmd";
        private const String ADD_COMPONENT = "addComponent";
        private const String REMOVE_COMPONENT = "removeComponent";
        private const String COMPONENT_ITEM_ID = "componentItemId";
        private const String WORKSPACE = "Workspace";
        private const String SNAPSHOT = "Snapshot";
        private const String SEED = "seed";
        private const String SEED_ITEM_ID = "seedItemId";
        private const String NAME = "name";

        /// <summary>
        /// Item type ids that are joined to an item id with a '/' to form the oid sent to the
        /// versionable and history services.
        /// </summary>
        public const String COM_IBM_TEAM_SCM_FOLDER = "com.ibm.team.scm.Folder";
        public const String COM_IBM_TEAM_FILESYSTEM_FILEITEM = "com.ibm.team.filesystem.FileItem";

        /// <summary>
        /// Item names and the namespace written into the parallel arrays of ParmsGetProcessAreas.
        /// These fields are public static and not readonly, so any assignment elsewhere changes
        /// every later process-area request made through this class.
        /// </summary>
        public static String PROJECT_AREA = "ProjectArea";
        public static String TEAM_AREA = "TeamArea";
        public static String PROCESS_AREA_NAME_SPACE = "com.ibm.team.process";

        /// <summary>
        /// Created once when the class is initialized. Because the constructor is private,
        /// DefaultInstance is the only way to obtain a ScmClient.
        /// </summary>
        private static readonly ScmClient instance = new ScmClient();

        public ISccProviderOptions ScmOptions { get; set; }
        public ICheckinOptions CheckinOptions { get; set; }
        public IHistoryOptions HistoryOptions { get; set; }
        public IVersionIdentifierOptions VersionIdentifierOptions { get; set; }
        public IAutoLockOptions AutoLockOptions { get; set; }

        public static ScmClient DefaultInstance
        {
            get { return instance; }
        }

        private ScmClient() { }

        /// <summary>
        /// Lists the workspaces owned by the contributor logged in to the repository, or returns
        /// null when no contributor is logged in. Progress uses 100 units: 10 before the call, 80
        /// for the fetch and 10 in the finally block. On the null path the 80 are never reported,
        /// but Done still ends the task.
        /// </summary>
        public Workspace[] GetCurrentContributorWorkspaces(ITeamRepository repository, IProgressMonitor monitor)
        {
            monitor = monitor.BeginWork(ScmClientResources.GET_CURRENT_CONTRIBUTOR_WORSKPACES, 100);
            try
            {
                monitor.Worked(MAX_THREADS_DEFAULT);

                ParmsGetWorkspaces getWorkspaces = new ParmsGetWorkspaces();

                Contributor contrib = TeamPlatform.GetTeamRepositoryClient().GetCurrentLoggedInContributor(repository);
                if (contrib == null)
                {
                    return null;
                }

                getWorkspaces.ownerItemId = contrib.ItemId;

                // Reuses the private GetWorkspaces, which converts the item list to Workspace
                // objects and begins its own 100-unit task on the sub-monitor.
                return GetWorkspaces(repository, getWorkspaces, new SubProgressMonitor(monitor, 80));
            }
            finally
            {
                monitor.Worked(MAX_THREADS_DEFAULT);
                monitor.Done();
            }
        }

        /* GET Streams and Workspaces value objects */
        public WorkspaceListDTO GetWorkspacesAndStreamsBasedOnCriteria(ITeamRepository repository, String searchCriteria,
            Int32? maxResults,
            IProgressMonitor monitor)
        {
            // With both flags true, a single request may match workspaces and streams together.
            return GetWorkspacesAndStreamsBasedOnCriteria(repository, searchCriteria, true, true, maxResults, monitor);
        }

        /* GET Workspaces value objects */
        public WorkspaceListDTO GetWorkspacesBasedOnCriteria(ITeamRepository repository, String searchCriteria,
            Int32? maxResults,
            IProgressMonitor monitor)
        {
            // Only workspaces may match.
            return GetWorkspacesAndStreamsBasedOnCriteria(repository, searchCriteria, true, false, maxResults, monitor);

        }

        /* GET Streams value objects */
        public WorkspaceListDTO GetStreamsBasedOnCriteria(ITeamRepository repository, String searchCriteria,
            Int32? maxResults,
            IProgressMonitor monitor)
        {
            // Only streams may match.
            return GetWorkspacesAndStreamsBasedOnCriteria(repository, searchCriteria, false, true, maxResults, monitor);
        }

        /// <summary>
        /// Runs one name-filtered search, where the two flags choose which kinds of item may match.
        /// maxResults is passed through as the count, so null leaves the count unset. matchOwners
        /// is always set to true here.
        /// </summary>
        private WorkspaceListDTO GetWorkspacesAndStreamsBasedOnCriteria(ITeamRepository repository, String searchCriteria,
            bool matchWorkspaces, bool matchStreams, Int32? maxResults,
            IProgressMonitor monitor)
        {
            monitor = monitor.BeginWork(ScmClientResources.GET_WORKSPACE_BY_CRITERIA, MAX_THREADS_DEFAULT);
            try
            {
                monitor.Worked(MAX_THREADS_DEFAULT);

                // A null or empty filter is replaced with "%", so the service never receives an
                // empty nameFilter.
                if (string.IsNullOrEmpty(searchCriteria))
                {
                    searchCriteria = "%";
                }

                // Setup the rest params
                ParmsGetWorkspacesByName parms = new ParmsGetWorkspacesByName();
                parms.nameFilter = searchCriteria;
                parms.matchStreams = matchStreams;
                parms.matchWorkspaces = matchWorkspaces;
                parms.matchOwners = true;
                parms.count = maxResults;

                IScmRestService client = GetScmRestService(repository);
                return client.getWorkspacesByName(parms, new SubProgressMonitor(monitor, 80));
            }
            finally
            {
                monitor.Worked(MAX_THREADS_DEFAULT);
                monitor.Done();
            }
        }

        /// <summary>
        /// Makes two requests with the same filter and limit, workspaces first and streams second,
        /// and concatenates their items in that order. maxResults therefore applies to each request
        /// separately. A null list or null Items from either call contributes nothing. Progress
        /// uses 200 units: 10 + 90 + 90 + 10.
        /// </summary>
        public List<WorkspaceListItemDTO> GetWorkspaceAndStreamsBasedOnCriteria(ITeamRepository repository, String searchCriteria,
            IProgressMonitor monitor, Int32? maxResults)
        {
            monitor = monitor.BeginWork(ScmClientResources.GET_WORKSPACE_BY_CRITERIA, 200);
            try
            {
                monitor.Worked(MAX_THREADS_DEFAULT);

                if (string.IsNullOrEmpty(searchCriteria))
                {
                    searchCriteria = "%";
                }

                // Setup the rest params
                ParmsGetWorkspacesByName parms = new ParmsGetWorkspacesByName();
                parms.nameFilter = searchCriteria;
                parms.matchStreams = false;
                parms.matchWorkspaces = true;
                parms.matchOwners = true;
                parms.count = maxResults;

                IScmRestService client = GetScmRestService(repository);
                // get the workspaces
                WorkspaceListDTO workspaceList = client.getWorkspacesByName(parms, new SubProgressMonitor(monitor, 90));
                // get the streams
                parms.matchStreams = true;
                parms.matchWorkspaces = false;
                WorkspaceListDTO streamList = client.getWorkspacesByName(parms, new SubProgressMonitor(monitor, 90));

                List<WorkspaceListItemDTO> itemList = new List<WorkspaceListItemDTO>();
                if (workspaceList != null && workspaceList.Items != null)
                {
                    itemList.AddRange(workspaceList.Items);
                }
                if (streamList != null && streamList.Items != null)
                {
                    itemList.AddRange(streamList.Items);
                }

                return itemList;
            }
            finally
            {
                monitor.Worked(MAX_THREADS_DEFAULT);
                monitor.Done();
            }
        }

        /* GET Workspaces typed objects */
        public Workspace[] GetWorkspaces(ITeamRepository repository, IProgressMonitor monitor)
        {
            // An empty ParmsGetWorkspaces sets neither an owner nor a project area.
            return GetWorkspaces(repository, new ParmsGetWorkspaces(), monitor);
        }


        /* GET Streams typed objects */
        public Workspace[] GetStreamsForProjectArea(ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor)
        {
            // Filters by the project area's item id and queries the repository held in the working
            // copy's Parent; the array itself is built by the private GetWorkspaces.
            ParmsGetWorkspaces parms = new ParmsGetWorkspaces();
            parms.projectAreaItemId = projectArea.DTO.ItemId;
            Workspace[] streams = GetWorkspaces(projectArea.Parent, parms, monitor);
            return streams;
        }

        /// <summary>
        /// Flattens the service's item list into the Workspace carried by each item, keeping the
        /// order. Null Items gives an empty array rather than null. For example, three items give a
        /// three-element array whose i-th entry is items[i].Workspace.
        /// </summary>
        private Workspace[] GetWorkspaces(ITeamRepository repository, ParmsGetWorkspaces parms, IProgressMonitor monitor)
        {
            monitor = monitor.BeginWork(ScmClientResources.FETCHING_WORKSPACES, 100);
            try
            {
                monitor.Worked(MAX_THREADS_DEFAULT);

                IScmRestService client = GetScmRestService(repository);
                WorkspaceListDTO workspaceList = client.getWorkspaces(parms, new SubProgressMonitor(monitor, 80));
                // Need to transform from one list object to the other
                WorkspaceListItemDTO[] items = workspaceList.Items;
                if (workspaceList.Items == null)
                {
                    return new Workspace[0];
                }

                Workspace[] workspaces = new Workspace[items.Length];
                for (Int32 i = 0; i < items.Length; i++)
                {
                    workspaces[i] = items[i].Workspace;
                }

                return workspaces;
            }
            finally
            {
                monitor.Worked(MAX_THREADS_DEFAULT);
                monitor.Done();
            }
        }


        /* GET Workspace value objects */
        public WorkspaceDTO GetWorkspace(ITeamRepository repository, string workspaceItemId, IProgressMonitor monitor)
        {
            // Fetches one workspace or stream by item id. GetComponentsByWorkspace and
            // GetComponentByIdFromWorkspace read the Components array of the DTO returned here.
            monitor = monitor.BeginWork(ScmClientResources.FETCHING_WORKSPACE, 100);
            try
            {
                monitor.Worked(MAX_THREADS_DEFAULT);

                IScmRestService client = GetScmRestService(repository);
                ParmsGetWorkspace parms = new ParmsGetWorkspace();
                parms.workspaceItemId = workspaceItemId;
                WorkspaceDTO workspace = client.getWorkspace(parms, new SubProgressMonitor(monitor, 80));
                return workspace;
            }
            finally
            {
                monitor.Worked(MAX_THREADS_DEFAULT);
                monitor.Done();
            }
        }


        /* GET Child Folder/File Entries VO */
        public ComponentizedFolderEntryReport[] GetBatchChildEntriesForRoot(ITeamRepository repository, string workspaceItemId, IProgressMonitor monitor)
        {
            // Sends only the workspace item id and returns the service's array of
            // ComponentizedFolderEntryReport unchanged.
            monitor = monitor.BeginWork(ScmClientResources.GET_CHILD_FOLDERS, 100);
            try
            {
                monitor.Worked(MAX_THREADS_DEFAULT);
                IScmRestService client = GetScmRestService(repository);
                ParmsGetBatchChildEntriesForRoot parms = new ParmsGetBatchChildEntriesForRoot();
                parms.workspaceItemId = workspaceItemId;
                return client.getBatchChildEntriesForRoot(parms, new SubProgressMonitor(monitor, 80));
            }
            finally
            {
                monitor.Worked(MAX_THREADS_DEFAULT);
                monitor.Done();
            }
        }

        /* CREATE Workspace value objects */
        public WorkspaceDTO CreateWorkspace(ITeamRepository repository, String workspaceName,
            String workspaceDescription,
            Workspace seedWorkspace,
            List<String> /* <String itemTypeIds> */ componentIds,
            IProgressMonitor monitor)
        {
            // Creates a workspace with isStream false. When component ids are given, a second
            // request adds them using the new workspace's item id and state id, and the DTO from
            // that second request is returned; otherwise the creation DTO is returned. Progress
            // uses 10 units: 1 + 4 + 4 + 1, and the second 4 are never reported when no components
            // are added.
            monitor = monitor.BeginWork(String.Format(ScmClientResources.CREATE_WORKSPACE_MESSAGE, workspaceName), MAX_THREADS_DEFAULT);

            try
            {
                monitor.Worked(1);

                IScmRestService client = GetScmRestService(repository);
                // CREATE Workspace
                ParmsPostWorkspace parms = new ParmsPostWorkspace();
                parms.repositoryUrl = repository.ConnectionInfo.RepositoryURI;
                parms.name = workspaceName;
                if (workspaceDescription != null)
                {
                    parms.description = workspaceDescription;
                }
                parms.isStream = false;
                // The component PUT below reads ItemId and StateId from this response, so creation
                // must complete before the components can be added.
                WorkspaceDTO workspace = client.postWorkspace(parms, new SubProgressMonitor(monitor, 4));

                // first create the workspace and then access the components to be added
                if (componentIds != null && componentIds.Count != 0)
                {
                    // ADD Components to workspace
                    ParmsPutWorkspace parmsPut = new ParmsPutWorkspace();
                    parmsPut.itemId = workspace.Workspace.ItemId;
                    parmsPut.stateId = workspace.Workspace.StateId;
                    parmsPut.repositoryUrl = repository.ConnectionInfo.RepositoryURI;

                    List<String> componentSpec = new List<String>();
                    // Builds one JSON string per component id: cmd addComponent plus
                    // componentItemId. When a seed workspace is given, the string also carries
                    // seed Workspace and that workspace's item id, so every component is seeded
                    // from the same workspace.
                    foreach (string compId in componentIds)
                    {
                        JSONObject json = new JSONObject();
                        json.Put(CMD, ADD_COMPONENT);
                        json.Put(COMPONENT_ITEM_ID, compId);
                        if (seedWorkspace != null)
                        {
                            json.Put(SEED, WORKSPACE);
                            json.Put(SEED_ITEM_ID, seedWorkspace.ItemId);
                        }
                        componentSpec.Add(json.ToString(false));
                    }
                    parmsPut.components = componentSpec.ToArray();
                    workspace = client.postPutWorkspace(parmsPut, new SubProgressMonitor(monitor, 4));
                }
                return workspace;
            }
            finally
            {
                monitor.Worked(1);
                monitor.Done();
            }
        }

        /* CREATE Stream value objects */
        public WorkspaceDTO CreateStream(ITeamRepository repository, string ownerId, string ownerType, string streamName, string streamDescription, List<String> componentIds,
            Workspace seed, IProgressMonitor monitor)
        {
            // Converts an optional seed workspace to its item id and delegates with seed type
            // Workspace. A null seed leaves the seed id null, so no seed keys are written.
            String seedModuleItemId = null;
            if (seed != null)
            {
                seedModuleItemId = seed.ItemId;
            }

            return CreateStream(repository, ownerId, ownerType, streamName, streamDescription, componentIds, seedModuleItemId, WORKSPACE, monitor);
        }

        public WorkspaceDTO CreateStreamFromSnapshot(ITeamRepository repository, String ownerId, String ownerType, String streamName, String streamDescription,
            List<String> componentIds, string seedItemId, IProgressMonitor monitor)
        {
            // Same as CreateStream, except that the seed id is treated as a snapshot item id and
            // written with seed type Snapshot.
            return CreateStream(repository, ownerId, ownerType, streamName, streamDescription, componentIds, seedItemId, SNAPSHOT, monitor);
        }

        /// <summary>
        /// Creates a stream owned by the process area given by ownerId and ownerType, then adds the
        /// listed components in a PUT using the new stream's item id and state id. Seed keys are
        /// written only when seedId is non-null, so seedType is ignored otherwise. For example, two
        /// component ids and a snapshot id give two JSON strings, each with cmd addComponent, its
        /// own componentItemId, seed Snapshot and the same seedItemId.
        /// </summary>
        private WorkspaceDTO CreateStream(ITeamRepository repository, String ownerId, String ownerType, String streamName, String streamDescription,
            List<String> componentIds, String seedId, String seedType, IProgressMonitor monitor)
        {
            monitor = monitor.BeginWork(String.Format(ScmClientResources.CREATE_NEW_STREAM_MESSAGE, streamName), MAX_THREADS_DEFAULT);

            try
            {
                monitor.Worked(1);
                IScmRestService client = GetScmRestService(repository);
                // CREATE Workspace
                ParmsPostWorkspace parms = new ParmsPostWorkspace();
                parms.repositoryUrl = repository.ConnectionInfo.RepositoryURI;
                parms.name = streamName;
                if (streamDescription != null)
                {
                    parms.description = streamDescription;
                }
                parms.isStream = true;
                // processAreaId and processAreaType are sent exactly as given, including null.
                parms.processAreaId = ownerId;
                parms.processAreaType = ownerType;
                WorkspaceDTO workspace = client.postWorkspace(parms, new SubProgressMonitor(monitor, 4));
                if (componentIds != null && componentIds.Count != 0)
                {
                    // ADD Components to workspace
                    ParmsPutWorkspace parmsPut = new ParmsPutWorkspace();
                    parmsPut.itemId = workspace.Workspace.ItemId;
                    parmsPut.stateId = workspace.Workspace.StateId;
                    parmsPut.repositoryUrl = repository.ConnectionInfo.RepositoryURI;

                    List<String> componentSpec = new List<String>();
                    foreach (String compId in componentIds)
                    {
                        JSONObject json = new JSONObject();
                        json.Put(CMD, ADD_COMPONENT);
                        json.Put(COMPONENT_ITEM_ID, compId);
                        // The seed check is on the id alone; a non-null seedType with a null
                        // seedId adds no seed keys.
                        if (seedId != null)
                        {
                            json.Put(SEED, seedType);
                            json.Put(SEED_ITEM_ID, seedId);
                        }
                        componentSpec.Add(json.ToString(false));
                    }
                    parmsPut.components = componentSpec.ToArray();
                    workspace = client.postPutWorkspace(parmsPut, new SubProgressMonitor(monitor, 4));
                }
                return workspace;
            }
            finally
            {
                monitor.Worked(1);
                monitor.Done();
            }
        }


        /* GET Versionable value objects */
        private VersionableDTO GetVersionable(ITeamRepository repository, string workspaceItem, string componentItemId,
            string itemTypeId, string itemId, IProgressMonitor monitor)
        {
            IScmRestService service = GetScmRestService(repository);
            ParmsGetVersionable parms = new ParmsGetVersionable();
            parms.componentItemId = componentItemId;
            parms.workspaceItemId = workspaceItem;
            // Because the left operand is a string, adding the char '/' concatenates it as text
            // rather than adding it as a number.
            parms.oid = itemTypeId + '/' + itemId;

            return service.getVersionable(parms, monitor);
        }

        /// <summary>
        /// Looks the item up by path instead of oid; the oid field is left unset.
        /// </summary>
        public VersionableDTO GetVersionableForPath(ITeamRepository repository, String workspaceItem,
            String componentItemId, string path, IProgressMonitor monitor)
        {
            IScmRestService service = GetScmRestService(repository);
            ParmsGetVersionable parms = new ParmsGetVersionable();
            parms.componentItemId = componentItemId;
            parms.workspaceItemId = workspaceItem;
            parms.path = path;

            return service.getVersionable(parms, monitor);
        }

        public VersionableDTO GetFolderVersionableForId(ITeamRepository repository, string workspaceItem,
            string componentItemId, string folderId, IProgressMonitor monitor)
        {
            return GetVersionable(repository, workspaceItem, componentItemId, COM_IBM_TEAM_SCM_FOLDER, folderId, monitor);
        }

        public VersionableDTO GetFileVersionableForId(ITeamRepository repository, string workspaceItem,
            string componentItemId, String fileItemId, IProgressMonitor monitor)
        {
            return GetVersionable(repository, workspaceItem, componentItemId, COM_IBM_TEAM_FILESYSTEM_FILEITEM, fileItemId, monitor);
        }

        /// <summary>
        /// Resolves the per-repository ServiceInterfaceManager from the shared
        /// RepositoryRestServiceProxy on every call and asks it for the modeled plain SCM
        /// interface. GetScmRichRestService does the same for IScmRichClientRestService.
        /// </summary>
        private IScmRestService GetScmRestService(ITeamRepository repository)
        {
            ServiceInterfaceManager sim = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository);
            return sim.GetModeledRestServiceInterface<IScmRestService>();

        }

        private IScmRichClientRestService GetScmRichRestService(ITeamRepository repository)
        {
            ServiceInterfaceManager sim = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository);
            return sim.GetModeledRestServiceInterface<IScmRichClientRestService>();

        }

        /* GET Change Set value objects given the change set and the path to a versionable which must be an ancestor of the change set */
        public ScmChangeSetLocationsResult GetChangeSetLocations(ITeamRepository repository, ParmsGetChangeSetLocations parms, IProgressMonitor monitor)
        {
            // Pass-through: the caller builds the parms, and the caller's monitor goes straight to
            // the rich service.
            IScmRichClientRestService client = GetScmRichRestService(repository);
            return client.getChangeSetLocations(parms, monitor);
        }

        /* GET Versionable Permissions */
        /* given a Versionable or path */
        public ScmVersionablePermissionsResult GetVersionablePermissions(ITeamRepository repository, ParmsGetVersionablePermissions parms, IProgressMonitor monitor)
        {
            IScmRichClientRestService client = GetScmRichRestService(repository);
            return client.getVersionablePermissions(parms, monitor);
        }

        /* ADD Component to Workspace */
        public WorkspaceDTO AddNewComponentToWorkspace(ITeamRepository repository, Workspace workspace, String componentName, IProgressMonitor monitor)
        {
            // Sends a single addComponent command that names the component instead of giving a
            // componentItemId. The command targets the passed workspace's item id and state id, so
            // the Workspace object supplies both. Progress uses 10 units: 1 + 8 + 1.
            monitor = monitor.BeginWork(String.Format(ScmClientResources.CREATE_NEW_COMPONENT_MESSAGE, componentName), MAX_THREADS_DEFAULT);

            try
            {
                monitor.Worked(1);
                IScmRestService client = GetScmRestService(repository);
                // ADD Component to Workspace
                ParmsPutWorkspace parms = new ParmsPutWorkspace();
                parms.itemId = workspace.ItemId;
                parms.stateId = workspace.StateId;
                parms.repositoryUrl = repository.ConnectionInfo.RepositoryURI;
                List<String> componentSpec = new List<String>();

                // Construct the Add Component
                JSONObject json = new JSONObject();
                json.Put(CMD, ADD_COMPONENT);
                json.Put(NAME, componentName);
                componentSpec.Add(json.ToString(false));
                parms.components = componentSpec.ToArray();

                WorkspaceDTO workspaceDTO = client.postPutWorkspace(parms, new SubProgressMonitor(monitor, 8));
                return workspaceDTO;
            }
            finally
            {
                monitor.Worked(1);
                monitor.Done();
            }
        }

        /* REMOVE Component from workspace */
        public WorkspaceDTO DeleteComponentFromWorkspace(ITeamRepository repository, Workspace workspace,
            String componentId, IProgressMonitor monitor)
        {
            // Sends one removeComponent command carrying the component's item id against the
            // passed workspace's item id and state id. Progress uses 5 units: 1 + 3 + 1.
            monitor = monitor.BeginWork(ScmClientResources.DELETE_COMPONENT_MESSAGE, 5);

            try
            {
                monitor.Worked(1);
                IScmRestService client = GetScmRestService(repository);
                // REMOVE Components to workspace
                ParmsPutWorkspace parms = new ParmsPutWorkspace();
                parms.itemId = workspace.ItemId;
                parms.stateId = workspace.StateId;
                parms.repositoryUrl = repository.ConnectionInfo.RepositoryURI;
                List<String> componentSpec = new List<String>();

                // Construct the Remove Component
                JSONObject json = new JSONObject();
                json.Put(CMD, REMOVE_COMPONENT);
                json.Put(COMPONENT_ITEM_ID, componentId);
                componentSpec.Add(json.ToString(false));
                parms.components = componentSpec.ToArray();

                WorkspaceDTO workspaceDTO = client.postPutWorkspace(parms, new SubProgressMonitor(monitor, 3));
                return workspaceDTO;
            }
            finally
            {
                monitor.Worked(1);
                monitor.Done();
            }
        }

        /* ADD Components to workspace from Workspace */
        public WorkspaceDTO AddComponentsToWorkspace(ITeamRepository repository, Workspace workspace, Workspace seedWorkspace,
            List<ComponentWorkingCopy> components, IProgressMonitor monitor)
        {
            // Adds each component, seeded from seedWorkspace, in one PUT. With a null or empty
            // list no request is made and null is returned. Otherwise seedWorkspace must not be
            // null, because its ItemId is read for every component.
            monitor = monitor.BeginWork(ScmClientResources.ADD_COMPONENTS_MESSAGE, 5);

            try
            {
                monitor.Worked(1);
                IScmRestService client = GetScmRestService(repository);
                // ADD Components to workspace
                WorkspaceDTO workspaceDTO = null;

                if (components != null && components.Count != 0)
                {
                    ParmsPutWorkspace parms = new ParmsPutWorkspace();
                    parms.itemId = workspace.ItemId;
                    parms.stateId = workspace.StateId;
                    parms.repositoryUrl = repository.ConnectionInfo.RepositoryURI;
                    List<String> componentSpec = new List<String>();
                    foreach (ComponentWorkingCopy component in components)
                    {
                        JSONObject json = new JSONObject();
                        json.Put(SEED, WORKSPACE);
                        json.Put(SEED_ITEM_ID, seedWorkspace.ItemId);
                        json.Put(CMD, ADD_COMPONENT);
                        json.Put(COMPONENT_ITEM_ID, component.ItemId);
                        componentSpec.Add(json.ToString(false));
                    }
                    parms.components = componentSpec.ToArray();
                    workspaceDTO = client.postPutWorkspace(parms, new SubProgressMonitor(monitor, 3));
                }
                return workspaceDTO;
            }
            finally
            {
                monitor.Worked(1);
                monitor.Done();
            }
        }

        /// <summary>
        /// Adds one component seeded from a baseline: the JSON carries seed "Baseline" and the
        /// baseline id as seedItemId. Unlike AddComponentsToWorkspace, this method always sends a
        /// request.
        /// </summary>
        public WorkspaceDTO AddBaselinedComponentToWorkspace(ITeamRepository repository, Workspace workspace, String baselineId,
            String componentId, IProgressMonitor monitor)
        {
            monitor = monitor.BeginWork(ScmClientResources.ADD_COMPONENTS_MESSAGE, 5);

            try
            {
                monitor.Worked(1);
                IScmRestService client = GetScmRestService(repository);
                // ADD Components to workspace
                WorkspaceDTO workspaceDTO = null;

                ParmsPutWorkspace parms = new ParmsPutWorkspace();
                parms.itemId = workspace.ItemId;
                parms.stateId = workspace.StateId;
                parms.repositoryUrl = repository.ConnectionInfo.RepositoryURI;
                List<String> componentSpec = new List<String>();
                JSONObject json = new JSONObject();
                json.Put(CMD, ADD_COMPONENT);
                json.Put(COMPONENT_ITEM_ID, componentId);
                json.Put(SEED, "Baseline");
                json.Put(SEED_ITEM_ID, baselineId);
                componentSpec.Add(json.ToString(false));
                parms.components = componentSpec.ToArray();
                workspaceDTO = client.postPutWorkspace(parms, new SubProgressMonitor(monitor, 3));

                return workspaceDTO;
            }
            finally
            {
                monitor.Worked(1);
                monitor.Done();
            }
        }

        public List<ScmComponent> GetAllComponentsInRepository(ITeamRepository repository, IProgressMonitor monitor)
        {
            // Passes null for all owner fields, so GetComponentsByOwner sends no owner filter.
            return GetComponentsByOwner(repository, null, null, null, monitor);
        }

        public List<ScmComponent> GetComponentsOwnedByContributor(ITeamRepository repository, String ownerItemId, IProgressMonitor monitor)
        {
            // Each owner helper supplies the namespace and item type that qualify ownerItemId. A
            // contributor uses the repository namespace; a project area or team area uses the
            // process namespace.
            return GetComponentsByOwner(repository, "com.ibm.team.repository", ownerItemId, "Contributor", monitor);
        }

        public List<ScmComponent> GetComponentsOwnedByProjectArea(ITeamRepository repository, String ownerItemId, IProgressMonitor monitor)
        {
            return GetComponentsByOwner(repository, "com.ibm.team.process", ownerItemId, "ProjectArea", monitor);
        }

        public List<ScmComponent> GetComponentsOwnedByTeamArea(ITeamRepository repository, String ownerItemId, IProgressMonitor monitor)
        {
            return GetComponentsByOwner(repository, "com.ibm.team.process", ownerItemId, "TeamArea", monitor);
        }

        /// <summary>
        /// Pages through the rich service's component search 100 at a time and returns all pages
        /// concatenated. The next page is requested by setting lastComponentModifiedDate to the
        /// DateModified, in milliseconds, of the last component on the previous page. For example,
        /// 250 matches come back as pages of 100, 100 and 50, and the short page ends the loop with
        /// 250 items. With exactly 200 matches, the third page comes back empty or null and ends
        /// the loop.
        /// </summary>
        private List<ScmComponent> GetComponentsByOwner(ITeamRepository repository, String ownerItemNamespace, String ownerItemId, String ownerItemType, IProgressMonitor monitor)
        {
            // A null or empty owner id clears all three owner fields, so a caller that passes a
            // namespace and type without an id still gets an unfiltered search rather than a
            // partial owner filter.
            if (String.IsNullOrEmpty(ownerItemId))
            {
                ownerItemNamespace = null;
                ownerItemId = null;
                ownerItemType = null;
            }

            // Uses 201 units: 1 up front, then 10 for each page request and 10 more for each full
            // page. Only Done runs in the finally block.
            monitor = monitor.BeginWork(ScmClientResources.FETCHING_COMPONENTS, 201);

            try
            {
                monitor.Worked(1);

                IScmRichClientRestService client = GetScmRichRestService(repository);

                ParmsGetComponentsByOwner parms = new ParmsGetComponentsByOwner();
                parms.ownerItemNamespace = ownerItemNamespace;
                parms.ownerItemId = ownerItemId;
                parms.ownerItemType = ownerItemType;
                // Must stay equal to the 100 tested below, because a page shorter than pageSize is
                // taken as the last page.
                parms.pageSize = 100;

                List<ScmComponent> resultList = new List<ScmComponent>();

                while (true)
                {
                    ScmComponent2List result = client.getSearchComponents2(parms, new SubProgressMonitor(monitor, MAX_THREADS_DEFAULT));

                    if ((result == null) || (result.Components == null) || (result.Components.Length < 1))
                    {
                        break;
                    }

                    resultList.AddRange(result.Components);

                    if (result.Components.Length < 100)
                    {
                        break;
                    }

                    monitor.Worked(MAX_THREADS_DEFAULT);

                    // The last element of the page supplies the cursor for the next request.
                    parms.lastComponentModifiedDate = DateUtils.GetTotalMilliseconds(result.Components[result.Components.Length - 1].DateModified);
                }

                return resultList;
            }
            finally
            {
                monitor.Done();
            }
        }

        public ScmComponent2List GetComponentsByIds(ITeamRepository repository, String[] compItemIds, IProgressMonitor monitor)
        {
            // Fetches all the listed components in one rich-service call and returns the list
            // object unchanged. Progress uses 10 units: 1 + 8 + 1.
            monitor = monitor.BeginWork(ScmClientResources.FETCHING_COMPONENTS, MAX_THREADS_DEFAULT);

            try
            {
                monitor.Worked(1);
                IScmRichClientRestService client = GetScmRichRestService(repository);
                com.ibm.team.scm.common.rest.ParmsGetComponents parms = new com.ibm.team.scm.common.rest.ParmsGetComponents { componentItemIds = compItemIds };
                return client.getComponents2(parms, new SubProgressMonitor(monitor, 8));
            }
            finally
            {
                monitor.Worked(1);
                monitor.Done();
            }
        }

        public ScmComponent2 GetComponent2ById(ITeamRepository repository, String compItemId, IProgressMonitor monitor)
        {
            monitor = monitor.BeginWork(ScmClientResources.FETCHING_COMPONENTS, MAX_THREADS_DEFAULT);

            try
            {
                monitor.Worked(1);
                IScmRichClientRestService client = GetScmRichRestService(repository);
                // Wraps the single id in a one-element array and returns the first component of
                // the result.
                com.ibm.team.scm.common.rest.ParmsGetComponents parms = new com.ibm.team.scm.common.rest.ParmsGetComponents { componentItemIds = new String[] { compItemId } };
                ScmComponent2List list = client.getComponents2(parms, new SubProgressMonitor(monitor, 8));
                return list.Components[0];
            }
            finally
            {
                monitor.Worked(1);
                monitor.Done();
            }
        }

        /// <summary>
        /// Matches by component name, not id. Lists the components for ownerItemId through the
        /// plain service and returns the first whose Name equals componentName by ordinal
        /// comparison, or null when none matches.
        /// </summary>
        public ComponentDTO getComponentDTOById(ITeamRepository repository, String ownerItemId, String componentName, IProgressMonitor monitor)
        {
            monitor = monitor.BeginWork(ScmClientResources.FETCHING_COMPONENTS, MAX_THREADS_DEFAULT);

            try
            {
                monitor.Worked(1);
                IScmRestService client = GetScmRestService(repository);
                com.ibm.team.scm.service.rest.ParmsGetComponents parms = new com.ibm.team.scm.service.rest.ParmsGetComponents();
                parms.ownerItemId = ownerItemId;
                ComponentListDTO components = client.getComponents(parms, new SubProgressMonitor(monitor, 8));
                ComponentDTO[] compDTOs = components.Items;
                foreach (ComponentDTO dto in compDTOs)
                {
                    if (dto.Component.Name == componentName)
                    {
                        return dto;
                    }
                }

                return null;
            }
            finally
            {
                monitor.Worked(1);
                monitor.Done();
            }
        }

        /// <summary>
        /// Makes the same listing as getComponentDTOById but matches on Component.ItemId, returning
        /// the first match or null.
        /// </summary>
        public ComponentDTO getComponentDTOByComparingComponentId(ITeamRepository repository, String componentId, String ownerItemId, IProgressMonitor monitor)
        {
            monitor = monitor.BeginWork(ScmClientResources.FETCHING_COMPONENTS, MAX_THREADS_DEFAULT);

            try
            {
                monitor.Worked(1);
                IScmRestService client = GetScmRestService(repository);
                com.ibm.team.scm.service.rest.ParmsGetComponents parms = new com.ibm.team.scm.service.rest.ParmsGetComponents();
                parms.ownerItemId = ownerItemId;
                ComponentListDTO components = client.getComponents(parms, new SubProgressMonitor(monitor, 8));
                ComponentDTO[] compDTOs = components.Items;
                foreach (ComponentDTO dto in compDTOs)
                {
                    if (dto.Component.ItemId == componentId)
                    {
                        return dto;
                    }
                }

                return null;
            }
            finally
            {
                monitor.Worked(1);
                monitor.Done();
            }
        }

        /* GET Components */
        public Component[] GetComponentsByWorkspace(ITeamRepository repository, Workspace workspace, IProgressMonitor monitor)
        {
            monitor = monitor.BeginWork(ScmClientResources.FETCHING_COMPONENTS, MAX_THREADS_DEFAULT);

            try
            {
                monitor.Worked(1);
                // Delegates to the item-id overload with an 8-unit sub-monitor; that overload
                // fetches the whole workspace DTO.
                return GetComponentsByWorkspace(repository, workspace.ItemId, new SubProgressMonitor(monitor, 8));
            }
            finally
            {
                monitor.Worked(1);
                monitor.Done();
            }
        }

        /* GET Components */
        public Component[] GetComponentsByWorkspace(ITeamRepository repository, string workspaceItemId, IProgressMonitor monitor)
        {
            monitor = monitor.BeginWork(ScmClientResources.FETCHING_COMPONENTS, MAX_THREADS_DEFAULT);

            try
            {
                monitor.Worked(1);
                // Reads the components from GetWorkspace's DTO. A null Components array becomes an
                // empty array, so callers can iterate the result without a null check.
                WorkspaceDTO workspace = GetWorkspace(repository, workspaceItemId, new SubProgressMonitor(monitor, 8));
                if (workspace.Components != null)
                {
                    return workspace.Components;
                }

                return new Component[] { };
            }
            finally
            {
                monitor.Worked(1);
                monitor.Done();
            }

        }

        /* GET Component */
        public Component GetComponentByIdFromWorkspace(ITeamRepository repository, string workspaceItemId, String componentId, IProgressMonitor monitor)
        {
            monitor = monitor.BeginWork(ScmClientResources.FETCHING_COMPONENTS, MAX_THREADS_DEFAULT);

            try
            {
                monitor.Worked(1);
                // Fetches the whole workspace and returns the first component whose ItemId equals
                // componentId ordinally. Returns null when the workspace has no components or none
                // matches.
                WorkspaceDTO workspace = GetWorkspace(repository, workspaceItemId, new SubProgressMonitor(monitor, 8));
                if (workspace.Components != null)
                {
                    foreach (Component component in workspace.Components)
                    {
                        if (String.Equals(component.ItemId, componentId))
                        {
                            return component;
                        }
                    }
                }
                return null;
            }
            finally
            {
                monitor.Worked(1);
                monitor.Done();
            }
        }

        /// <summary>
        /// Describes process-area owners in two rich-service rounds: first the owners themselves,
        /// then the distinct project areas they report, whose names become OptionalProjectAreaName.
        /// An empty owner list returns an empty list without any request. A null list throws on
        /// Count.
        /// </summary>
        public List<ComponentOwnerWorkingCopy> GetProcessAreaDetailsForComponentOwners(ITeamRepository repository, List<ProcessAreaWorkingCopy> processAreaOwners, IProgressMonitor monitor)
        {
            monitor = monitor.BeginWork(ScmClientResources.GETTING_PROCESS_AREA_DETAILS, MAX_THREADS_DEFAULT);
            List<ComponentOwnerWorkingCopy> ownersDetails = new List<ComponentOwnerWorkingCopy>();

            try
            {
                monitor.Worked(1);
                if (processAreaOwners.Count == 0)
                {
                    return ownersDetails;
                }

                IScmRichClientRestService client = GetScmRichRestService(repository);

                // get ProjectAreas
                ParmsGetProcessAreas parms = new ParmsGetProcessAreas();
                parms.processAreaItemIds = new String[processAreaOwners.Count];
                parms.processAreaItemNamespace = new String[processAreaOwners.Count];
                parms.processAreaItemName = new String[processAreaOwners.Count];
                int i = 0;

                // Fills the three parallel arrays at the same index. Each owner gets its item id,
                // the process namespace, and PROJECT_AREA only when it carries type information
                // marking it a project area; otherwise it gets TEAM_AREA. For example, a team area
                // at index 0 and a project area at index 1 give the names TeamArea and
                // ProjectArea.
                foreach (ProcessAreaWorkingCopy owner in processAreaOwners)
                {
                    parms.processAreaItemIds[i] = owner.ItemId;
                    if (owner.HasTypeInformation && ProcessAreaWorkingCopy.PROJECT_AREA.Equals(owner.Type))
                    {
                        parms.processAreaItemName[i] = PROJECT_AREA;
                    }
                    else
                    {
                        parms.processAreaItemName[i] = TEAM_AREA;
                    }
                    parms.processAreaItemNamespace[i] = PROCESS_AREA_NAME_SPACE;
                    i++;
                }

                ScmProcessAreaResult result = client.getProcessAreas2(parms, new SubProgressMonitor(monitor, 60));
                if (result != null)
                {
                    ScmProcessArea[] processAreas = result.ProcessAreas;
                    // Collects each distinct ProjectAreaId in first-seen order, so the second
                    // request asks for each project area once.
                    List<String> projectAreasForTeamAreas = new List<String>();
                    if ((processAreas != null) && (processAreas.Length > 0))
                    {
                        foreach (ScmProcessArea processArea in processAreas)
                        {
                            if (!projectAreasForTeamAreas.Contains(processArea.ProjectAreaId))
                            {
                                projectAreasForTeamAreas.Add(processArea.ProjectAreaId);
                            }
                        }
                        // Maps project-area item id to name. Only the first name seen for an id is
                        // kept, so a duplicate result cannot make Add throw.
                        Dictionary<String, String> areaNameMap = new Dictionary<String, String>();
                        if (projectAreasForTeamAreas.Count > 0)
                        {
                            parms = new ParmsGetProcessAreas();
                            parms.processAreaItemIds = new String[projectAreasForTeamAreas.Count];
                            parms.processAreaItemNamespace = new String[projectAreasForTeamAreas.Count];
                            parms.processAreaItemName = new String[projectAreasForTeamAreas.Count];
                            i = 0;
                            foreach (String projectAreaItemId in projectAreasForTeamAreas)
                            {
                                parms.processAreaItemIds[i] = projectAreaItemId;
                                parms.processAreaItemName[i] = PROJECT_AREA;
                                parms.processAreaItemNamespace[i] = PROCESS_AREA_NAME_SPACE;
                                i++;
                            }
                            ScmProcessAreaResult moreAreasResult = client.getProcessAreas2(parms, new SubProgressMonitor(monitor, 60));
                            if ((moreAreasResult != null) && (moreAreasResult.ProcessAreas != null) && (moreAreasResult.ProcessAreas.Length > 0))
                            {
                                foreach (ScmProcessArea projectArea in moreAreasResult.ProcessAreas)
                                {
                                    if (!areaNameMap.ContainsKey(projectArea.ItemId))
                                    {
                                        areaNameMap.Add(projectArea.ItemId, projectArea.Name);
                                    }
                                }
                            }
                        }
                        // Builds one owner entry per area returned by the first request, in that
                        // order, with its id, name and item type. The project-area name is
                        // attached only when the second request returned that project area. Owners
                        // that the first request did not return are absent from the result.
                        foreach (ScmProcessArea processArea in processAreas)
                        {
                            ComponentOwnerWorkingCopy componentOwner = new ComponentOwnerWorkingCopy(
                                        processArea.ItemId, processArea.Name, processArea.ItemType);
                            if (areaNameMap.ContainsKey(processArea.ProjectAreaId))
                            {
                                componentOwner.OptionalProjectAreaName = areaNameMap[processArea.ProjectAreaId];
                            }
                            ownersDetails.Add(componentOwner);
                        }
                    }
                }
                return ownersDetails;
            }
            finally
            {
                monitor.Worked(MAX_THREADS_DEFAULT);
                monitor.Done();
            }
        }

        /// <summary>
        /// Turns contributor ids into owner entries holding each returned contributor's id and
        /// name. An empty id list, a null result or no contributors gives an empty list. The list
        /// itself must not be null, because Count is read directly.
        /// </summary>
        public List<ComponentOwnerWorkingCopy> GetUserDetailsForComponentOwners(ITeamRepository repository, List<String> userOwnerIds,
            IProgressMonitor monitor)
        {
            monitor = monitor.BeginWork(ScmClientResources.GETTTING_USER_DETAILS, 100);
            List<ComponentOwnerWorkingCopy> ownersDetails = new List<ComponentOwnerWorkingCopy>();

            try
            {
                monitor.Worked(MAX_THREADS_DEFAULT);

                if (userOwnerIds.Count > 0)
                {
                    ScmContributorList result = GetUserDetails(repository, userOwnerIds, new SubProgressMonitor(monitor, 80));
                    if (result != null)
                    {
                        ScmContributor[] contributors = result.Contributors;
                        if ((contributors != null) && (contributors.Length > 0))
                        {
                            foreach (ScmContributor owner in contributors)
                            {
                                ComponentOwnerWorkingCopy details = new ComponentOwnerWorkingCopy(owner.ItemId, owner.Name);
                                ownersDetails.Add(details);
                            }
                        }
                    }
                }
                return ownersDetails;
            }
            finally
            {
                monitor.Worked(MAX_THREADS_DEFAULT);
                monitor.Done();
            }
        }

        /// <summary>
        /// Returns null without a request for a null or empty id list. Otherwise sends all ids in
        /// one call and returns the rich service's contributor list unchanged.
        /// </summary>
        public ScmContributorList GetUserDetails(ITeamRepository repository, List<String> userOwnerIds,
            IProgressMonitor monitor)
        {
            monitor = monitor.BeginWork(ScmClientResources.GETTTING_USER_DETAILS, 100);

            try
            {
                monitor.Worked(MAX_THREADS_DEFAULT);

                if (userOwnerIds == null || userOwnerIds.Count == 0)
                {
                    return null;
                }

                IScmRichClientRestService client = GetScmRichRestService(repository);
                // get Contributors
                com.ibm.team.scm.common.rest.ParmsGetContributors parms = new com.ibm.team.scm.common.rest.ParmsGetContributors();
                parms.contributorItemIds = userOwnerIds.ToArray();
                return client.getContributors(parms, new SubProgressMonitor(monitor, 80));
            }
            finally
            {
                monitor.Worked(MAX_THREADS_DEFAULT);
                monitor.Done();
            }
        }

        /// <summary>
        /// Looks up every id as a project area in one request; null or empty input returns null.
        /// The first 10 units are reported before the try block, and only Done runs in the finally
        /// block.
        /// </summary>
        public ScmProcessAreaResult GetProjectAreaDetails(ITeamRepository repository, List<String> itemIds, IProgressMonitor monitor)
        {
            monitor = monitor.BeginWork(ScmClientResources.GETTING_PROCESS_AREA_DETAILS, 100);
            monitor.Worked(MAX_THREADS_DEFAULT);
            try
            {
                if (itemIds == null || itemIds.Count == 0)
                {
                    return null;
                }

                // get ProjectAreas
                ParmsGetProcessAreas parms = new ParmsGetProcessAreas();
                parms.processAreaItemIds = new String[itemIds.Count];
                parms.processAreaItemNamespace = new String[itemIds.Count];
                parms.processAreaItemName = new String[itemIds.Count];
                int i = 0;
                foreach (String itemId in itemIds)
                {
                    parms.processAreaItemIds[i] = itemId;
                    parms.processAreaItemName[i] = PROJECT_AREA;
                    parms.processAreaItemNamespace[i] = PROCESS_AREA_NAME_SPACE;
                    i++;
                }
                IScmRichClientRestService client = GetScmRichRestService(repository);
                return client.getProcessAreas2(parms, new SubProgressMonitor(monitor, 80));
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Builds the same request as GetProjectAreaDetails, but every item name is TeamArea.
        /// </summary>
        public ScmProcessAreaResult GetTeamAreaDetails(ITeamRepository repository, List<String> itemIds, IProgressMonitor monitor)
        {
            monitor = monitor.BeginWork(ScmClientResources.GETTING_PROCESS_AREA_DETAILS, 100);
            monitor.Worked(MAX_THREADS_DEFAULT);
            try
            {
                if (itemIds == null || itemIds.Count == 0)
                {
                    return null;
                }

                ParmsGetProcessAreas parms = new ParmsGetProcessAreas();
                parms.processAreaItemIds = new String[itemIds.Count];
                parms.processAreaItemNamespace = new String[itemIds.Count];
                parms.processAreaItemName = new String[itemIds.Count];
                int i = 0;
                foreach (String itemId in itemIds)
                {
                    parms.processAreaItemIds[i] = itemId;
                    parms.processAreaItemName[i] = TEAM_AREA;
                    parms.processAreaItemNamespace[i] = PROCESS_AREA_NAME_SPACE;
                    i++;
                }

                IScmRichClientRestService client = GetScmRichRestService(repository);
                ScmProcessAreaResult result = client.getProcessAreas2(parms, new SubProgressMonitor(monitor, 80));
                return result;
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Builds working copies for the components owned by the given contributor. A first pass
        /// collects the distinct ReadDefersTo ids, and those ids are looked up as project areas to
        /// get their names. A second pass creates each working copy with the contributor as owner
        /// and the component's read scope. When the component has a ReadDefersTo handle, that id
        /// becomes the visibility's defining parent, with the matching project-area name if one was
        /// returned. Progress uses 100 units: 10 + 40 + 20 + 10, and the 20 are unreported when no
        /// component defers its read access.
        /// </summary>
        public List<ComponentWorkingCopy> GetComponentsForContributor(ITeamRepository repository, Contributor user, IProgressMonitor monitor)
        {
            monitor = monitor.BeginWork(ScmClientResources.FETCHING_COMPONENTS, 100);
            List<ComponentWorkingCopy> components = new List<ComponentWorkingCopy>();

            try
            {
                monitor.Worked(MAX_THREADS_DEFAULT);
                List<ScmComponent> componentsOwnedByUser = GetComponentsOwnedByContributor(repository, user.ItemId,
                    new SubProgressMonitor(monitor, 40));

                List<String> projectAreasForComponents = new List<String>();

                foreach (ScmComponent comp in componentsOwnedByUser)
                {
                    ScmComponent2 comp2 = comp as ScmComponent2;
                    String readScope = comp2.ReadScope;
                    ScmHandle definingParent = comp2.ReadDefersTo;

                    if (definingParent != null && !projectAreasForComponents.Contains(definingParent.ItemId))
                    {
                        projectAreasForComponents.Add(definingParent.ItemId);
                    }
                }

                Dictionary<String, String> itemNameMap = new Dictionary<String, String>();
                if (projectAreasForComponents.Count != 0)
                {
                    ScmProcessAreaResult areas = GetProjectAreaDetails(repository, projectAreasForComponents,
                        new SubProgressMonitor(monitor, 20));
                    // A null result or null ProcessAreas is iterated as an empty array, which
                    // leaves the name map empty and every OptionalProjectAreaName unset.
                    foreach (ScmProcessArea item in (areas != null && areas.ProcessAreas != null) ? areas.ProcessAreas : new ScmProcessArea[0])
                    {
                        if (!itemNameMap.ContainsKey(item.ItemId))
                        {
                            itemNameMap.Add(item.ItemId, item.Name);
                        }
                    }
                }
                foreach (ScmComponent component in componentsOwnedByUser)
                {
                    ComponentOwnerWorkingCopy ownerDetails = new ComponentOwnerWorkingCopy(user.ItemId, user.Name);

                    ScmComponent2 comp2 = component as ScmComponent2;
                    String readScope = comp2.ReadScope;
                    String definingParent = null;
                    ScmHandle parent = comp2.ReadDefersTo;
                    // Every non-null parent id was added to projectAreasForComponents in the first
                    // pass, so this test holds whenever the parent is set. The name is applied
                    // only if the lookup returned that area.
                    if (parent != null && projectAreasForComponents.Contains(parent.ItemId))
                    {
                        definingParent = parent.ItemId;
                        String areaName;
                        if (itemNameMap.TryGetValue(definingParent, out areaName))
                        {
                            ownerDetails.OptionalProjectAreaName = areaName;
                        }
                    }

                    ComponentWorkingCopy componentWorkingCopy = new ComponentWorkingCopy(repository,
                                                                        component.ItemId,
                                                                        component.Name,
                                                                        new SourceArtifactVisibility(readScope, definingParent),
                                                                        ownerDetails);
                    components.Add(componentWorkingCopy);
                }
                return components;
            }
            finally
            {
                monitor.Worked(MAX_THREADS_DEFAULT);
                monitor.Done();
            }
        }


        /// <summary>
        /// Gathers the components owned by the project area and by each of its team areas into one
        /// list. Each becomes a working copy whose owner entry is typed ProjectArea or TeamArea and
        /// whose OptionalProjectAreaName is always the project area's name. Progress uses 100
        /// units: 10 + 40 for the project area + 40 shared among the team areas + 10.
        /// </summary>
        public List<ComponentWorkingCopy> GetComponentsForProjectArea(ITeamRepository repository,
            ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor)
        {
            monitor = monitor.BeginWork(ScmClientResources.FETCHING_COMPONENTS, 100);
            List<ComponentWorkingCopy> components = new List<ComponentWorkingCopy>();
            try
            {
                monitor.Worked(MAX_THREADS_DEFAULT);
                // get component owned by project
                List<ScmComponent> componentsForProject = GetComponentsOwnedByProjectArea(repository,
                    projectArea.DTO.ItemId, new SubProgressMonitor(monitor, 40));

                // teamAreas must not be null, and Dictionary.Add throws ArgumentException if two
                // team areas share an item id.
                List<TeamAreaWorkingCopy> teamAreas = projectArea.teamAreas;
                Dictionary<String, String> teamAreaNames = new Dictionary<String, String>();
                foreach (TeamAreaWorkingCopy teamArea in teamAreas)
                {
                    teamAreaNames.Add(teamArea.ItemId, teamArea.Name);
                }

                SubProgressMonitor subMonitor = new SubProgressMonitor(monitor, 40);
                // Sizes the sub-monitor at one unit per team area plus one, and each team-area
                // query takes one unit. For example, 3 team areas give a total of 4, of which the
                // queries report 3.
                subMonitor.BeginWork(ScmClientResources.FETCHING_COMPONENTS, teamAreas.Count + 1);
                foreach (String teamAreaItemId in teamAreaNames.Keys)
                {
                    List<ScmComponent> componentsForTeamArea = GetComponentsOwnedByTeamArea(repository,
                        teamAreaItemId, new SubProgressMonitor(subMonitor, 1));

                    // Team-area results are appended to the list returned for the project area, so
                    // project-area components come first.
                    componentsForProject.AddRange(componentsForTeamArea);
                }
                // get owner info
                foreach (ScmComponent component in componentsForProject)
                {
                    ComponentOwnerWorkingCopy ownerDetails = null;
                    String type = TEAM_AREA;
                    // Owners other than the project area are looked up in teamAreaNames. Their
                    // components came from the team-area queries above, so the owner id is
                    // expected among its keys; an owner outside it would throw
                    // KeyNotFoundException.
                    if (component.Owner.ItemId.Equals(projectArea.DTO.ItemId))
                    {
                        type = PROJECT_AREA;
                        ownerDetails = new ComponentOwnerWorkingCopy(
                                component.Owner.ItemId,
                                projectArea.DTO.Name,
                                type);
                    }
                    else
                    {
                        ownerDetails = new ComponentOwnerWorkingCopy(
                                 component.Owner.ItemId,
                                 teamAreaNames[component.Owner.ItemId],
                                 type);
                    }
                    ownerDetails.OptionalProjectAreaName = projectArea.DTO.Name;
                    // Components that are not ScmComponent2 keep an empty read scope and a null
                    // defining parent.
                    String readScope = string.Empty;
                    ScmHandle definingParent = null;
                    String definingParentItemId = null;
                    ScmComponent2 comp2 = component as ScmComponent2;
                    if (comp2 != null)
                    {
                        readScope = comp2.ReadScope;
                        definingParent = comp2.ReadDefersTo;
                        if (definingParent != null)
                        {
                            definingParentItemId = definingParent.ItemId;
                        }
                    }

                    ComponentWorkingCopy componentWorkingCopy = new ComponentWorkingCopy(repository,
                                                                        component.ItemId,
                                                                        component.Name,
                                                                        new SourceArtifactVisibility(readScope, definingParentItemId),
                                                                        ownerDetails);
                    components.Add(componentWorkingCopy);
                }
                return components;
            }
            finally
            {
                monitor.Worked(MAX_THREADS_DEFAULT);
                monitor.Done();
            }
        }

        /* GET History value objects */
        public HistoryDTO GetFileHistory(ITeamRepository repository, String workspaceId, String componentId,
            String fileItemId, IProgressMonitor monitor)
        {
            // Requests history for one file item within the workspace and component, identified by
            // the file item type id, '/', and the file's id. Progress uses 10 units: 1 + 8 + 1.
            monitor = monitor.BeginWork(ScmClientResources.GET_FILE_HISTORY, MAX_THREADS_DEFAULT);
            try
            {
                monitor.Worked(1);
                IScmRestService client = GetScmRestService(repository);
                ParmsGetHistory parms = new ParmsGetHistory();
                parms.workspaceItemId = workspaceId;
                parms.componentItemId = componentId;
                parms.oid = COM_IBM_TEAM_FILESYSTEM_FILEITEM + '/' + fileItemId;
                return client.getHistory(parms, new SubProgressMonitor(monitor, 8));
            }
            finally
            {
                monitor.Worked(1);
                monitor.Done();
            }
        }

        /* GET History value objects */
        public HistoryDTO GetComponentHistory(ITeamRepository repository, string workspaceId, String componentId, IProgressMonitor monitor)
        {
            // Sends the same request without an oid, so only the workspace and component identify
            // what the history is asked for.
            monitor = monitor.BeginWork(ScmClientResources.GET_COMPONENT_HISTORY, MAX_THREADS_DEFAULT);
            try
            {
                monitor.Worked(1);
                IScmRestService client = GetScmRestService(repository);
                ParmsGetHistory parms = new ParmsGetHistory();
                parms.workspaceItemId = workspaceId;
                parms.componentItemId = componentId;
                return client.getHistory(parms, new SubProgressMonitor(monitor, 8));
            }
            finally
            {
                monitor.Worked(1);
                monitor.Done();
            }

        }

        /// <summary>
        /// Uses the rich service, with the workspace as the context and the file item as the
        /// versionable. It requests a desired page size of 100 together with the merge graph and
        /// returns the service's ScmItemHistory unchanged. The service is resolved inline, along
        /// the same path as GetScmRichRestService.
        /// </summary>
        public ScmItemHistory GetItemHistory(ITeamRepository repository, String workspaceId, String componentId, String fileItemId, IProgressMonitor monitor)
        {
            monitor = monitor.BeginWork(ScmClientResources.GET_FILE_HISTORY, MAX_THREADS_DEFAULT);
            try
            {
                monitor.Worked(1);
                ServiceInterfaceManager sim = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository);
                IScmRichClientRestService client = sim.GetModeledRestServiceInterface<IScmRichClientRestService>();

                ParmsGetItemHistory parms = new ParmsGetItemHistory();
                parms.contextItemType = WORKSPACE;
                parms.contextItemNamespace = "com.ibm.team.scm";
                parms.contextItemId = workspaceId;
                parms.componentItemId = componentId;
                parms.versionableItemType = "FileItem";
                parms.versionableItemNamespace = "com.ibm.team.filesystem";
                parms.versionableItemId = fileItemId;
                parms.desiredPageSize = 100;
                parms.requireMergeGraph = true;

                return client.getItemHistory(parms, new SubProgressMonitor(monitor, 8));
            }
            finally
            {
                monitor.Worked(1);
                monitor.Done();
            }
        }

        /// <summary>
        /// Asks the rich service for the intermediate history of one versionable within one change
        /// set; the versionable is given by its id, namespace and type. No task is begun here:
        /// Worked, the 8-unit sub-monitor and Done all go to the monitor the caller passes, so they
        /// count against whatever task the caller has open on it.
        /// </summary>
        public ScmIntermediateHistory GetChangeSetHistory(ITeamRepository repository, String changeSetItemId,
            String versionableItemId, String versionableItemNamespace, String versionableType, IProgressMonitor monitor)
        {
            monitor.Worked(1);
            try
            {
                ServiceInterfaceManager sim = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository);
                IScmRichClientRestService client = sim.GetModeledRestServiceInterface<IScmRichClientRestService>();

                ParmsGetIntermediateHistory parms = new ParmsGetIntermediateHistory();
                parms.changeSetItemId = changeSetItemId;
                parms.versionableItemId = versionableItemId;
                parms.versionableItemNamespace = versionableItemNamespace;
                parms.versionableItemType = versionableType;

                return client.getChangeSetHistory(parms, new SubProgressMonitor(monitor, 8));
            }
            finally
            {
                monitor.Worked(1);
                monitor.Done();
            }

        }

        /// <summary>
        /// Fetches the listed change sets with OSLC links included and maps each change set item id
        /// to its link array. Change sets with null links are left out, and for a repeated id only
        /// the first entry is kept. The map is empty when nothing comes back, and it is returned
        /// only when no exception escapes.
        /// </summary>
        public IDictionary<string, ScmOslcLink[]> GetOSLCLinks(ITeamRepository repository, String progressMessage, String[] changeSetIDs,
            string repositoryURL, IProgressMonitor monitor)
        {
            Dictionary<string, ScmOslcLink[]> uriMap = new Dictionary<string, ScmOslcLink[]>();

            // The task title is the caller's progressMessage rather than a resource string.
            monitor = monitor.BeginWork(progressMessage, 20);
            try
            {
                ServiceInterfaceManager sim =
                    RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository);
                IScmRichClientRestService client = sim.GetModeledRestServiceInterface<IScmRichClientRestService>();

                // Reasons are not requested and changes are excluded; only the links are read from
                // each returned change set.
                ParmsGetChangeSets parms = new ParmsGetChangeSets();
                parms.changeSetItemIds = changeSetIDs;
                parms.includeOslcLinks = true;
                parms.includeReasons = false;
                parms.excludeChanges = true;

                monitor.Worked(5);
                ScmChangeSetList items = client.getChangeSets(parms, new SubProgressMonitor(monitor, MAX_THREADS_DEFAULT));
                if ((items != null) && (items.ChangeSets != null))
                {
                    foreach (ScmChangeSet cset in items.ChangeSets)
                    {
                        if (cset.OslcLinks != null && !uriMap.ContainsKey(cset.ItemId))
                        {
                            uriMap.Add(cset.ItemId, cset.OslcLinks);
                        }
                    }
                }
                monitor.Worked(MAX_THREADS_DEFAULT);
            }
            finally
            {
                monitor.Done();
            }

            return uriMap;
        }

        public BaselineSet[] GetBaselines(ITeamRepository repository, String workspaceId, IProgressMonitor monitor)
        {
            // Returns the baseline sets the plain service reports for the workspace, unchanged.
            // Progress uses 10 units: 1 + 8 + 1.
            monitor = monitor.BeginWork(ScmClientResources.GETTING_BASELINES, MAX_THREADS_DEFAULT);

            try
            {
                monitor.Worked(1);

                IScmRestService client = GetScmRestService(repository);
                ParmsGetBaselineSets parms = new ParmsGetBaselineSets();
                parms.workspaceItemId = workspaceId;
                BaselineSet[] baselineSetsArray = client.getBaselineSets(parms, new SubProgressMonitor(monitor, 8));
                return baselineSetsArray;
            }
            finally
            {
                monitor.Worked(1);
                monitor.Done();
            }
        }

        /* GET Consolidated Changes Report for a List of Change Sets */
        public ScmConsolidatedChangesReport GetConsolidatedChangesReport(ITeamRepository repository, String[] changeSetIds,
            int nextPageDescriptor, IProgressMonitor monitor)
        {
            // Validates before touching the monitor. A null repository, a null or empty id array
            // or a negative page descriptor is traced as an error and returns null with no task
            // begun. Zero is an accepted page descriptor.
            if ((repository == null) || (changeSetIds == null) || (changeSetIds.Length <= 0) || nextPageDescriptor < 0)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "ScmClient.GetConsolidatedChangesReport(): Invalid input");
                return null;
            }

            monitor = monitor.BeginWork(ScmClientResources.GETTING_CONSOLIDATED_CHANGES, 20);

            ScmConsolidatedChangesReport report = null;

            try
            {
                monitor.Worked(5);
                IScmRichClientRestService client = GetScmRichRestService(repository);
                // A null rich service is traced and returns null; Done still runs in the finally
                // block.
                if (client == null)
                {
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Error,
                        "ScmClient.GetConsolidatedChangeSetReport(): Error getting ScmRichClientService");
                    return null;
                }

                ParmsGetConsolidatedChanges parms = new ParmsGetConsolidatedChanges();
                parms.changeSetIds = changeSetIds;
                // The page descriptor is passed as given. This method sends one request per call,
                // so a caller wanting further pages calls it again with another descriptor.
                parms.nextPageDescriptor = nextPageDescriptor;

                report = client.postGetConsolidatedChanges(parms, new SubProgressMonitor(monitor, MAX_THREADS_DEFAULT));
            }
            catch (Exception e)
            {
                // The error message and the exception are traced before the exception is rethrown,
                // so a record remains even if a caller swallows it.
                report = null;
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Error,
                    "ScmClient.GetConsolidateChangeSetsReport(): Error while getting consolidated changes; Re-Throwing...");
                RTCTrace.Exception(e);
                throw e;
            }
            finally
            {
                monitor.Done();
            }

            return report;
        }

    public ScmConsolidatedChangeSetsPathReport GetConsolidatedParentPaths(ITeamRepository repository,
        String[] changeSetIds, String[] parentIds, String[] changedParentIds, String workspaceItemId, IProgressMonitor monitor)
    {
        // Follows the same validation, tracing and rethrow pattern as
        // GetConsolidatedChangesReport, here asking for parent paths within a workspace context.
        // changeSetIds must be non-empty, while parentIds and changedParentIds need only be
        // non-null and may be empty. workspaceItemId is passed through as given.
        if ((repository == null) || (changeSetIds == null) || (changeSetIds.Length <= 0) || parentIds == null ||
            changedParentIds == null)
        {
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "ScmClient.GetConsolidatedParentPaths(): Invalid input");
            return null;
        }

        monitor = monitor.BeginWork(ScmClientResources.GETTING_CONSOLIDATED_CHANGES, 20);

        ScmConsolidatedChangeSetsPathReport report = null;

        try
        {
            monitor.Worked(5);
            IScmRichClientRestService client = GetScmRichRestService(repository);
            if (client == null)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Error,
                    "ScmClient.GetConsolidatedParentPaths(): Error getting ScmRichClientService");
                return null;
            }

            ParmsConsolidatedParentPaths parms = new ParmsConsolidatedParentPaths();
            // The context is the workspace type in the com.ibm.team.scm namespace, the same
            // context GetItemHistory uses.
            parms.contextItemNamespace = "com.ibm.team.scm";
            parms.contextItemType = WORKSPACE;
            parms.contextItemId = workspaceItemId;
            parms.changeSetIds = changeSetIds;
            parms.parentIds = parentIds;
            parms.changedParentIds = changedParentIds;

            report = client.postGetConsolidatedParentPaths(parms, new SubProgressMonitor(monitor, MAX_THREADS_DEFAULT));
        }
        catch (Exception e)
        {
            report = null;
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Error,
                "ScmClient.GetConsolidateParentPaths(): Error while getting consolidated parent paths; Re-Throwing...");
            RTCTrace.Exception(e);
            throw e;
        }
        finally
        {
            monitor.Done();
        }

        return report;
    }
}
}
