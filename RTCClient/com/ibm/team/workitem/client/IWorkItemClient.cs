using System.Collections.Generic;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.process.common;
using com.ibm.team.repository.common;
using com.ibm.team.workitem.query.rest.dto;
using com.ibm.team.workitem.rest.dto;
using com.ibm.team.workitem.valueset.rest.dto;
using UIItemDTO = com.ibm.team.workitem.query.rest.dto.UIItemDTO;

namespace com.ibm.team.workitem.client
{
	/**
	 * Interface containing operations for accessing and manipulating work items. Use this interface to get new work item JSON objects,
	 * get work items by Id, get pieces of information for constructing editor pages and save work items.
	 */
	public interface IWorkItemClient
	{


		/**
		 * Get a new work item as specified by parameters.
		 * @param projectArea
		 * @param typeId
		 * @param monitor progress monitor to be used
		 * @return a new work item with default values specified by the technical process
		 */
		WorkItemDTO GetNewWorkItem(ProjectAreaWorkingCopy projectArea, string typeId, IProgressMonitor monitor);

		/**
		 * Returns an work item as specified by parameters. Note that each section of the work item is optional and can be retrieved explicitly.
		 * These use HTTP requests and therefore may not always be valid, depending on return of other methods.
		 * @param workItem_ItemId item id of the workItem to be retrieved (note that this is not a Work Item identifier)
		 * @param repository the TeamRepository against which to perform the query, using the current authenticated user's login details
		 * @param includeAttributes when true the returned DTO should have the WorkItemAttributeDTO[] attribute present
		 * @param includeLinks when true the returned DTO will contain links information
		 * @param includeApprovals when true the returned DTO shoul contain approvals information
		 * @param includeHistory when true the returned DTO should contain history information
		 * @param monitor progress monitor to be used 
		 * @return workItemDTO with all pieces of information populated with their respective values.
		 */
		WorkItemDTO GetWorkItem(string workItem_ItemId, ITeamRepository repository, bool? includeAttributes, bool? includeLinks, bool? includeApprovals, bool? includeHistory, IProgressMonitor monitor);

		/**
		 * Returns an work item as specified by parameters. Note that each section of the work item is optional and can be retrieved explicitly.
		 * These use HTTP requests and therefore may not always be valid, depending on return of other methods.
		 * @param workItemId work item id of the workItem to be retrieved (This is the visible number in an editor page)
		 * @param repository the TeamRepository against which to perform the query, using the current authenticated user's login details
		 * @param includeAttributes when true the returned DTO should have the WorkItemAttributeDTO[] attribute present
		 * @param includeLinks when true the returned DTO will contain links information
		 * @param includeApprovals when true the returned DTO should contain approvals information
		 * @param includeHistory when true the returned DTO should contain history information
		 * @param monitor progress monitor to be used 
		 * @return workItemDTO with all pieces of information populated with their respective values.
		 */
		WorkItemDTO GetWorkItemById(string workItemId, ITeamRepository repository, bool? includeAttributes, bool? includeLinks, bool? includeApprovals, bool? includeHistory, IProgressMonitor monitor);

		/**
		 * Returns the work item editor presentation contents as an EditorPresentationDTO
		 * @param itemId
		 * @param repository the TeamRepository against which to perform the query, using the current authenticated user's login details
		 * @param monitor progress monitor to be used
		 * @return a work item editor presentation contents as an EditorPresentationDTO
		 */
		EditorPresentationDTO GetEditorPresentation(string itemId, ITeamRepository repository, IProgressMonitor monitor);




		/**
		 * Returns the work item editor presentation contents as an EditorPresentationDTO
		 * @param projectArea
		 * @param typeId
		 * @param monitor progress monitor to be used
		 * @return a work item editor presentation contents as an EditorPresentationDTO
		 */
		EditorPresentationDTO GetEditorPresentation(ProjectAreaWorkingCopy projectArea, string typeId, IProgressMonitor monitor);

		/**
		 * Gets the quick information presentation contents for the specified Project Area
		 *
		 * @param configurationId
		 * @param projectArea
		 * @param monitor progress monitor to be used
		 * @return quick information presentation contents as an array of QuickInformationDTO
		 */
		QuickInformationDTO[] GetQuickInformationPresentation(string configurationId, ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor);

		/**
		 * Returns the details of the work item editor, which includes the list of all attributes which are ediable or not, include  required or enumerated or text
		 * values, and whether each attribute is visible or not.
		 * @param itemId
		 * @param repository the TeamRepository against which to perform the query, using the current authenticated user's login details
		 * @param ids all fields to return.  When null all fields are returned
		 * @param typeId the type
		 * @param ignoreDependencies whether to ignore dependencies or not
		 * @param monitor progress monitor to be used
		 * @return the WorkItemEditableProperties structure
		 */
		WorkItemEditableProperties GetWorkItemEditableProperties(string itemId, ITeamRepository repository, string[] ids, string typeId, bool? ignoreDependencies, IProgressMonitor monitor);

