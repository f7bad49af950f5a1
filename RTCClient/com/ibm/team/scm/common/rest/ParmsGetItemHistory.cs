using System;
using com.ibm.team.foundation.dtos;
namespace com.ibm.team.scm.common.rest
{
	// http://host:port/ccm/scmrest/itemHistory
	//  ?componentItemId=_6gwhnHPuEd-RxZCVFVE
	//  &versionableItemNamespace=http://jazz.net/xmlns/prod/jazz/process/1.0/
	//  &versionableItemType=Folder
	//  &versionableItemId=_GzIPoIGnEd-fsOe1ujvjSg
	//  &contextItemNamespace=http://jazz.net/xmlns/prod/jazz/process/1.0/
	//  &contextItemType=Stream
	//  &contextItemId=_G4OXEIGnEd-fsOe1ujvjSg
	//  &desiredPageSize=2
	//  &requireMergeGraph=true
	[Serializable]
	public class ParmsGetItemHistory : IParameterWrapper
	{
		/// <summary>
		/// The three context fields together name one workspace or stream, so set them as a group.
		/// </summary>
		public string contextItemNamespace; // e.g. "http://jazz.net/xmlns/prod/jazz/process/1.0/"
		public string contextItemType;      // e.g. "Stream" or "WorkspaceContext"
		public string contextItemId;        // e.g. "_Xi_qEKvwEduQB4wUuAmqHw"

		public string componentItemId;          // e.g. "_Zm6eMKvwEduQB4wUuAmqHw"
		public string versionableItemNamespace; // e.g. "http://jazz.net/xmlns/prod/jazz/process/1.0/"
		public string versionableItemType;      // e.g. "Folder"
		public string versionableItemId;        // e.g. "_eOlNUKvwEduQB4wUuAmqHw"
		/// <summary>
		/// An int field left unset is sent as 0, not omitted.
		/// </summary>
		public int desiredPageSize;             // e.g. 3
		/// <summary>
		/// This defaults to false, so the merge graph is only asked for when it is set explicitly.
		/// </summary>
		public bool requireMergeGraph;
	}

//	http://host:port/ccm/scmrest/allInRepositoryItemHistory
//	?componentItemId=_OATWUCPtEdyyEbmS99hYNA
//	&versionableItemNamespace=http%3A%2F%2Fjazz.net%2Fxmlns%2Fprod%2Fjazz%2Fprocess%2F1.0%2F
//	&versionableItemType=File
//	&versionableItemId=_6VqwsdPrEdyej4M38W_4DQ
//	&desiredPageSize=4
//	&requireMergeGraph=true
//	&showUndoneChanges=true
	[Serializable]
	public class ParmsGetAllInRepositoryItemHistory : IParameterWrapper
	{
		public string componentItemId;          // e.g. "_Zm6eMKvwEduQB4wUuAmqHw"
		public string versionableItemNamespace; // e.g. "http://jazz.net/xmlns/prod/jazz/process/1.0/"
		public string versionableItemType;      // e.g. "Folder"
		public string versionableItemId;        // e.g. "_eOlNUKvwEduQB4wUuAmqHw"
		public int desiredPageSize;             // e.g. 3
		public bool requireMergeGraph;
		/// <summary>
		/// This defaults to false, so undone changes are only included when it is set.
		/// </summary>
		public bool showUndoneChanges;
	}

	// http://host:port/ccm/scmrest/contributors
	//  ?contributorItemIds=_Zm6eMKvwEduQB4wUuAmqHw
	[Serializable]
	public class ParmsGetContributors : IParameterWrapper
	{
		public string[] contributorItemIds; // e.g. "_Zm6eMKvwEduQB4wUuAmqHw"
	}

	// http://host:port/ccm/scmrest/changeSets
	//  ?changeSetItemIds=_Zm6eMKvwEduQB4wUuAmqHw
	//  &excludeChanges=true
	//  &includeReasons=true
	//  &includeOslcLinks=true
	[Serializable]
	public class ParmsGetChangeSets : IParameterWrapper
	{
		public string[] changeSetItemIds;   // e.g. "_ruKD4OO-EduIxuGBHxzSww"
		public bool excludeChanges;         // e.g. true
		public bool includeReasons;         // e.g. true
		public bool includeOslcLinks;       // e.g. false
	}
	/// <summary>
	/// This attribute applies to ParmsGetProcessAreas even though comment lines come between them.
	/// Adding another declaration in between would move the attribute onto that declaration
	/// instead.
	/// </summary>
	[Serializable]
	// http://host:port/ccm/scmrest/processAreas2
	// ?processAreaItemNamespace=http://jazz.net/xmlns/prod/jazz/process/1.0/
	// &processAreaItemName=Project Area 1
	// &processAreaItemIds=_6gvjMHPuEd-RxZCVFVE
	// Note: Parameters do not filter; they supplement.
	// http://host:port/ccm/scmrest/processAreas2
	// ?processAreaItemIds=_6gvjMHPuEd-RxZCVFVE
	public class ParmsGetProcessAreas: IParameterWrapper
	{
		/// <summary>
		/// The note above says each array adds matches rather than narrowing them. The three arrays
		/// are independent lists, not index-aligned.
		/// </summary>
		public string[] processAreaItemNamespace;
		public string[] processAreaItemName; 
		public string[] processAreaItemIds;
	}

