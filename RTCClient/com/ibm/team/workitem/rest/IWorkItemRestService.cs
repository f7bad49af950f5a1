/*
 * Declares the work-item calls of a named REST service. It covers reading work items and their
 * presentations, and listing allowed values, contributors, categories, releases, iterations and
 * project areas. It also covers posting saves, moves, splits, bulk changes and deletions. Most
 * calls pair a parameter object with a progress monitor, but four take only the monitor.
 */
namespace com.ibm.team.workitem.rest
{
    using com.ibm.team.repository.common.transport;
    using System;
    using com.ibm.team.workitem.rest.dto;
    using com.ibm.team.foundation.dtos;
    using com.ibm.team.foundation.core.operationrunner;

    [RestServiceNameAttribute("com.ibm.team.workitem.common.internal.rest.IWorkItemRestService")]
    public interface IWorkItemRestService : ITeamModelledRestService
    {
        WorkItemDTO getWorkItemDTO2(ParmsGetWorkItem2 parms, IProgressMonitor monitor);

        WorkItemDTO[] getWorkItems(ParmsGetWorkItems parameters, IProgressMonitor monitor);

        /// <summary>
        /// Takes the same ParmsGetWorkItems and returns the same array type as getWorkItems; only
        /// the get or post prefix differs.
        /// </summary>
        WorkItemDTO[] postGetWorkItems(ParmsGetWorkItems parameters, IProgressMonitor monitor);

        EditorPresentationDTO getEditorPresentation(ParmsGetEditorPresentation parameters, IProgressMonitor monitor);

        QuickInformationDTO[] getQuickInformationPresentation(ParmsGetQuickInfoPresentation parameters, IProgressMonitor monitor);

        /// <summary>
        /// Shares ParmsGetAllValues with getAllValues below, so one parameter object can serve both
        /// calls.
        /// </summary>
        WorkItemEditableProperties getWorkItemEditableProperties(ParmsGetAllValues parms, IProgressMonitor monitor);

        UIItemSetDTO[] getAllValues(ParmsGetAllValues parms, IProgressMonitor monitor);

        /// <summary>
        /// System.Boolean is the same type as bool, so this returns a plain true or false.
        /// </summary>
        Boolean getHasWorkItemChanged(ParmsGetHasWorkItemChanged parms, IProgressMonitor monitor);

        UIItemSetDTO getAllQueryableValues(ParmsGetAllQueryableValues parms, IProgressMonitor monitor);

        /// <summary>
        /// UIItemDTO here, and in the approval and iteration calls, is fully qualified to the
        /// query.rest.dto namespace rather than resolved through the imports.
        /// </summary>
        com.ibm.team.workitem.query.rest.dto.UIItemDTO[] getValues(ParmsGetValues parms, IProgressMonitor monitor);

        com.ibm.team.workitem.query.rest.dto.UIItemDTO[] getEnumerationValues(ParmsGetEnumerationValues parms, IProgressMonitor monitor);

        com.ibm.team.workitem.query.rest.dto.ValueProviderDTO[] getDynamicAttributesPropertiesConfiguration(GetDynamicAttributesPropertiesDescriptors parameters, IProgressMonitor monitor);

        com.ibm.team.workitem.query.rest.dto.UIItemDTO[] getApprovalStates(ParmsApprovals parms, IProgressMonitor monitor);

        com.ibm.team.workitem.query.rest.dto.UIItemDTO[] getApprovalTypes(ParmsApprovals parms, IProgressMonitor monitor);

        /// <summary>
        /// Takes no parameter object; getLinkTypesForProject is the variant that takes
        /// ParmsGetLinkTypes.
        /// </summary>
        LinkTypeDTO[] getLinkTypes(IProgressMonitor monitor);

        LinkTypeDTO[] getLinkTypesForProject(ParmsGetLinkTypes param, IProgressMonitor monitor);

        /// <summary>
        /// Shares ParmsPostWorkItem2 with postWorkItem2, and both return one OperationReportDTO.
        /// </summary>
        OperationReportDTO postMoveWorkItem(ParmsPostWorkItem2 param, IProgressMonitor monitor);