		/**
		 * Returns the details of the work item editor, which includes the list of all attributes which are ediable or not, include  required or enumerated or text
		 * values, and whether each attribute is visible or not.
		 * @param projectArea
		 * @param ids all fields to return.  When null all fields are returned
		 * @param typeId the type
		 * @param ignoreDependencies whether to ignore dependencies or not
		 * @param monitor progress monitor to be used
		 * @return the WorkItemEditableProperties structure
		 */
		WorkItemEditableProperties GetWorkItemEditableProperties(ProjectAreaWorkingCopy projectArea, string[] ids, string typeId, bool? ignoreDependencies, IProgressMonitor monitor);

		/**
		 * Returns the possible values for all of the values within the editor, in order that they would appear in the editor
		 * @param itemId
		 * @param repository the TeamRepository against which to perform the query, using the current authenticated user's login details
		 * @param ids the identifiers for the attribute values to look to search for.  When null or no identifiers are given, all
		 * are returned
		 * @param ignoreDependencies whether to ignore dependencies or not
		 * @param monitor progress monitor to be used
		 * @return the All Values structure
		 */
		UIItemSetDTO[] GetAllValues(string itemId, ITeamRepository repository, string[] ids, bool? ignoreDependencies, IProgressMonitor monitor);

		/**
		 * Returns the possible values for all of the values within the editor, in order that they would appear in the editor
		 * @param projectArea
		 * @param typeId,
		 * @param ids the identifiers for the attribute values to look to search for.  When null or no identifiers are given, all
		 * are returned
		 * @param ignoreDependencies whether to ignore dependencies or not
		 * @param monitor progress monitor to be used
		 * @return the All Values structure
		 */
		UIItemSetDTO[] GetAllValues(ProjectAreaWorkingCopy projectArea, string typeId, string[] ids, bool? ignoreDependencies, IProgressMonitor monitor);

		/**
		 * Returns the possible values for all of the values within the editor, in order that they would appear in the editor
		 * @param projectArea
		 * @param typeId,
		 * @param ids the identifiers for the attribute values to look to search for.  When null or no identifiers are given, all
		 * are returned
		 * @param ignoreDependencies whether to ignore dependencies or not
		 * @param showArchived whether archived data should be shown or not
		 * @param monitor progress monitor to be used
		 * @return the All Values structure
		 */
		UIItemSetDTO[] GetAllValues(ProjectAreaWorkingCopy projectArea, string typeId, string[] ids, bool? ignoreDependencies, bool? showArchived, IProgressMonitor monitor);

		/**
		 * Returns the possible values of an attribute.
		 * @param itemId
		 * @param repository the TeamRepository against which to perform the query, using the current authenticated user's login details
		 * @param attributeName name of attribute to populate
		 * @param categoryItemId category item ID to filter visibility (optional)
		 * @param intervalItemId interval item ID to filter visibility (optional)
		 * @param status state name to filter visibility (optional)
		 * @param actionId action ID to filter visibility (optional)
		 * @param monitor progress monitor to be used
		 * @return an array of UI items
		 */
		UIItemDTO[] GetValues(string itemId, ITeamRepository repository, string attributeName, string categoryItemId, string intervalItemId, string status, string actionId, IProgressMonitor monitor);

		/**
		 * Returns the possible values of an attribute.
		 * @param projectArea
		 * @param typeId,
		 * @param attributeName name of attribute to populate
		 * @param categoryItemId category item ID to filter visibility (optional)
		 * @param intervalItemId interval item ID to filter visibility (optional)
		 * @param status state name to filter visibility (optional)
		 * @param actionId action ID to filter visibility (optional)
		 * @param monitor progress monitor to be used
		 * @return an array of UI items
		 */
		UIItemDTO[] GetValues(ProjectAreaWorkingCopy projectArea, string typeId, string attributeName, string categoryItemId, string intervalItemId, string status, string actionId, IProgressMonitor monitor);

		/**
		 * Returns the possible values of an attribute.
		 * @param projectArea
		 * @param typeId,
		 * @param attributeName name of attribute to populate
		 * @param attributeIdentifiers the attribute(s) that are defining the state
		 * @param attributeValues the attribute(s) values that are defining the state
		 * @param monitor progress monitor to be used
		 * @return an array of UI items
		 */
		UIItemDTO[] GetValues(ProjectAreaWorkingCopy projectArea, string typeId, string attributeName, string[] attributeIdentifiers, string[] attributeValues, IProgressMonitor monitor);

