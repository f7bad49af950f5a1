/*
 * Wraps the modeled REST interface IVSClientService so that process-area, project-area, team-area,
 * contributor, development-line and iteration queries can be made against a chosen repository.
 * Every query method follows the same path. It asks RepositoryRestServiceProxy.DefaultInstance for
 * that repository's ServiceInterfaceManager, obtains IVSClientService from it, fills a parameter
 * object, calls the service with null as the second argument, and returns the result untouched.
 * The only fields are static ones that back a single lazily created instance guarded by a lock.
 */
using System;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.common;
using com.ibm.team.repository.service.rest.internalimpl;
using com.ibm.team.repository.service.rest;
using com.ibm.team.vs.@internal.service.dto;
using com.ibm.team.vs.service;
using ParmsGetContributors = com.ibm.team.vs.service.ParmsGetContributors;

namespace com.ibm.team.process.client.internalimpl
{

    internal class ProcessClientProxy
    {
        /// <summary>
        /// Set on the first read of DefaultInstance and never reassigned afterward, since the
        /// getter is the only writer.
        /// </summary>
        private static ProcessClientProxy instance = null;

        /// <summary>
        /// Dedicated lock object, so no outside code can lock on the same monitor.
        /// </summary>
        private static Object lockInstance = new Object();

        public static ProcessClientProxy DefaultInstance
        {
            get
            {
                // The lock makes the null check and the creation one step. Without it, two threads
                // reading DefaultInstance at once could each build a proxy. The return can sit
                // outside the lock because instance never changes once set.
                lock (lockInstance)
                {
                    if (instance == null)
                    {
                        instance = new ProcessClientProxy();
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// A private constructor forces every caller through DefaultInstance.
        /// </summary>
        private ProcessClientProxy() { }

        public ProcessAreaDTO[] GetProcessAreasForUser(ITeamRepository repository, String userID)
        {
            // The manager is resolved again on every call and nothing is cached here, so switching
            // repositories between calls needs no extra handling.
            ServiceInterfaceManager manager = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository);
            IVSClientService service = manager.GetModeledRestServiceInterface<IVSClientService>();


            ParmsGetProcessAreasForUser parm = new ParmsGetProcessAreasForUser();
            parm.userId = userID;
            // Every service call in this class passes null as its second argument.
            ProcessAreaDTO[] processAreasDTO = service.getProcessAreasForUser(parm, null);

            return processAreasDTO;
        }

        /// <summary>
        /// Both flags go to the service as given; this class does not check combinations such as
        /// both being true.
        /// </summary>
        public ProjectAreaDTO[] GetAllProjectAreas(ITeamRepository repository, bool hideArchivedProjects, bool onlyArchivedProjects)
        {
            ServiceInterfaceManager manager = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository);
            IVSClientService service = manager.GetModeledRestServiceInterface<IVSClientService>();

            ParmsGetAllProjectAreas parm = new ParmsGetAllProjectAreas();
            parm.hideArchivedProjects = hideArchivedProjects;
            parm.onlyArchivedProjects = onlyArchivedProjects;

            return service.getAllProjectAreas(parm, null);
        }

        /// <summary>
        /// This lookup and the next three share ParmsUUID. Its single uuid field carries a
        /// project-area or team-area id, depending on which service method is called.
        /// </summary>
        public ProjectAreaDTO GetProjectAreaByUUID(ITeamRepository repository, String uuid)
        {
            ServiceInterfaceManager manager = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository);
            IVSClientService service = manager.GetModeledRestServiceInterface<IVSClientService>();

            ParmsUUID parm = new ParmsUUID();
            parm.uuid = uuid;

            return service.getProjectAreaByUUID(parm, null);
        }

        public TeamAreaDTO GetTeamAreaByUUID(ITeamRepository repository, String uuid)
        {
            ServiceInterfaceManager manager = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository);
            IVSClientService service = manager.GetModeledRestServiceInterface<IVSClientService>();

            ParmsUUID parm = new ParmsUUID();
            parm.uuid = uuid;

            return service.getTeamAreaByUUID(parm, null);
        }

