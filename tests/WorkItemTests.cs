/*
 * Tests the work item and query clients against a StandIn server's data. WorkItemClient fetches,
 * creates and saves work items, and ChangeWorkItemAttributeOperation sets one attribute on several
 * items. QueryClient runs stored queries and expressions built with QueryUtils. xUnit makes a new
 * instance for each test, so each test gets its own server, alice logged in and the project area
 * read by the constructor, and Dispose stops that server.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.ibm.team.process.client.internalimpl;
using com.ibm.team.process.common;
using com.ibm.team.repository.common;
using com.ibm.team.repository;
using com.ibm.team.workitem.client.internalimpl;
using com.ibm.team.workitem.client.operations;
using com.ibm.team.workitem.client.util;
using com.ibm.team.workitem.query.rest.dto;
using com.ibm.team.workitem.rest.dto;
using Xunit;


namespace com.ibm.team.tests
{
    public class WorkItemTests : IDisposable
    {
        /// <summary>
        /// These are the item ids of work items 1 and 2 in the server's data.
        /// </summary>
        private const string DEFECT_1 = "_WorkItem0000000000000001";
        private const string TASK_2 = "_WorkItem0000000000000002";
        private readonly StandIn standIn = new StandIn();
        private readonly ITeamRepository repository;
        private readonly ProjectAreaWorkingCopy projectArea;

        public WorkItemTests()
        {
            repository = standIn.LoggedIn("alice");
            projectArea = ProcessClient.DefaultInstance.GetProjectAreaByUUID(repository, "_ProjArea0000000000000001", null);
        }

        public void Dispose()
        {
            standIn.Dispose();
        }

        /// <summary>
        /// First throws if the work item has no attribute with this key. A UIItemDTO value is
        /// reduced to its Id, so an owner compares as a user item id rather than as the DTO.
        /// </summary>
        private static object Attribute(WorkItemDTO workItem, string key)
        {
            object value = workItem.Attributes.First(a => a.Key == key).Value;
            return value is UIItemDTO ? ((UIItemDTO) value).Id : value;
        }

        [Fact]
        public void WorkItemClientFetchesCreatesAndSaves()
        {
            WorkItemClient client = WorkItemClient.DefaultInstance;
            // GetWorkItemById takes the work item number, while GetWorkItem below takes the item
            // id.
            WorkItemDTO fetched = client.GetWorkItemById("1", repository, true, false, false, false, null);
            Assert.Equal(DEFECT_1, fetched.ItemId);
            Assert.Equal("Crash when the sandbox path holds a space", Attribute(fetched, "summary"));

            WorkItemDTO template = client.GetNewWorkItem(projectArea, "task", null);
            // Attribute names and values pair up by position. The owner is given as "bob" and
            // comes back as bob's user item id, and the server numbers the new task 5.
            OperationReportDTO created = client.SaveWorkItem(projectArea, "task", template.ItemId, new[] { "summary", "owner" }, new[] { "Write the release notes", "bob" }, null, null, null, null);
            Assert.Equal("5", Attribute(created.WorkItem, "id"));
            Assert.Equal("task", Attribute(created.WorkItem, "workItemType"));
            Assert.Equal("_UserBob00000000000000002", Attribute(created.WorkItem, "owner"));

            // This save addresses the item by its id and the state id it got when it was created.
            // The "startWorking" action moves internalState to "2" and gives the item a new state
            // id.
            OperationReportDTO saved = client.SaveWorkItem(template.ItemId, created.WorkItem.StateId, repository, new[] { "summary" }, new[] { "Write the notes" }, null, null, "startWorking", null);
            WorkItemDTO reread = client.GetWorkItem(template.ItemId, repository, true, false, false, false, null);
            Assert.Equal("Write the notes", Attribute(reread, "summary"));
            Assert.Equal("2", Attribute(reread, "internalState"));
            Assert.Equal(saved.WorkItem.StateId, reread.StateId);

            // saving over a state someone else changed is refused
            Assert.Throws<TeamRepositoryException>(() => client.SaveWorkItem(template.ItemId, created.WorkItem.StateId, repository, new[] { "summary" }, new[] { "x" }, null, null, null, null));
            // an unknown work item is the server's error, named
            Assert.Contains("_NoSuchItem", Assert.Throws<TeamRepositoryException>(() => client.GetWorkItem("_NoSuchItem", repository, true, false, false, false, null)).Message);
        }

        [Fact]
        public void ChangeWorkItemAttributeOperationChangesTwoWorkItems()
        {
            // Both reports have severity 0 and carry the new priority. Fetching task 2 again shows
            // the change was saved.
            OperationReportDTO[] reports = new ChangeWorkItemAttributeOperation(new List<string> { DEFECT_1, TASK_2 }, "internalPriority", "priority.literal.l02", repository).Run(null);
            Assert.Equal(new[] { 0, 0 }, reports.Select(r => r.Severity));
            Assert.All(reports, r => Assert.Equal("priority.literal.l02", Attribute(r.WorkItem, "internalPriority")));
            Assert.Equal("priority.literal.l02", Attribute(WorkItemClient.DefaultInstance.GetWorkItem(TASK_2, repository, true, false, false, false, null), "internalPriority"));

            // a value the attribute doesn't take, and an unknown work item, give error reports that are not refreshed
            reports = new ChangeWorkItemAttributeOperation(new List<string> { DEFECT_1, "_NoSuchItem" }, "internalPriority", "urgent", repository).Run(null);
            // Both the invalid literal and the unknown item id give reports with severity 4.
            Assert.Equal(new[] { 4, 4 }, reports.Select(r => r.Severity));
            // An empty value makes Run return null instead of an array of reports.
            Assert.Null(new ChangeWorkItemAttributeOperation(new List<string> { DEFECT_1 }, "owner", "", repository).Run(null));
        }

        [Fact]
        public void QueryClientRunsStoredAndBuiltQueries()
        {
            QueryClient client = QueryClient.DefaultInstance;
            ResultSetDTO stored = client.PostGetResultSetByQueryItemId(0, 10, "_Query00000000000000000001", repository, null);
            Assert.Equal(new[] { "1", "2" }, stored.Rows.Select(r => r.Id));
            // The row's labels are, in order, the number, the summary, the owner's name and the
            // state.
            Assert.Equal(new[] { "1", "Crash when the sandbox path holds a space", "Alice Adams", "New" }, stored.Rows[0].Labels);

            ResultSetDTO built = client.PostGetResultSetByJsonExpression(0, 10, QueryUtils.CreateMatchingWorkItemsExpression(new List<string> { "3", "1", "4" }, projectArea).GetConditions(),
                projectArea, new[] { "id", "internalState" }, new[] { "id" }, new[] { "desc" }, null);
            // Only 3 and 1 of the requested numbers match. Sorted by id descending, they come out
            // 3 then 1, and the total counts just those two.
            Assert.Equal(new[] { "3", "1" }, built.Rows.Select(r => r.Id));
            Assert.Equal(2, built.Total);

            // the editor's form of a stored query, made a statement again: alice's defects
            EditableQueryDTO editable = QueryEditorClient.DefaultInstance.GetEditableQuery("_Query00000000000000000002", repository, null);
            ResultSetDTO mine = client.PostGetResultSetByJsonExpression(0, 10, QueryUtils.CreateStatement(editable).GetConditions(), projectArea, null, null, null, null);
            // This result is compared by item id, not by number.
            Assert.Equal(new[] { DEFECT_1, "_WorkItem0000000000000003" }, mine.Rows.Select(r => r.ItemId));

            // alice's open work planned after the current iteration: none
            ResultSetDTO none = client.PostGetResultSetByJsonExpression(0, 10, QueryUtils.CreateFutureWorkExpression().GetConditions(), projectArea, null, null, null, null);
            // CreateFutureWorkExpression takes no project area. The project area comes only from
            // the query call.
            Assert.Empty(none.Rows);
            Assert.Equal(0, none.Total);
        }
    }
}
