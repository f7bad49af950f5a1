// STAND-IN (see StandInServer.cs): the work item and query services of the team server, from
// data/workitems.json: work items fetched, created and saved, attributes changed in bulk, owners and
// contributors, stored queries, and result sets computed by evaluating the query's condition (the
// JSON the client's expression classes write) on the work items.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace com.ibm.team.stubs
{
    public class WorkItemPart : IServerPart
    {
        private const string WI_SERVICE = "com.ibm.team.workitem.common.internal.rest.IWorkItemRestService";
        private const string QUERY_SERVICE = "com.ibm.team.workitem.common.internal.rest.IQueryRestService";
        private const string EDITOR_SERVICE = "com.ibm.team.workitem.common.internal.rest.IQueryEditorRestService";
        private const string WI_DTO = "com.ibm.team.workitem.rest.dto:";
        private const string QUERY_DTO = "com.ibm.team.workitem.query.rest.dto:";
        private const string NOT_FOUND = "com.ibm.team.repository.common.ItemNotFoundException";
        private const string STALE = "com.ibm.team.repository.common.StaleDataException";
        private const string BAD_REQUEST = "com.ibm.team.repository.common.TeamRepositoryException";
        private const int ERROR = 4;

        // the state groups as the client numbers them (WorkFlowInfo) and names them in the "state" variable (StatusVariable)
        private static readonly Dictionary<string, string> GROUP_IDS = new Dictionary<string, string> { { "open", "1" }, { "closed", "2" }, { "progress", "4" } };
        private static readonly Dictionary<string, string[]> STATUS_ARGUMENTS = new Dictionary<string, string[]>
        {
            { "open", new[] { "open" } }, { "closed", new[] { "closed" } }, { "progess", new[] { "progress" } }, { "open or in progress", new[] { "open", "progress" } }
        };

        private StandInServer server;
        private Dictionary<string, object> data;
        private Dictionary<string, Dictionary<string, object>> attributes;
        private List<Dictionary<string, object>> workItems;
        private List<Dictionary<string, object>> queries;

        public void Register(StandInServer server)
        {
            this.server = server;
            data = server.LoadData("workitems");
            attributes = StandInServer.List(data, "attributes").ToDictionary(a => (string) a["id"]);
            workItems = StandInServer.List(data, "workItems");
            queries = StandInServer.List(data, "queries");
            foreach (Dictionary<string, object> workItem in workItems)
            {
                // Each load gives every work item a new random state id, so a state id the client
                // kept from before a restart of this stub no longer matches, and a save that sends
                // it gets the 409 stale answer. The team server, unlike this stub, keeps an item's
                // state id until the item is saved.
                workItem["stateId"] = NewId("_State");
            }

            server.Service(WI_SERVICE, "WorkItemDTO2", server.Locked(data, GetWorkItem));
            server.Service(WI_SERVICE, "WorkItem2", server.Locked(data, PostWorkItem));
            server.Service(WI_SERVICE, "BulkChangeWorkItems", server.Locked(data, BulkChange));
            server.Service(WI_SERVICE, "Values", server.Locked(data, r => StandInServer.ComplexArray(Values(r.Get("attributeName"), FindOrNull(r.Get("itemId")), r.Get("actionId")))));
            server.Service(WI_SERVICE, "WorkItemEditableProperties", server.Locked(data, EditableProperties));
            server.Service(WI_SERVICE, "Contributors", server.Locked(data, Contributors));
            server.Service(QUERY_SERVICE, "Query", server.Locked(data, GetQuery));
            server.Service(QUERY_SERVICE, "Queries", server.Locked(data, r => StandInServer.ComplexArray(r.GetAll("itemIds").Select(id => QueryDto(FindQuery(id), r)))));
            server.Service(QUERY_SERVICE, "QueriesForOwner", server.Locked(data, QueriesForOwner));
            server.Service(QUERY_SERVICE, "DeleteQuery", server.Locked(data, r => { queries.Remove(FindQuery(r.Get("uuid"))); return StandInServer.Null(); }));
            server.Service(QUERY_SERVICE, "GetResultSet", server.Locked(data, GetResultSet));
            server.Service(EDITOR_SERVICE, "EditableQuery", server.Locked(data, EditableQuery));
        }

        // ---- work items ----

        /// <summary>A work item by item id or by number; with a project area and a type, a new one (not stored until saved).</summary>
        private object GetWorkItem(Request request)
        {
            Dictionary<string, object> workItem;
            if (request.Get("itemId") == null && request.Get("id") == null)
            {
                workItem = NewWorkItem(request.Get("projectAreaItemId"), request.Get("typeId"), request);
            }
            else
            {
                workItem = request.Get("itemId") != null ? Find(request.Get("itemId")) : FindByNumber(request.Get("id"));
            }
            bool includeAttributes = request.Get("includeAttributes") != "False";
            List<string> only = request.GetAll("attributes");
            return StandInServer.Complex(WorkItemDto(workItem, includeAttributes ? only : new List<string> { "" }));
        }

        private Dictionary<string, object> NewWorkItem(string projectAreaItemId, string typeId, Request request)
        {
            if (projectAreaItemId == null || (typeId != null && !StandInServer.List(data, "types").Any(t => (string) t["id"] == typeId)))
            {
                throw new ServerError(400, "A work item id, a work item number, or a project area and a known type are needed", BAD_REQUEST);
            }
            Dictionary<string, object> workItem = attributes.Keys.ToDictionary(k => k, k => (object) null);
            workItem["itemId"] = NewId("_WorkItem");
            workItem["stateId"] = null;
            workItem["projectArea"] = projectAreaItemId;
            workItem["workItemType"] = typeId ?? (string) StandInServer.List(data, "types")[0]["id"];
            workItem["internalState"] = Dict(data, "workflow")["initialState"];
            workItem["creator"] = CurrentUserItemId(request);
            workItem["summary"] = "";
            return workItem;
        }

        /// <summary>
        /// Saves a work item: sets the given attributes, runs the workflow action, and answers the report.
        /// An unknown item id with a project area creates the work item; a stale state id is refused.
        /// </summary>
        private object PostWorkItem(Request request)
        {
            string itemId = request.Get("itemId");
            Dictionary<string, object> workItem = FindOrNull(itemId);
            bool created = workItem == null;
            if (created)
            {
                if (request.Get("projectAreaItemId") == null)
                {
                    throw new ServerError(404, "No work item with item id " + itemId, NOT_FOUND);
                }
                workItem = NewWorkItem(request.Get("projectAreaItemId"), null, request);
                workItem["itemId"] = itemId ?? workItem["itemId"];
                workItem["id"] = (workItems.Select(w => int.Parse((string) w["id"])).DefaultIfEmpty(0).Max() + 1).ToString();
                workItem["creationDate"] = Now();
            }
            else if (request.Get("stateId") != null && request.Get("stateId") != (string) workItem["stateId"])
            {
                throw new ServerError(409, "The work item " + workItem["id"] + " was changed by someone else", STALE);
            }
            try
            {
                Dictionary<string, object> changed = new Dictionary<string, object>(workItem);
                Apply(changed, request.GetAll("attributeIdentifiers"), request.GetAll("attributeValues"), request);
                if (!string.IsNullOrEmpty(request.Get("action")))
                {
                    RunAction(changed, request.Get("action"));
                }
                if (string.IsNullOrWhiteSpace((string) changed["summary"]))
                {
                    throw new ArgumentException("The summary of a work item is required");
                }
                Store(workItem, changed, created);
            }
            catch (ArgumentException e)
            {
                throw new ServerError(400, e.Message, BAD_REQUEST);
            }
            return StandInServer.Complex(Report(0, "", WorkItemDto(workItem, null)));
        }

        /// <summary>Sets the same attributes on several work items; each gets a report, an error report when it can't be changed.</summary>
        private object BulkChange(Request request)
        {
            List<Dictionary<string, object>> reports = new List<Dictionary<string, object>>();
            foreach (string itemId in request.GetAll("itemIds"))
            {
                Dictionary<string, object> workItem = FindOrNull(itemId);
                if (workItem == null)
                {
                    reports.Add(Report(ERROR, "No work item with item id " + itemId, StandInServer.Dto(WI_DTO + "WorkItemDTO", new Dictionary<string, object> { { "itemId", itemId } })));
                    continue;
                }
                try
                {
                    Dictionary<string, object> changed = new Dictionary<string, object>(workItem);
                    Apply(changed, request.GetAll("attributeIdentifiers"), request.GetAll("attributeValues"), request);
                    Store(workItem, changed, false);
                    reports.Add(Report(0, "", WorkItemDto(workItem, null)));
                }
                catch (ArgumentException e)
                {
                    reports.Add(Report(ERROR, e.Message, WorkItemDto(workItem, null)));
                }
            }
            return StandInServer.ComplexArray(reports);
        }

        private void Apply(Dictionary<string, object> workItem, List<string> ids, List<string> values, Request request)
        {
            if (ids.Count != values.Count)
            {
                throw new ArgumentException("As many attribute values as attribute identifiers are needed");
            }
            for (int i = 0; i < ids.Count; i++)
            {
                if (ids[i] == "action")
                {
                    RunAction(workItem, values[i]);
                    continue;
                }
                Dictionary<string, object> attribute;
                if (!attributes.TryGetValue(ids[i], out attribute))
                {
                    throw new ArgumentException("Unknown attribute " + ids[i]);
                }
                if (attribute.ContainsKey("readOnly"))
                {
                    throw new ArgumentException("The attribute " + ids[i] + " can't be changed");
                }
                string value = values[i];
                string kind = (string) attribute["kind"];
                if (kind == "contributor")
                {
                    Dictionary<string, object> user = Users().FirstOrDefault(u => (string) u["itemId"] == value || (string) u["userId"] == value);
                    value = user == null ? Refuse<string>(ids[i], value) : (string) user["itemId"];
                }
                else if (kind != "text" && kind != "item" && !Values(ids[i], workItem, null).Any(v => (string) v["id"] == value))
                {
                    Refuse<string>(ids[i], value);
                }
                workItem[ids[i]] = value;
            }
        }

        private static T Refuse<T>(string attributeId, string value)
        {
            throw new ArgumentException("'" + value + "' is not a value of " + attributeId);
        }

        private void RunAction(Dictionary<string, object> workItem, string actionId)
        {
            Dictionary<string, object> action = StandInServer.List(Dict(data, "workflow"), "actions").FirstOrDefault(a => (string) a["id"] == actionId);
            if (action == null || (string) action["state"] == (string) workItem["internalState"])
            {
                throw new ArgumentException("The action " + actionId + " is not available in the state of work item " + workItem["id"]);
            }
            workItem["internalState"] = action["state"];
        }

        private void Store(Dictionary<string, object> workItem, Dictionary<string, object> changed, bool created)
        {
            foreach (KeyValuePair<string, object> entry in changed)
            {
                workItem[entry.Key] = entry.Value;
            }
            workItem["stateId"] = NewId("_State");
            workItem["modified"] = Now();
            if (created)
            {
                workItems.Add(workItem);
            }
        }

        /// <summary>The values an attribute may take: contributors, states, types, priorities, or the workflow actions of a work item.</summary>
        private IEnumerable<Dictionary<string, object>> Values(string attributeId, Dictionary<string, object> workItem, string actionId)
        {
            Dictionary<string, object> attribute;
            string kind = attributeId == "actionValues" ? "action" : attributes.TryGetValue(attributeId ?? "", out attribute) ? (string) attribute["kind"] : null;
            switch (kind)
            {
                case "contributor":
                    return Users().Where(u => !(bool) u["archived"]).OrderBy(u => (string) u["name"]).Select(u => Item((string) u["itemId"], (string) u["name"]));
                case "state":
                    return StandInServer.List(Dict(data, "workflow"), "states").Select(s => Item((string) s["id"], (string) s["name"]));
                case "type":
                    return StandInServer.List(data, "types").Select(t => Item((string) t["id"], (string) t["name"]));
                case "enumeration":
                    return StandInServer.List(data, "priorities").Select(p => Item((string) p["id"], (string) p["name"]));
                case "action":
                    return StandInServer.List(Dict(data, "workflow"), "actions")
                        .Where(a => workItem == null || (string) a["state"] != (string) workItem["internalState"])
                        .Select(a => Item((string) a["id"], (string) a["name"]));
                default:
                    throw new ServerError(400, "The attribute " + attributeId + " has no value set", BAD_REQUEST);
            }
        }

        private object EditableProperties(Request request)
        {
            Dictionary<string, object> workItem = request.Get("itemId") != null ? Find(request.Get("itemId")) : null;
            return StandInServer.Complex(StandInServer.Dto(WI_DTO + "WorkItemEditableProperties", new Dictionary<string, object>
            {
                { "allValues", request.GetAll("ids").Select(id => StandInServer.Dto(WI_DTO + "UIItemSetDTO", new Dictionary<string, object>
                    {
                        { "attributeId", id }, { "uiItems", Values(id, workItem, null).ToList() }
                    })).ToList() }
            }));
        }

        /// <summary>The users whose name holds the filter, sorted by name, one page of them.</summary>
        private object Contributors(Request request)
        {
            string filter = request.Get("nameFilter") ?? "";
            IEnumerable<Dictionary<string, object>> found = Users()
                .Where(u => !(bool) u["archived"] && ((string) u["name"]).IndexOf(filter, StringComparison.OrdinalIgnoreCase) >= 0)
                .OrderBy(u => (string) u["name"])
                .Skip(request.Get("startIndex") == null ? 0 : int.Parse(request.Get("startIndex")));
            if (request.Get("count") != null)
            {
                found = found.Take(int.Parse(request.Get("count")));
            }
            return StandInServer.ComplexArray(found.Select(u => StandInServer.Dto(WI_DTO + "ContributorDTO", new Dictionary<string, object>
            {
                { "itemId", u["itemId"] }, { "userId", u["userId"] }, { "name", u["name"] }
            })));
        }

        /// <summary>The DTO of a work item: all its attributes, or those asked (an entry "" asks for none).</summary>
        private Dictionary<string, object> WorkItemDto(Dictionary<string, object> workItem, List<string> only)
        {
            List<Dictionary<string, object>> entries = new List<Dictionary<string, object>>();
            foreach (string id in attributes.Keys.Where(id => only == null || only.Count == 0 || only.Contains(id)))
            {
                entries.Add(StandInServer.Dto(WI_DTO + "AttributeEntry", new Dictionary<string, object> { { "key", id }, { "value", ValueOf(workItem, id) } }));
            }
            return StandInServer.Dto(WI_DTO + "WorkItemDTO", new Dictionary<string, object>
            {
                { "itemId", workItem["itemId"] }, { "stateId", workItem["stateId"] }, { "attributes", entries }
            });
        }

        /// <summary>The value of an attribute as the client shows it: text as is, everything else an item with its label.</summary>
        private object ValueOf(Dictionary<string, object> workItem, string attributeId)
        {
            string kind = (string) attributes[attributeId]["kind"];
            if (kind == "group")
            {
                string group = GroupOf(workItem);
                return Item(GROUP_IDS[group], group);
            }
            string value = workItem.ContainsKey(attributeId) ? (string) workItem[attributeId] : null;
            if (kind == "text" || kind == "date" || value == null)
            {
                return value ?? "";
            }
            if (kind == "item")
            {
                Dictionary<string, object> items = Dict(data, "items");
                return Item(value, items.ContainsKey(value) ? (string) items[value] : value);
            }
            Dictionary<string, object> known = Values(attributeId, workItem, null).FirstOrDefault(v => (string) v["id"] == value);
            if (known == null && kind == "contributor")
            {
                Dictionary<string, object> user = Users().FirstOrDefault(u => (string) u["itemId"] == value);
                return Item(value, user == null ? value : (string) user["name"]);
            }
            return known ?? Item(value, value);
        }

        private string GroupOf(Dictionary<string, object> workItem)
        {
            return (string) StandInServer.List(Dict(data, "workflow"), "states").First(s => (string) s["id"] == (string) workItem["internalState"])["group"];
        }

        private static Dictionary<string, object> Report(int severity, string message, Dictionary<string, object> workItemDto)
        {
            return StandInServer.Dto(WI_DTO + "OperationReportDTO", new Dictionary<string, object>
            {
                { "severity", severity }, { "message", message }, { "workItem", workItemDto }
            });
        }

        private static Dictionary<string, object> Item(string id, string label)
        {
            return StandInServer.Dto(QUERY_DTO + "UIItemDTO", new Dictionary<string, object> { { "id", id }, { "label", label } });
        }

        private Dictionary<string, object> FindOrNull(string itemId)
        {
            return itemId == null ? null : workItems.FirstOrDefault(w => (string) w["itemId"] == itemId);
        }

        private Dictionary<string, object> Find(string itemId)
        {
            Dictionary<string, object> workItem = FindOrNull(itemId);
            if (workItem == null)
            {
                throw new ServerError(404, "No work item with item id " + itemId, NOT_FOUND);
            }
            return workItem;
        }

        private Dictionary<string, object> FindByNumber(string id)
        {
            Dictionary<string, object> workItem = workItems.FirstOrDefault(w => (string) w["id"] == id);
            if (workItem == null)
            {
                throw new ServerError(404, "No work item " + id, NOT_FOUND);
            }
            return workItem;
        }

        // ---- queries ----

        private object GetQuery(Request request)
        {
            if (request.Get("itemId") == null)
            {
                // a new query of the project area: no condition yet
                return StandInServer.Complex(StandInServer.Dto(QUERY_DTO + "QueryDTO", new Dictionary<string, object>
                {
                    { "itemId", NewId("_Query") }, { "name", "" }, { "expression", TermDto(new Dictionary<string, object> { { "operator", "AND" } }) }
                }));
            }
            return StandInServer.Complex(QueryDto(FindQuery(request.Get("itemId")), request));
        }

        private object QueriesForOwner(Request request)
        {
            string owner = request.Get("ownerItemId") == "current" ? CurrentUserItemId(request) : request.Get("ownerItemId");
            return StandInServer.ComplexArray(queries
                .Where(q => (string) q["owner"] == owner && (request.Get("projectAreaItemId") == null || (string) q["projectArea"] == request.Get("projectAreaItemId")))
                .Select(q => QueryDto(q, request)));
        }

        private Dictionary<string, object> QueryDto(Dictionary<string, object> query, Request request)
        {
            Dictionary<string, object> fields = new Dictionary<string, object> { { "itemId", query["itemId"] }, { "name", query["name"] } };
            if (request.Get("includeExpression") == "True")
            {
                fields["expression"] = TermDto(Dict(query, "expression"));
            }
            if (request.Get("includeCount") == "True")
            {
                fields["count"] = Matching(Dict(query, "expression"), (string) query["projectArea"], request).Count;
            }
            return StandInServer.Dto(QUERY_DTO + "QueryDTO", fields);
        }

        private object EditableQuery(Request request)
        {
            Dictionary<string, object> query = FindQuery(request.Get("itemId"));
            return StandInServer.Complex(StandInServer.Dto(QUERY_DTO + "EditableQueryDTO", new Dictionary<string, object>
            {
                { "expression", TermDto(Dict(query, "expression")) },
                { "columns", Strings(query, "columns").Select(c => StandInServer.Dto(QUERY_DTO + "AttributeDTO", new Dictionary<string, object> { { "id", c } })).ToList() },
                { "sorting", StandInServer.List(query, "sorting").Select(s => StandInServer.Dto(QUERY_DTO + "SortOrderDTO", s)).ToList() }
            }));
        }

        /// <summary>A condition as the query editor shows it (TermDTO), from the condition JSON the client writes.</summary>
        private Dictionary<string, object> TermDto(Dictionary<string, object> term)
        {
            return StandInServer.Dto(QUERY_DTO + "TermDTO", new Dictionary<string, object>
            {
                { "operator", term["operator"] },
                { "termExpressions", StandInServer.List(term, "termExpressions").Select(TermDto).ToList() },
                { "attributeExpressions", StandInServer.List(term, "attributeExpressions").Select(e => StandInServer.Dto(QUERY_DTO + "AttributeExpressionDTO", new Dictionary<string, object>
                    {
                        { "attribute", StandInServer.Dto(QUERY_DTO + "AttributeDTO", new Dictionary<string, object> { { "id", e["attributeId"] } }) },
                        { "operator", Item((string) e["operator"], (string) e["operator"]) },
                        { "values", Strings(e, "values").Select(v => Item(v, v)).ToList() },
                        { "variables", StandInServer.List(e, "variables").Select(v => StandInServer.Dto(QUERY_DTO + "VariableDTO", v)).ToList() }
                    })).ToList() }
            });
        }

        private Dictionary<string, object> FindQuery(string itemId)
        {
            Dictionary<string, object> query = queries.FirstOrDefault(q => (string) q["itemId"] == itemId);
            if (query == null)
            {
                throw new ServerError(404, "No query with item id " + itemId, NOT_FOUND);
            }
            return query;
        }

        /// <summary>
        /// The results of a stored query (itemId) or of a condition (jsonExpression) in a project area:
        /// the matching work items sorted and cut to one page, with the labels of the asked columns.
        /// </summary>
        private object GetResultSet(Request request)
        {
            Dictionary<string, object> condition;
            string projectArea = request.Get("projectAreaItemId");
            List<string> columns = request.GetAll("columnIdentifiers");
            List<string> sortColumns = request.GetAll("sortColumns");
            List<string> sortDirections = request.GetAll("sortDirections");
            if (request.Get("jsonExpression") != null)
            {
                condition = server.Json.Deserialize<Dictionary<string, object>>(request.Get("jsonExpression"));
            }
            else
            {
                Dictionary<string, object> query = FindQuery(request.Get("itemId"));
                condition = Dict(query, "expression");
                projectArea = projectArea ?? (string) query["projectArea"];
                columns = columns.Count > 0 ? columns : Strings(query, "columns");
                if (sortColumns.Count == 0)
                {
                    sortColumns = StandInServer.List(query, "sorting").Select(s => (string) s["id"]).ToList();
                    sortDirections = StandInServer.List(query, "sorting").Select(s => (bool) s["ascending"] ? "asc" : "desc").ToList();
                }
            }
            columns = columns.Count > 0 ? columns : new List<string> { "id", "summary" };
            foreach (string column in columns.Concat(sortColumns).Where(c => !attributes.ContainsKey(c)))
            {
                throw new ServerError(400, "Unknown attribute " + column, BAD_REQUEST);
            }
            List<Dictionary<string, object>> matching = Matching(condition, projectArea, request);
            IOrderedEnumerable<Dictionary<string, object>> sorted = matching.OrderBy(w => 0);
            for (int i = 0; i < sortColumns.Count; i++)
            {
                string column = sortColumns[i];
                bool descending = i < sortDirections.Count && sortDirections[i] == "desc";
                sorted = descending ? sorted.ThenByDescending(w => SortKey(w, column)) : sorted.ThenBy(w => SortKey(w, column));
            }
            int start = int.Parse(request.Get("startIndex") ?? "0");
            int max = int.Parse(request.Get("maxResults") ?? "0");
            return StandInServer.Complex(StandInServer.Dto(QUERY_DTO + "ResultSetDTO", new Dictionary<string, object>
            {
                { "headers", columns.Select(c => StandInServer.Dto(QUERY_DTO + "AttributeDTO", new Dictionary<string, object> { { "id", c } })).ToList() },
                { "rows", sorted.ThenBy(w => SortKey(w, "id")).Skip(start).Take(max > 0 ? max : int.MaxValue).Select(w => StandInServer.Dto(QUERY_DTO + "RowDTO", new Dictionary<string, object>
                    {
                        { "itemId", w["itemId"] }, { "id", w["id"] }, { "labels", columns.Select(c => Label(ValueOf(w, c))).ToList() }
                    })).ToList() },
                { "total", matching.Count }
            }));
        }

        private List<Dictionary<string, object>> Matching(Dictionary<string, object> condition, string projectArea, Request request)
        {
            return workItems.Where(w => (projectArea == null || (string) w["projectArea"] == projectArea) && Matches(w, condition, request)).ToList();
        }

        /// <summary>A term: its attribute expressions and sub-terms joined by AND (all hold) or OR (one holds; none given holds).</summary>
        private bool Matches(Dictionary<string, object> workItem, Dictionary<string, object> term, Request request)
        {
            if (StandInServer.List(term, "similarityExpressions").Count > 0)
            {
                throw new ServerError(400, "Similarity expressions are not supported", BAD_REQUEST);
            }
            List<bool> parts = StandInServer.List(term, "attributeExpressions").Select(e => MatchesAttribute(workItem, e, request))
                .Concat(StandInServer.List(term, "termExpressions").Select(t => Matches(workItem, t, request))).ToList();
            return (string) term["operator"] == "OR" ? parts.Count == 0 || parts.Contains(true) : !parts.Contains(false);
        }

        private bool MatchesAttribute(Dictionary<string, object> workItem, Dictionary<string, object> expression, Request request)
        {
            string attributeId = (string) expression["attributeId"];
            if (attributeId != "all" && !attributes.ContainsKey(attributeId))
            {
                throw new ServerError(400, "Unknown attribute " + attributeId, BAD_REQUEST);
            }
            List<string> values = Strings(expression, "values");
            foreach (Dictionary<string, object> variable in StandInServer.List(expression, "variables"))
            {
                values.AddRange(Resolve(variable, attributeId, workItem, request));
            }
            string op = (string) expression["operator"];
            if (values.Contains(null))
            {
                return op != "is not";
            }
            IEnumerable<string> texts = attributeId == "all"
                ? attributes.Where(a => (string) a.Value["kind"] == "text").Select(a => (string) workItem[a.Key] ?? "")
                : new[] { attributeId == "stateGroup" ? GROUP_IDS[GroupOf(workItem)] : (string) workItem[attributeId] ?? "" };
            switch (op)
            {
                case "is":
                    return texts.Any(t => values.Contains(t));
                case "is not":
                    return !texts.Any(t => values.Contains(t));
                case "contains":
                    return values.Any(v => texts.Any(t => t.IndexOf(v, StringComparison.OrdinalIgnoreCase) >= 0));
                case "does not contain":
                    return !values.Any(v => texts.Any(t => t.IndexOf(v, StringComparison.OrdinalIgnoreCase) >= 0));
                case "starts with":
                    return values.Any(v => texts.Any(t => t.StartsWith(v, StringComparison.OrdinalIgnoreCase)));
                case "before":
                case "after":
                    DateTime date;
                    return DateTime.TryParse(texts.First(), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out date) && values.Any(v => op == "before"
                        ? date < DateTime.Parse(v, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal)
                        : date > DateTime.Parse(v, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal));
                default:
                    throw new ServerError(400, "Unknown operator " + op, BAD_REQUEST);
            }
        }

        /// <summary>The values a variable stands for; null for "anyone" (matches every value).</summary>
        private IEnumerable<string> Resolve(Dictionary<string, object> variable, string attributeId, Dictionary<string, object> workItem, Request request)
        {
            string arguments = variable.ContainsKey("arguments") ? (string) variable["arguments"] : "";
            switch ((string) variable["id"])
            {
                case "currentUser":
                    return new[] { CurrentUserItemId(request) };
                case "anyone":
                    return new string[] { null };
                case "current milestone":
                    object current;
                    Dict(data, "currentIterations").TryGetValue((string) workItem["projectArea"], out current);
                    return new[] { (string) current ?? "" };
                case "state":
                    string[] groups;
                    if (!STATUS_ARGUMENTS.TryGetValue(arguments, out groups))
                    {
                        throw new ServerError(400, "Unknown state group " + arguments, BAD_REQUEST);
                    }
                    return StandInServer.List(Dict(data, "workflow"), "states").Where(s => groups.Contains((string) s["group"])).Select(s => (string) s["id"]);
                case "now":
                    System.Text.RegularExpressions.Match match = System.Text.RegularExpressions.Regex.Match(arguments, "^(-?)(\\d+)(\\D*)$");
                    int amount = int.Parse(match.Groups[2].Value) * (match.Groups[1].Value == "-" ? -1 : 1);
                    DateTime now = DateTime.UtcNow;
                    switch (match.Groups[3].Value)
                    {
                        case "min": now = now.AddMinutes(amount); break;
                        case "h": now = now.AddHours(amount); break;
                        case "m": now = now.AddMonths(amount); break;
                        case "y": now = now.AddYears(amount); break;
                        default: now = now.AddDays(amount); break;
                    }
                    return new[] { now.ToString("o", CultureInfo.InvariantCulture) };
                default:
                    throw new ServerError(400, "The variable " + variable["id"] + " of " + attributeId + " is not supported", BAD_REQUEST);
            }
        }

        private string SortKey(Dictionary<string, object> workItem, string column)
        {
            string kind = (string) attributes[column]["kind"];
            return column == "id" ? ((string) workItem["id"]).PadLeft(10, '0')
                : kind == "contributor" || kind == "item" ? Label(ValueOf(workItem, column)) : (string) workItem[column] ?? "";
        }

        private static string Label(object value)
        {
            Dictionary<string, object> item = value as Dictionary<string, object>;
            return item != null ? (string) item["label"] : (string) value;
        }

        // ---- helpers ----

        private string CurrentUserItemId(Request request)
        {
            return (string) server.Part<RepositoryPart>().FindByUserId(request.UserId)["itemId"];
        }

        private List<Dictionary<string, object>> Users()
        {
            return server.Part<RepositoryPart>().Contributors;
        }

        private static string NewId(string prefix)
        {
            return prefix + Guid.NewGuid().ToString("N").Substring(0, 25 - prefix.Length);
        }

        private static string Now()
        {
            return DateTime.UtcNow.ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", CultureInfo.InvariantCulture);
        }

        private static Dictionary<string, object> Dict(Dictionary<string, object> parent, string key)
        {
            return (Dictionary<string, object>) parent[key];
        }


        private static List<string> Strings(Dictionary<string, object> parent, string key)
        {
            object list;
            return parent.TryGetValue(key, out list) && list != null ? ((IEnumerable) list).Cast<object>().Select(o => o == null ? null : Convert.ToString(o, CultureInfo.InvariantCulture)).ToList() : new List<string>();
        }
    }
}