        public ProcessAreaDTO GetProjectHierarchy(ITeamRepository repository, String projectAreaId)
        {
            ServiceInterfaceManager manager = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository);
            IVSClientService service = manager.GetModeledRestServiceInterface<IVSClientService>();

            ParmsUUID parm = new ParmsUUID();
            parm.uuid = projectAreaId;

            return service.getProjectHierarchy(parm, null);
        }

        public ProcessAreaDTO GetHierarchyForTeamArea(ITeamRepository repository, String teamAreaId)
        {
            ServiceInterfaceManager manager = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository);
            IVSClientService service = manager.GetModeledRestServiceInterface<IVSClientService>();

            ParmsUUID parm = new ParmsUUID();
            parm.uuid = teamAreaId;

            return service.getHierarchyForTeamArea(parm, null);
        }

        /// <summary>
        /// pageNum and pageSize are nullable and are forwarded unchanged, null included.
        /// searchField arrives here as a string and is passed through as is. The service returns a
        /// ResultSetDTO rather than an array.
        /// </summary>
        public ResultSetDTO getContributors(string searchTerm, string searchField, int? pageNum, int? pageSize, bool hideAdminGuest, bool hideUnassigned,
                bool hideArchivedUsers, string filterOutUsers, ITeamRepository repository)
        {
            ServiceInterfaceManager manager = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository);
            IVSClientService service = manager.GetModeledRestServiceInterface<IVSClientService>();

            ParmsGetContributors parm = new ParmsGetContributors();
            parm.searchTerm = searchTerm;
            parm.searchField = searchField;
            parm.pageNum = pageNum;
            parm.pageSize = pageSize;
            parm.hideAdminGuest = hideAdminGuest;
            parm.hideArchivedUsers = hideArchivedUsers;
            parm.hideUnassigned = hideUnassigned;
            parm.filterOutUsers = filterOutUsers;

            ResultSetDTO rs = service.getContributors(parm, null);

            return rs;
        }

        public DevelopmentLineDTO[] GetDevLinesForProjectArea(ITeamRepository repository, String paUUID, bool includeArchive)
        {
            ServiceInterfaceManager manager = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository);
            IVSClientService service = manager.GetModeledRestServiceInterface<IVSClientService>();

            // The includeArchive argument maps to the includeArchived field of the parameter
            // object.
            ParmsGetDevelopmentLines parm = new ParmsGetDevelopmentLines() { uuid = paUUID, includeArchived = includeArchive };
            DevelopmentLineDTO[] result = service.getProjectDevelopmentLines(parm, null);

            return result;
        }

        public IterationDTO[] GetIterationsForDevLines(ITeamRepository repository, String devLineUUID, bool includeArchive)
        {
            ServiceInterfaceManager manager = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository);
            IVSClientService service = manager.GetModeledRestServiceInterface<IVSClientService>();

            // ParmsGetIterations serves both development lines and team areas. Whether
            // getIterations or getTeamAreaIterations is called decides how the uuid is read.
            ParmsGetIterations parm = new ParmsGetIterations() { uuid = devLineUUID, includeArchived = includeArchive };
            IterationDTO[] result = service.getIterations(parm, null);

            return result;
        }

        public IterationDTO[] GetIterationsForTeamArea(ITeamRepository repository, String teamAreaUuid, bool includeArchive)
        {
            ServiceInterfaceManager manager = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository);
            IVSClientService service = manager.GetModeledRestServiceInterface<IVSClientService>();

            ParmsGetIterations parm = new ParmsGetIterations() { uuid = teamAreaUuid, includeArchived = includeArchive };
            IterationDTO[] result = service.getTeamAreaIterations(parm, null);

            return result;
        }
    }
}
