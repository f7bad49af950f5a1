using System;
using com.ibm.team.foundation.dtos;
namespace com.ibm.team.scm.service.rest
{
	// http://localhost:9080/jazz/scm/workspace?
	// ownerItemId=_rZvJ0HPuEd-RxZCVFVE&
	// projectAreaItemId=_6gvjMHPuEd-RxZCVFVE
	[Serializable]
	public class ParmsGetWorkspaces: IParameterWrapper
	{
		public string ownerItemId = null;        // contributor filter
		public string projectAreaItemId = null;  // project area filter     
	}
	/// <summary>
	/// This has the same two filters as ParmsGetWorkspaces but is a separate type, so a change to
	/// one does not carry over to the other.
	/// </summary>
	[Serializable]
	public class ParmsGetTeamChanges : IParameterWrapper
	{
		public string ownerItemId = null;        // contributor filter
		public string projectAreaItemId = null;  // project area filter     
	}

	// http://localhost:9080/jazz/scm/workspace?
	// workspaceItemId=_rZvJ0HPuEd-RxZCVFVE
	[Serializable]
	public class ParmsGetWorkspace: IParameterWrapper
	{
		public string workspaceItemId;      // item to "get"
	}

	// http://localhost:9081/jazz/scm/workspace?
	// nameFilter=Workspace
	// matchStreams=true
	// matchWorkspaces=true
	// matchOwners=false
	// startIndex=[optional index - default is 0]
	// count=[optional max size of the page - default is 100]
	[Serializable]
	public class ParmsGetWorkspacesByName : IParameterWrapper
	{
		public string nameFilter;
		/// <summary>
		/// A nullable bool left null sends no value, which is distinct from false.
		/// </summary>
		public System.Nullable<bool> matchStreams;
		public System.Nullable<bool> matchWorkspaces;
		public System.Nullable<bool> matchOwners;

		/// <summary>
		/// Per the header, a null startIndex means 0 and a null count means 100. For example,
		/// startIndex 100 with count 100 asks for the second page of 100.
		/// </summary>
		public System.Nullable<int> startIndex;

		// if the count is zero or negative, a service-specific default is used
		public System.Nullable<int> count;
	}

	// http://localhost:9080/jazz/scm/workspace?
	//  name=testws
	//  description=testdescription
	//  isStream=false                // optional parameter
	//  seedUuid=_AjT4YaXOEeKQJIO2pdzq3g       // required parameter for POST
	//  processAreaId=_6gvjMHPuEd-RxZCVFVE     // required parameter for POST
	//  processAreaType=com.ibm.team.scm.ProjectArea
	// note that the name value must be URL-encoded
	[Serializable]
	public class ParmsPostWorkspace : IParameterWrapper
	{
		public string name;
		public string description;
		public System.Nullable<bool> isStream;
		public string processAreaId;
		public string processAreaType;
		public string seedUuid;
		public string repositoryUrl;		
	}
	
	/// <summary>
	/// All fields except the two ids default to null. The three marked optional can be left null.
	/// </summary>
	[Serializable]
	public class ParmsPutWorkspace : IParameterWrapper
	{
		public string itemId;
		public string stateId;
		public string name;         // optional parameter
		public string description;  // optional parameter
		public string newOwnerId;   // optional parameter
		public string[] flowTargets;
		public string[] components;
		public string repositoryUrl;
	}
}	
