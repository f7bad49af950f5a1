using System;
using com.ibm.team.scm.rest.dto;
using com.ibm.team.scm.dto;
using com.ibm.team.foundation.dtos;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.common.transport;

namespace com.ibm.team.scm.service.rest
{
	/// <summary>
	/// The service is identified by this string, not by the C# interface name, so renaming or
	/// moving the interface leaves the service it reaches unchanged.
	/// </summary>
	[RestServiceName("com.ibm.team.scm.common.internal.rest.IScmRestService")]
    public interface IScmRestService : ITeamModelledRestService
	{
		// http://localhost:9080/jazz/scm/workspace?searchCriteria={ownerItemId=_cTmSQG7nEdy5xtzpt1COSA,projectAreaItemId=_bVBkgG7nEdy5xtzpt1COSA}
		WorkspaceListDTO getWorkspaces(ParmsGetWorkspaces parms, IProgressMonitor monitor);	
		
	    // http://localhost:9080/jazz/scm/component?
		// ownerItemId=_rZvJ0HPuEd-RxZCVFVE
		ComponentListDTO getComponents(ParmsGetComponents parms, IProgressMonitor monitor);
		
		// http://localhost:9080/jazz/scm/baseline?
		// workspaceItemId=_rZvJ0HPuEd-RxZCVFVE
		BaselineSet[] getBaselineSets(ParmsGetBaselineSets parms, IProgressMonitor monitor);	
		
		// http://localhost:9080/jazz/scm/versionable?
		// componentItemId=_6gwhnHPuEd-RxZCVFVE
		// workspaceItemId=_rZvJ0HPuEd-RxZCVFVE
		VersionableDTO getVersionable(ParmsGetVersionable parms, IProgressMonitor monitor);
		
		// http://localhost:9080/jazz/scm/workspace?workspaceItemId=_rZvJ0HPuEd-RxZCVFVE
		WorkspaceDTO getWorkspace(ParmsGetWorkspace parms, IProgressMonitor monitor);
		
		// http://localhost:9081/jazz/scm/workspace?
		// nameFilter=Workspace
		// matchStreams=true
		// matchWorkspaces=true
		// matchOwners=false
		// startIndex=[optional index - default is 0]
		// count=[optional max size of the page - default is 100]
		WorkspaceListDTO getWorkspacesByName(ParmsGetWorkspacesByName parms, IProgressMonitor monitor);	
		
		// http://localhost:9081/jazz/scm/workspace?name=Workspace&isPersistent=false&processAreaId=_6gvjMHPuEd-RxZCVFVE&seedUuid=_AjT4YaXOEeKQJIO2pdzq3g
		WorkspaceDTO postWorkspace(ParmsPostWorkspace parms, IProgressMonitor monitor);	
		WorkspaceDTO postPutWorkspace(ParmsPutWorkspace parms, IProgressMonitor monitor);
	
		// http://localhost:9080/jazz/scm/history?
		// workspaceItemId=_rZvJ0HPuEd-RxZCVFVE
		// componentItemId=_6gwhnHPuEd-RxZCVFVE
		// oid=_q-KwoHPuEd-RxZCVFVE
		// last=_q-KwoHPuEd-RxZCVFVE
		// first=
		// n=6
	    HistoryDTO getHistory(ParmsGetHistory parms, IProgressMonitor monitor);
		
		// http://localhost:9080/jazz/scm/changeSet?ownerItemId=&projectAreaItemId=
		ChangeSetDTO[] getTeamChanges(ParmsGetTeamChanges parms, IProgressMonitor monitor);


		// http://host:port/ccm/scm/componentizedFolderEntry?workspaceItemId= 
		ComponentizedFolderEntryReport[] getBatchChildEntriesForRoot(ParmsGetBatchChildEntriesForRoot parms, IProgressMonitor monitor);

		// http://localhost:9080/jazz/scm/findChangeSets?searchCriteria={
		// "changeType":83,
		// "contextHandleItemId":<context handle uuid>, (Task or WI only)
		// "contextType":<context type namespace>, (Task or WI only)
		// "authorContributorItemId":<author contributor uuid>,       
		// "versionableItemId":<versionable item uuid>,       
		// "modifiedBeforeTimestamp":<before timestamp numeric>,
		// "modifiedAfterTimestamp":<after timestamp numeric>,
		// } & start=<0 based index> & length=<max count to return>
		ItemQueryPageDTO getFindChangeSets(ParmsChangeSetSearchCriteria searchCriteria, IProgressMonitor monitor);


		// http://localhost:9080/jazz/scm/findLocks?searchCriteria={"tokenItemId":<uuid>, "componentItemId":<uuid>, "versionableItemId":<uuid>, "versionableItemType":<item type url-enc>, "versionableItemTypeNamespace":<namespace url-enc> ...}		
		WorkspaceLocks[] getFindLocks(ParmsLockSearchCriteria searchCriteria, IProgressMonitor monitor);
	}

/// <summary>
/// String and flag values for request parameters, such as the changeType criterion of
/// getFindChangeSets.
/// </summary>
public static class IScmRestServiceConsts
{
	// Accessibility
	public const string PUBLIC  = "public";
	public const string PROJECT = "project";
	public const string PRIVATE = "private";

	// Context
	public const string CONTEXT_WORKSPACE = "workspace";
	public const string CONTEXT_BASELINE = "baseline";
	public const string CONTEXT_BASELINE_SET = "baselineset";

	// Change-Type
	public const int CHANGE_NONE  = 0x00000000;
	/// <summary>
	/// Each change type is one bit, so types combine with | and are tested with &amp;. For example,
	/// CHANGE_ADD | CHANGE_MODIFY is 0x3, and 0x3 &amp; CHANGE_RENAME is 0. CHANGE_NONE is 0 and
	/// adds nothing to any combination.
	/// </summary>
	public const int CHANGE_ADD   = 0x00000001;
	public const int CHANGE_MODIFY= 0x00000002;
	public const int CHANGE_RENAME= 0x00000004;
	public const int CHANGE_REPARENT = 0x00000008;
	/// <summary>
	/// The defined bits run 1, 2, 4, 8, 16 with no overlap, so any sum of them decodes back to
	/// exactly one set of types.
	/// </summary>
	public const int CHANGE_DELETE = 0x00000010;
}
}
