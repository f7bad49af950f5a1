using System;
using com.ibm.team.foundation.dtos;
namespace com.ibm.team.scm.service.rest
{
	// http://localhost/jazz/scm/findChangeSets?searchCriteria={
	// "changeType":<change type>,
	// "contextHandleItemId":<context handle uuid>, (Task or WI only)
	// "contextType":<context type namespace>, (Task or WI only)
	// "authorContributorItemId":<author contributor uuid>,       
	// "versionableItemId":<versionable item uuid>,       
	// "modifiedBeforeTimestamp":<before timestamp numeric>,
	// "modifiedAfterTimestamp":<after timestamp numeric>,
	// } & start=<0 based index> & length=<max count to return>

	[Serializable]
	public class ParmsChangeSetSearchCriteria : IParameterWrapper
	{
		/// <summary>
		/// Nullable and reference fields default to null, which means "not given" and is distinct
		/// from 0. For example, start left null is not the same as start 0.
		/// </summary>
		public string suspendedByContributorItemId = null;

		public string contextHandleItemId = null;
		public string contextType = null;

		public string name = null;

		// Mandatory
		public string componentItemId;

		public string versionableItemId = null;
		public string versionableItemType = null;
		public string versionableItemTypeNamespace = null;

		public string authorContributorItemId = null;

		public System.Nullable<long> modifiedBeforeTimestamp = null;
		public System.Nullable<long> modifiedAfterTimestamp = null;

		public System.Nullable<int> changeType = null;

		public string tokenItemId;

		/// <summary>
		/// Per the header, start is a 0-based index and length is a maximum count, so start 20 with
		/// length 10 asks for at most items 20 through 29.
		/// </summary>
		public System.Nullable<int> start = null;
		public System.Nullable<int> length = null;
	}

	[Serializable]
	public class ParmsLockSearchCriteria : IParameterWrapper
	{
		public string[] streamItemIds = null;
		public string[] componentItemIds = null;

		public string[] versionableItemId = null;
		public string[] versionableItemType = null; 
		public string[] versionableItemTypeNamespace = null;

		public string lockedByContributorId = null;
		/// <summary>
		/// Here too, null means no count was given, not a count of 0.
		/// </summary>
		public System.Nullable<int> length = null;
	}
}	
