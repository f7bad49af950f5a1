using System;
using com.ibm.team.foundation.dtos;
namespace com.ibm.team.scm.service.rest
{
	// http://localhost:9080/jazz/scm/component?
	// ownerItemId=_rZvJ0HPuEd-RxZCVFVE
	[Serializable]
	public class ParmsGetComponents: IParameterWrapper
	{
		public string ownerItemId; // context filter
	}
	
	// http://localhost:9080/jazz/scm/baseline?
	// workspaceItemId=_rZvJ0HPuEd-RxZCVFVE
	[Serializable]
	public class ParmsGetBaselineSets : IParameterWrapper
	{
			/// <summary>
			/// The header's example request carries only this parameter.
			/// </summary>
			public string workspaceItemId;
	}
	
// http://localhost:9080/jazz/scm/versionable?
// workspaceItemId=_rZvJ0HPuEd-RxZCVFVE
// componentItemId=_6gwhnHPuEd-RxZCVFVE
// path=<optional path substring - default is "" which is the root>
// oid=<optional OID to locate the object precisely if path ambiguous - default is null>
	[Serializable]
	public class ParmsGetVersionable: IParameterWrapper
	{
		public string workspaceItemId; 
		public string componentItemId;
		public string path; 
		/// <summary>
		/// The header says oid locates the object precisely when the path substring matches more
		/// than one item.
		/// </summary>
		public string oid; // optional - search by object id instead of path
	}
	// http://localhost:9080/jazz/scm/history?
	// workspaceItemId=_rZvJ0HPuEd-RxZCVFVE
	// componentItemId=_6gwhnHPuEd-RxZCVFVE
	// oid=_q-KwoHPuEd-RxZCVFVE
	// last=_q-KwoHPuEd-RxZCVFVE
	// first=
	// n=6
	[Serializable]
	public class ParmsGetHistory : IParameterWrapper
	{
		public string workspaceItemId;       
		public string componentItemId;       
		public string oid;
		/// <summary>
		/// The example sets last to the same id as oid and leaves first without a value.
		/// </summary>
		public string last;         
		public string first;
		/// <summary>
		/// This is a string, not an int, so a count of 6 is set as "6" and must hold numeric text.
		/// </summary>
		public string n;         
	}

	// http://localhost:9080/jazz/scm/changeSet?
	// workspaceItemId=_rZvJ0HPuEd-RxZCVFVE
	// changeSetItemId=_rsm_0HPuEd-RxZCVFVE
	[Serializable]
	public class ParmsGetChangeSet : IParameterWrapper
	{
		public string workspaceItemId;       
		public string changeSetItemId;       
	}


	// http://host:port/ccm/scm/componentizedFolderEntry?workspaceItemId=
	[Serializable]
	public class ParmsGetBatchChildEntriesForRoot: IParameterWrapper
	{
		public string workspaceItemId;
	}
}
