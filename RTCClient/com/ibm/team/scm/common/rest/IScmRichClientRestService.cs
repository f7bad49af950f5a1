/*
 * Declares the REST contract for SCM rich-client queries against the scmrest endpoints. Each
 * method takes one parameter wrapper and a progress monitor and returns a result DTO. The
 * wrapper's public fields correspond to the query parameters shown in the wrapper's own comments.
 * Several wrappers carry paging fields: desiredPageSize, pageSize, or pageSize together with
 * nextPageDescriptor. Some wrappers set caps as constants, such as MAX_CHANGESETS, MAX_TARGETS and
 * MAX_VERSIONABLES. Array fields that describe the same items, such as namespaces, types and ids,
 * are documented as having equal lengths.
 */
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.foundation.dtos;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.common.transport;

namespace com.ibm.team.scm.common.rest
{
	/// <summary>
	/// The service identity is a literal string that currently equals this interface's fully
	/// qualified name. Renaming the interface or moving its namespace does not change that string.
	/// </summary>
	[RestServiceName("com.ibm.team.scm.common.rest.IScmRichClientRestService")]
    public interface IScmRichClientRestService : ITeamModelledRestService
	{
		// scm/scmrest/itemHistory
		ScmItemHistory getItemHistory(ParmsGetItemHistory parms, IProgressMonitor monitor);

		// scm/scmrest/allInRepositoryItemHistory
		ScmItemHistory getAllInRepositoryItemHistory(ParmsGetAllInRepositoryItemHistory parms, IProgressMonitor monitor);
		
		// scm/scmrest/contributors
		ScmContributorList getContributors(ParmsGetContributors parms, IProgressMonitor monitor);
		
		// scm/scmrest/changeSets
		ScmChangeSetList getChangeSets(ParmsGetChangeSets parms, IProgressMonitor monitor);
		
		// scm/scmrest/processAreas2
		ScmProcessAreaResult getProcessAreas2(ParmsGetProcessAreas parms, IProgressMonitor monitor);
		
		// scm/scmrest/components2
		ScmComponent2List getComponents2(ParmsGetComponents parms, IProgressMonitor monitor);
		
		// scm/scmrest/versionables
		ScmVersionablePathList getVersionables(ParmsGetVersionables parms, IProgressMonitor monitor);
		
		// scm/scmrest/paths
		ScmVersionablePathList getVersionablePaths(ParmsGetPaths parms, IProgressMonitor monitor);
		
		// scm/scmrest/versionableChildren
		ScmFolderEntryReportList getVersionableChildren(ParmsGetVersionableChildren parms, IProgressMonitor monitor);
		
		// scm/scmrest/componentsByOwner
		// http://host:port/jazz/scmrest/componentsByOwner
		ScmComponent2List getSearchComponents2(ParmsGetComponentsByOwner parms, IProgressMonitor monitor);
		
		// scm/scmrest/changeSetLocations
		ScmChangeSetLocationsResult getChangeSetLocations(ParmsGetChangeSetLocations parms, IProgressMonitor monitor);
		
		// scm/scmrest/intermediateHistory
		ScmIntermediateHistory getChangeSetHistory(ParmsGetIntermediateHistory parms, IProgressMonitor monitor);
				    
		// scm/scmrest/versionablePermissions
		// http://localhost:8080/ccm/scmrest/versionablePermissions
		ScmVersionablePermissionsResult getVersionablePermissions(ParmsGetVersionablePermissions parms, IProgressMonitor monitor);
		
		// http://host:port/ccm/scmrest/consolidatedChanges?pageSize=64
		ScmConsolidatedChangesReport postGetConsolidatedChanges(ParmsGetConsolidatedChanges parms, IProgressMonitor monitor);
						
		// http://host:port/ccm/scmrest/consolidatedChangeSetsPath?pageSize=64
		ScmConsolidatedChangeSetsPathReport postGetConsolidatedParentPaths(ParmsConsolidatedParentPaths parms, IProgressMonitor monitor);
	}
}