		/**
		 * Returns the enumeration values for a given enumeration.
		 * @param enumerationId id of the enumeration to populate
		 * @param projectArea
		 * @param monitor progress monitor to be used
		 * @return an array of UI items
		 */
		UIItemDTO[] GetEnumerationValues(string enumerationId, ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor);

		/**
		 * Returns the set of Approval states
		 * @param projectArea
		 * @param monitor progress monitor to be used
		 * @return an array of UI items
		 */
		UIItemDTO[] GetApprovalStates(ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor);

		/**
		 * Returns the set of Approval Types
		 * @param projectArea
		 * @param monitor progress monitor to be used
		 * @return an array of UI items
		 */
		UIItemDTO[] GetApprovalTypes(ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor);

		/**
		 * Updates the given work item via its id
		 * @param itemId item id of the work item to be saved (The id known by javascript and json)
		 * @param stateId the id of the changed state (null if no change)
		 * @param repository the TeamRepository against which to perform the query, using the current authenticated user's login details
		 * @param attributeIdentifiers the identifiers of the attributes to update
		 * @param attributeValues the values of the attributes to update
		 * @param updateApprovals approvals to update
		 * @param updateLinks links to update
		 * @param action the action used to transition to the new state
		 * @param monitor progress monitor to be used
		 * @return a report on saving the work item with any error or warning status
		 */
		OperationReportDTO SaveWorkItem(string itemId, string stateId, ITeamRepository repository, string[] attributeIdentifiers, string[] attributeValues, string[] updateApprovals, string[] updateLinks, string action, IProgressMonitor monitor);

		/// <summary>
		/// Same as the overload above, with one more parameter, additionalSaveParams, placed
		/// between attributeValues and updateApprovals. Overloads are picked by argument count
		/// here, so nine arguments select the overload above and ten select this one. The arrays on
		/// either side of the new parameter are also string arrays. If a call moves to this
		/// overload and the extra array goes in the wrong position, it still compiles but shifts
		/// every later array by one: approvals arrive as links and links as the action. Named
		/// arguments keep each array bound to its intended parameter.
		/// </summary>
		OperationReportDTO SaveWorkItem(string itemId, string stateId, ITeamRepository repository, string[] attributeIdentifiers, string[] attributeValues, string[] additionalSaveParams, string[] updateApprovals, string[] updateLinks, string action, IProgressMonitor monitor);



		/**
		 * Updates the given work item for the project area
		 * @param projectArea
		 * @param typeId,
		 * @param itemId item id of the work item to be saved (The id known by javascript and json)
		 * @param attributeIdentifiers the identifiers of the attributes to update
		 * @param attributeValues the values of the attributes to update
		 * @param updateApprovals approvals to update
		 * @param updateLinks links to update
		 * @param action the action used to transition to the new state
		 * @param monitor progress monitor to be used
		 * @return a report on saving the work item with any error or warning status
		 */
		OperationReportDTO SaveWorkItem(ProjectAreaWorkingCopy projectArea, string typeId, string itemId, string[] attributeIdentifiers, string[] attributeValues, string[] updateApprovals, string[] updateLinks, string action, IProgressMonitor monitor);

		/// <summary>
		/// Project area form of the ten-argument save, with additionalSaveParams in the same
		/// position, after attributeValues and before updateApprovals. The same rule applies: a
		/// misplaced array still compiles and silently shifts approvals and links. This form has no
		/// stateId, and itemId comes third, after typeId, instead of first. typeId and itemId are
		/// both strings, so swapping them compiles without error. A call converted from the
		/// repository form must reorder its leading arguments, not just replace the first one.
		/// </summary>
		OperationReportDTO SaveWorkItem(ProjectAreaWorkingCopy projectArea, string typeId, string itemId, string[] attributeIdentifiers, string[] attributeValues, string[] additionalSaveParams, string[] updateApprovals, string[] updateLinks, string action, IProgressMonitor monitor);

		/**
		 * Updates the mass of work items
		 * @param itemIds item ids of the work items to be saved (The id known by javascript and json)
		 * @param attributeIds the identifiers of the attributes to update
		 * @param attributeValues the values of the attributes to update
		 * @param repository the TeamRepository against which to perform the query, using the current authenticated user's login details
		 * @param monitor progress monitor to be used
		 * @return reports on saving the work items with any error or warning status
		 */
		OperationReportDTO[] BulkEditWorkItems(string[] itemIds, string[] attributeIds, string[] attributeValues, ITeamRepository repository, IProgressMonitor monitor);

