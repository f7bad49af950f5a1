/*
 * Groups the arguments of process configuration requests into plain classes, one per request
 * shape, each marked with IParameterWrapper and holding only public fields.
 */
using System.Net.Security;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.vs.service
{
	public class ParmsUUID : IParameterWrapper { 
			public string uuid; 
		}

	public class ParmsGetAllProjectAreas : IParameterWrapper { 
			public bool hideArchivedProjects; 
			public bool onlyArchivedProjects; 
			public string nameFilter; 
		}

	public class ParmsGetProcessAreasForUser : IParameterWrapper { 
			public string itemId; 
			public string userId; 
		}

	public class ParmsGetDevelopmentLines : IParameterWrapper { 
			public string uuid; 
			public bool includeArchived; 
		}


	public class ParmsGetIterations : IParameterWrapper { 
			public string uuid; 
			public bool includeArchived; 
		}


	public class ParmsGetContributors : IParameterWrapper {
			public string searchTerm;
			public string searchField;
			/// <summary>
			/// Nullable, so the page number and page size can be left unset instead of defaulting
			/// to 0.
			/// </summary>
			public int? pageNum;
			public int? pageSize;
			public bool hideAdminGuest;
			public bool hideUnassigned;
			public bool hideArchivedUsers;
			public string filterOutUsers;
		}

    public class ParamsGetCompactRenderingRepresentrations : IParameterWrapper {
        /// <summary>
        /// An array, so one request can carry several URIs.
        /// </summary>
        public string[] uri;
    }
}