	// http://host:port/ccm/scmrest/components2
	//  ?componentItemIds=_6gwhnHPuEd-RxZCVFVE
	//  &componentItemIds=_Zm6eMKvwEduQB4wUuAmqHw
	[Serializable]
	public class ParmsGetComponents : IParameterWrapper
	{
		public string[] componentItemIds; // e.g. "_Zm6eMKvwEduQB4wUuAmqHw"
	}

	// http://host:port/ccm/scmrest/paths
	//  ?componentItemId=_VF_I8HocEdyAusdC4u2JwQ
	//  &contextItemNamespace=http://jazz.net/xmlns/prod/jazz/process/1.0/
	//  &contextItemType=Stream
	//  &contextItemId=_VF_I8HocEdyAusdC4u2JwQ
	//  &versionableItemNamespaces=http://jazz.net/xmlns/prod/jazz/process/1.0/
	//  &versionableItemTypes=File
	//  &versionableItemIds=_6VqwsdPrEdyej4M38W_4DQ
	[Serializable]
	public class ParmsGetPaths : IParameterWrapper
	{
		public string contextItemNamespace; // e.g. "http://jazz.net/xmlns/prod/jazz/process/1.0/"
		public string contextItemType;      // e.g. "Stream" or "WorkspaceContext"
		public string contextItemId;        // e.g. "_Xi_qEKvwEduQB4wUuAmqHw"

		public string componentItemId;       // optional
		/// <summary>
		/// The three versionable arrays are read by index. Entry i of namespaces, types and ids
		/// describes one item, so two items need all three arrays at length 2.
		/// </summary>
		public string[] versionableItemNamespaces; // equals list size of versionableItemIds
		public string[] versionableItemTypes;      // equals list size of versionableItemIds
		public string[] versionableItemIds;        // list of Item ids
	}

	// http://host:port/ccm/scmrest/versionables
	//  ?componentItemId=_6gwhnHPuEd-RxZCVFVE
	//  &contextItemNamespace=http://jazz.net/xmlns/prod/jazz/process/1.0/
	//  &contextItemType=WorkspaceContext
	//  &contextItemId=_qQ8A0HPuEd-RxZCVFVE
	//  &paths=test
	//  &paths=test/file2
	[Serializable]
	public class ParmsGetVersionables: IParameterWrapper
	{
		public string contextItemNamespace; // e.g. "http://jazz.net/xmlns/prod/jazz/process/1.0/"
		public string contextItemType;      // e.g. "Stream" or "WorkspaceContext"
		public string contextItemId;        // e.g. "_Xi_qEKvwEduQB4wUuAmqHw"

		public string componentItemId;          // e.g. "_Zm6eMKvwEduQB4wUuAmqHw"
		/// <summary>
		/// Each path is its own array entry, sent as a repeated paths parameter. The example is two
		/// entries, "test" and "test/file2", not one comma-joined string.
		/// </summary>
		public string[] paths;                  // e.g. "test, test/file2"
	}

	// http://host:port/ccm/scmrest/versionableChildren
	//  ?componentItemId=_VF_I8HocEdyAusdC4u2JwQ
	//  &contextItemNamespace=http://jazz.net/xmlns/prod/jazz/process/1.0/
	//  &contextItemType=Stream
	//  &contextItemId=_VF_I8HocEdyAusdC4u2JwQ
	//  &versionableItemNamespaces=http://jazz.net/xmlns/prod/jazz/process/1.0/
	//  &versionableItemNamespaces=http://jazz.net/xmlns/prod/jazz/process/1.0/
	//  &versionableItemTypes=Folder
	//  &versionableItemTypes=Folder
	//  &versionableItemIds=_pafws_GiEdyFZ13t3tXX5Q
	//  &versionableItemIds=_pcAkIvGiEdyFZ13t3tXX5Q
	[Serializable]
	public class ParmsGetVersionableChildren: IParameterWrapper
	{
		public string contextItemNamespace; // e.g. "http://jazz.net/xmlns/prod/jazz/process/1.0/"
		public string contextItemType;      // e.g. "Stream" or "WorkspaceContext"
		public string contextItemId;        // e.g. "_Xi_qEKvwEduQB4wUuAmqHw"

		public string componentItemId;       // optional; component id -revievant context for dir view
		/// <summary>
		/// This is index-aligned with the types and ids arrays, as in ParmsGetPaths. Each position
		/// describes one folder.
		/// </summary>
		public string[] versionableItemNamespaces; // equals list size of versionableItemIds
		public string[] versionableItemTypes;      // equals list size of versionableItemIds
		public string[] versionableItemIds;        // list of folder ids
	}