        OperationReportDTO postWorkItem2(ParmsPostWorkItem2 parms, IProgressMonitor monitor);

        /// <summary>
        /// Returns a single MultiOperationReportDTO, whereas the bulk-change and delete calls
        /// return arrays of OperationReportDTO.
        /// </summary>
        MultiOperationReportDTO postWorkItemN(ParmsPostWorkItemN parms, IProgressMonitor monitor);

        /// <summary>
        /// Returns a string, not a bool, so callers receive text rather than a flag.
        /// </summary>
        string getUsesTimeRemaining(ParmsGetUsesTimeRemaining param, IProgressMonitor monitor);

        OperationReportDTO postSplitWorkItem(ParmsPostSplitWorkItem parms, IProgressMonitor monitor);

        OperationReportDTO[] postBulkChangeWorkItems(ParmsBulkUpdate param, IProgressMonitor monitor);

        ContributorDTO[] getContributors(ParmsGetContributors parms, IProgressMonitor monitor);

        MailConfigDTO getContributorMailConfigDTO(ParmsGetContributorMailConfig parms, IProgressMonitor monitor);

        /// <summary>
        /// Like postReleases and postWorkItemCategories, this returns void, so no report comes back
        /// to the caller.
        /// </summary>
        void postContributorMailConfig(ParmsPostContributorMailConfig parms, IProgressMonitor monitor);

        ContributorDTO[] getTeamMembers(ParmsGetTeamMembers parameters, IProgressMonitor monitor);

        /// <summary>
        /// Takes only a monitor and returns a string rather than a date type.
        /// </summary>
        string getTime(IProgressMonitor monitor);

        com.ibm.team.workitem.query.rest.dto.AttributeDTO[] getAttributes(ParmsGetAttributes parms, IProgressMonitor monitor);

        CategoryDTO postGuessCategory(ParmsGuessCategory parms, IProgressMonitor monitor);

        ReleaseDTO[] getReleases(ParmsGetReleases parameters, IProgressMonitor monitor);

        void postReleases(ParmsPostReleases parameters, IProgressMonitor monitor);

        /// <summary>
        /// Returns a bare int count rather than a DTO.
        /// </summary>
        int getAttachmentsCount(ParmsGetAttachmentsCount parms, IProgressMonitor monitor);

        bool getSkipScreenCaptureInfoDialog(IProgressMonitor monitor);

        WorkItemCategoryDTO[] getWorkItemCategories(ParmsGetWorkItemCategories parameters, IProgressMonitor monitor);

        void postWorkItemCategories(ParmsPostWorkItemCategories parms, IProgressMonitor monitor);

        WorkItemTimeLineDTO[] getWorkItemTimeLines(ParmsGetWorkItemTimelines parms, IProgressMonitor monitor);

        WorkItemTeamAreaDTO[] getWorkItemTeamAreas(ParmsGetWorkItemTeamAreas parms, IProgressMonitor monitor);

        OperationReportDTO[] postDeleteWorkItems(ParmsPostDeleteWorkItems parms, IProgressMonitor monitor);

        WikiDTO postWikiSource(ParamsPostWikiSource param, IProgressMonitor monitor);

        com.ibm.team.workitem.query.rest.dto.UIItemDTO[] getIterations(ParmsGetIterations param, IProgressMonitor monitor);

        TimeCodeDTO[] getTimeCodes(ParmsGetTimeCodes param, IProgressMonitor monitor);

        ProjectAreaDTO[] getAllProjectAreas(ParmsGetAllProjectAreas param, IProgressMonitor monitor);

        AccessContextDTO[] getAccessContexts(ParamsGetAccessContexts param, IProgressMonitor monitor);

        /// <summary>
        /// Takes only a monitor and returns an array of ProcessAreaDTO.
        /// </summary>
        ProcessAreaDTO[] getProcessAreaHierarchies(IProgressMonitor monitor);
    }
}