		/**
		 * Returns the array of contributors
		 * @param startIndex start index for contributors
		 * @param nameFilter name filter to be applied when fetching contributors
		 * @param count contributors count to be fetched from start index
		 * @param repository the TeamRepository against which to perform the query, using the current authenticated user's login details
		 * @param monitor progress monitor to be used
		 * @return collection of ContributorDTOs
		 */
		ContributorDTO[] GetContributors(int? startIndex, string nameFilter, int? count, ITeamRepository repository, IProgressMonitor monitor);

		/**
		 * Returns the array of team members
		 * @param projectArea
		 * @param monitor progress monitor to be used
		 * @return collection of ContributorDTOs
		 */
		ContributorDTO[] GetTeamMembers(ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor);

		/**
		 * Returns the time
		 * @param repository the TeamRepository against which to perform the query, using the current authenticated user's login details
		 * @param monitor progress monitor to be used
		 * @return time
		 */
		string GetTime(ITeamRepository repository, IProgressMonitor monitor);

		/**
		 * Resolves the given work items
		 * @param workItemSyncDTOs work items to resolve
		 * @param repository the TeamRepository against which to perform the query, using the current authenticated user's login details
		 * @param monitor progress monitor to be used
		 * @return reports on resolving the work items
		 */
		List<OperationReportDTO> ResolveWorkItems(List<WorkItemSyncDTO> workItemSyncDTOs, ITeamRepository repository, IProgressMonitor monitor);

		/**
		 * Returns the set of attributes for the project area
		 *
		 * @param projectArea
		 * @param filter whether the attribute is to be displayed in the quick info, or new work item editor, or all
		 * @param monitor progress monitor to be used
		 * @return array of attributes
		 */
		AttributeDTO[] GetAttributeTree(ProjectAreaWorkingCopy projectArea, string filter, IProgressMonitor monitor);

		/**
		 * Returns the set of link types
		 *
		 * @param repository the TeamRepository against which to perform the query, using the current authenticated user's login details
		 * @param monitor progress monitor to be used
		 * @return array of link types
		 */
		LinkTypeDTO[] GetLinkTypes(ITeamRepository repository, IProgressMonitor monitor);

		/**
		 * Returns the set of link types for a given project area
		 *
		 * @param project area
		 * @param monitor progress monitor to be used
		 * @return array of link types
		 */
		LinkTypeDTO[] GetLinkTypesForProject(ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor);

		/**
		 * Returns the timeline iterations
		 * @param projectArea
		 * @param monitor progress monitor to be used
		 * @return an array of UI items
		 */
		com.ibm.team.tpt.rest.items.UIItemDTO[] GetWorkItemTimeLines(ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor);

		/**
		 * Returns Wiki objects for parsing
		 * @param wikiSource wiki source to parse
		 * @param repository the TeamRepository against which to perform the query, using the current authenticated user's login details
		 * @param monitor progress monitor to be used
		 * @return a WikiDTO object
		 */
		WikiDTO GetHtmlSourceForWikiSource(string wikiSource, ITeamRepository repository, IProgressMonitor monitor);

		/**
		 *
		 * @param attributeId
		 * @param monitor progress monitor to be used
		 * @return a ValueSetDTO object
		 */
		ValueSetDTO getValueSet(string attributeId, string itemId, string typeId, ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor);

		/**
		 *
		 * @param attributeId
		 * @param filter according to which the values are fetched
		 * @param monitor progress monitor to be used
		 * @return a ValueSetDTO object
		 */
		ValueSetDTO getValueSet(string attributeId, string itemId, string typeId, ProjectAreaWorkingCopy projectArea, string filter, IProgressMonitor monitor);

		/**
		 * Gets the work item categories for the project area.
		 *
		 * @param projectArea the project area
		 * @param monitor the progress monitor to be used
		 * @return all WorkItemCategoryDTO in the project area
		 */
		WorkItemCategoryDTO[] getWorkItemCategories(ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor);

		/**
		 * Returns the set of iterations for a given project area
		 *
		 * @param project area
		 * @param monitor progress monitor to be used
		 * @return array of iterations
		 */
		UIItemDTO[] getIterations(ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor);

		/**
		 * Returns specified attributes for a given work item
		 *
		 * @param workItem_ItemId
		 * @param workItemId
		 * @param repository the TeamRepository against which to perform the query, using the current authenticated user's login details
		 * @param attributeIds attribute IDs for which values need to be fetched
		 * @param monitor progress monitor to be used
		 * @return work item with requested attributes
		 */
		WorkItemDTO GetWorkItemAttributes(string workItem_ItemId, string workItemId, ITeamRepository repository, string[] attributeIds, IProgressMonitor monitor);
	}
}