	// http://host:port/jazz/scmrest/componentsByOwner
	//  ?ownerItemNamespace=http://jazz.net/xmlns/prod/jazz/process/1.0/
	//  &ownerItemType=Stream
	//  &ownerItemId=_qvPbQBw-EduWccgRjw6pdg
	//  &pageSize=2
	//  &lastComponentModifiedDate=0
	[Serializable]
	public class ParmsGetComponentsByOwner: IParameterWrapper
	{
		public string ownerItemNamespace;   // e.g. "http://jazz.net/xmlns/prod/jazz/process/1.0/"
		public string ownerItemType;        // e.g. "Stream" or "WorkspaceContext"
		public string ownerItemId;          // e.g. "_Xi_qEKvwEduQB4wUuAmqHw"
		public int pageSize;                // e.g. 2
		/// <summary>
		/// A long field left unset is sent as 0, which is the value the example request uses.
		/// </summary>
		public long lastComponentModifiedDate;
	}

	// http://host:port/ccm/scmrest/locateChangeSet
	//  ?changeSetItemId=_6gwhnHPuEd-RxZCVFVE
	//  &contextItemNamespace=http://jazz.net/xmlns/prod/jazz/process/1.0/
	//  &contextItemType=Stream
	//  &contextItemId=_qQ8A0HPuEd-RxZCVFVE
	//  &findInWorkspaceFlows=true
	[Serializable]
	public class ParmsGetLocateChangeSet : IParameterWrapper
	{
		public string changeSetItemId;      // e.g. "_6gwhnHPuEd-RxZCVFVE"
		public string contextItemNamespace; // e.g. "http://jazz.net/xmlns/prod/jazz/process/1.0/"
		public string contextItemType;      // e.g. "Stream" or "WorkspaceContext"
		public string contextItemId;        // e.g. "_Xi_qEKvwEduQB4wUuAmqHw"
		public bool findInWorkspaceFlows;   // e.g. true
	}

	// http://host:port/ccm/scmrest/changeSetLocations
	//  ?changeSetItemIds=_6gwhnHPuEd-RxZCVFVE
	//  &workspaceItemIds=_VF_I8HocEdyAusdC4u2JwQ
	//  &snapshotItemIds=_kprqkVu_Eduws7gHz5rHSw
	[Serializable]
	public class ParmsGetChangeSetLocations : IParameterWrapper
	{
		/// <summary>
		/// These limits are only declared here; nothing in this class checks the arrays. For
		/// example, 600 change sets must be sent as three requests of at most 256 each.
		/// </summary>
		public const int MAX_CHANGESETS = 256;
		public const int MAX_TARGETS = 512; // applies to OWNER targets only, not counting the called target

		public string[] changeSetItemIds;   // e.g. "_Xi_qEKvwEduQB4wUuAmqHw"
		public string[] workspaceItemIds;   // optional list of locations to find change sets in (if desired)
		public string[] snapshotItemIds;    // optional list of locations to find change sets in (if desired)
	}

	// http://host:port/ccm/scmrest/intermediateHistory
	//  ?versionableItemNamespace=http://jazz.net/xmlns/prod/jazz/process/1.0/
	//  &versionableItemType=File
	//  &versionableItemId=_6VqwsdPrEdyej4M38W_4DQ
	//  &changeSetItemId=_6gwhnHPuEd-RxZCVFVE
	[Serializable]
	public class ParmsGetIntermediateHistory : IParameterWrapper
	{
		public string versionableItemNamespace; // e.g. "http://jazz.net/xmlns/prod/jazz/process/1.0/"
		public string versionableItemType;      // e.g. "Folder"
		public string versionableItemId;        // e.g. "_QnJ1cdP0Ed6zH4S3ik0-SA"
		public string changeSetItemId;          // e.g. "_6gwhnHPuEd-RxZCVFVE"
	}

	// see wire-level request for parameters
	[Serializable]
	public class ParmsGetVersionablePermissions : IParameterWrapper
	{
		/// <summary>
		/// This caps the three versionable arrays below. For example, 5000 versionables take three
		/// requests: 2048, 2048 and 904.
		/// </summary>
		public const int MAX_VERSIONABLES = 2048;

		public string componentId;

		/// <summary>
		/// Despite the singular names, these are parallel arrays. Entry i of the id, type and type
		/// namespace arrays describes one versionable.
		/// </summary>
		public string[] versionableItemId;
		public string[] versionableItemType;
		public string[] versionableItemTypeNamespace;
	}
				     	
	[Serializable]
	public class ParmsGetConsolidatedChanges : IParameterWrapper
	{
		public string[] changeSetIds;
		public int pageSize;
		/// <summary>
		/// An int field left unset is sent as 0.
		/// </summary>
		public int nextPageDescriptor;
	}

	// see wire-level request for parameters
	[Serializable]
	public class ParmsConsolidatedParentPaths : IParameterWrapper
	{
		public string contextItemNamespace;
		public string contextItemType;
		public string contextItemId;

		public string[] changeSetIds;
		public string[] parentIds;
		public string[] changedParentIds;
	}
}
