/*
 * Converts query DTOs from the UI into the work item expression model, and builds ready-made
 * queries used elsewhere. CreateStatement builds the root term recursively into a tree of AND/OR
 * Term nodes whose leaves are AttributeExpressions, then adds the selected columns and an optional
 * sort order. Other helpers build single-condition leaves on fixed attribute IDs such as "owner",
 * "target" or "projectArea", and combine them into statements. Two more walk an existing tree
 * depth-first, one to find a full-text condition and one to find the project area it filters on.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.foundation.json;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.process.client.internalimpl;
using com.ibm.team.process.common;
using com.ibm.team.repository.common;
using com.ibm.team.workitem.client.resources;
using com.ibm.team.workitem.common.expression;
using com.ibm.team.workitem.common.expression.variables;
using com.ibm.team.workitem.query.rest.dto;

namespace com.ibm.team.workitem.client.util
{
    /// <summary>
    /// Misc functions for query processing
    /// </summary>
    public class QueryUtils
    {
        /// <summary>
        /// Creates an AttributeExpression from an AttributeExpressionDTO (destined from UI)
        /// </summary>
        /// <param name="attributeExpressionDTO">dto</param> 
        /// <returns> the corresponding expression</returns>
        public static AttributeExpression CreateAttributeExpression(AttributeExpressionDTO attributeExpressionDTO)
        {
            // Only the IDs of the attribute and operator are kept; Attribute and Operator must be
            // non-null, or a NullReferenceException is thrown here.
            String attributeId = attributeExpressionDTO.Attribute.Id;
            String operatorId = attributeExpressionDTO.Operator.Id;


            // Value IDs keep the DTO's order; a null or empty Values array gives an empty list,
            // not null.
            List<String> valueList = new List<String>();

            if (attributeExpressionDTO.Values != null && attributeExpressionDTO.Values.Length > 0)
            {
                for (int i = 0; i < attributeExpressionDTO.Values.Length; i++)
                {

                    valueList.Add(attributeExpressionDTO.Values[i].Id);
                }
            }

            List<AttributeVariable> variableList = new List<AttributeVariable>();

            if (attributeExpressionDTO.Variables != null && attributeExpressionDTO.Variables.Length > 0)
            {
                for (int i = 0; i < attributeExpressionDTO.Variables.Length; i++)
                {

                    // Each variable is a new lookup from the factory by its ID and then receives
                    // the DTO's arguments.
                    AttributeVariable attributeVariable = AttributeVariableFactory.DefaultInstance.GetVariable(attributeExpressionDTO.Variables[i].Id);

                    attributeVariable.SetArguments(attributeExpressionDTO.Variables[i].Arguments);

                    // A parameter name is set only when the DTO supplies a non-empty one.
                    if (!String.IsNullOrEmpty(attributeExpressionDTO.Variables[i].Name))
                    {
                        attributeVariable.SetParameterName(attributeExpressionDTO.Variables[i].Name);
                    }

                    variableList.Add(attributeVariable);
                }
            }


            AttributeExpression attributeExpression = new AttributeExpression(
                attributeId, operatorId, valueList, variableList);

            return attributeExpression;
        }

        /// <summary>
        /// Creates an Terms from an TermDTO (destined from UI)
        /// </summary>
        /// <param name="termDTO">dto</param> 
        /// <returns> the corresponding expression</returns>
        public static Term CreateTermExpression(TermDTO termDTO)
        {
            // Only the exact, case-sensitive string "AND" selects AND; any other value, "and"
            // included, gives an OR term, and a null Operator throws.
            Operator expOperator = (termDTO.Operator.Equals("AND")) ? Operator.AND : Operator.OR;

            List<Expression> expressionList = new List<Expression>();

            // Attribute leaves are added before nested terms, so the resulting term lists every
            // attribute expression ahead of its sub-terms.
            if (termDTO.AttributeExpressions != null && termDTO.AttributeExpressions.Length > 0)
            {
                foreach (AttributeExpressionDTO attExp in termDTO.AttributeExpressions)
                {
                    AttributeExpression expression = CreateAttributeExpression(attExp);
                    expressionList.Add(expression);
                }
            }

            if (termDTO.TermExpressions != null && termDTO.TermExpressions.Length > 0)
            {
                foreach (TermDTO term in termDTO.TermExpressions)
                {
                    // Each nested TermDTO becomes its own Term child through recursion, with no
                    // depth limit.
                    Term expression = CreateTermExpression(term);
                    expressionList.Add(expression);
                }
            }

            Term termExpression = new Term(expOperator, expressionList);
            return termExpression;
        }

        /// <summary>
        /// Creates an EditableQueryDTO Statement from an EditableQueryDTO (destined from UI)
        /// </summary>
        /// <param name="editableQueryDTO">dto</param> 
        /// <returns>the query Statement</returns>
        public static Statement CreateStatement(EditableQueryDTO editableQueryDTO)
        {
            // The root expression is a Term built from the DTO's Expression; the sort list is
            // passed only when at least one SortOrderDTO exists, and otherwise the two-argument
            // constructor is used.
            Statement statement;
            Expression expression = CreateTermExpression(editableQueryDTO.Expression);
            SelectClause selectClause = CreateSelectClause(editableQueryDTO.Columns);
            if (editableQueryDTO.Sorting != null && editableQueryDTO.Sorting.Length > 0)
            {
                List<SortCriteria> sortCriteria = new List<SortCriteria>();
                foreach (SortOrderDTO sortOrder in editableQueryDTO.Sorting)
                {
                    sortCriteria.Add(CreateSortCriteria(sortOrder));
                }

                statement = new Statement(expression, selectClause, sortCriteria);
            }
            else
            {
                statement = new Statement(expression, selectClause);
            }
            return statement;
        }

        /// <summary>
        /// Columns are added by attribute ID in their given order; null or empty input still gives
        /// an empty SelectClause.
        /// </summary>
        public static SelectClause CreateSelectClause(AttributeDTO[] columns)
        {
            SelectClause selectClause = new SelectClause();
            if (columns != null && columns.Length > 0)
            {
                foreach (AttributeDTO dto in columns)
                {
                    selectClause.AddColumn(dto.Id);
                }
            }

            return selectClause;
        }

        public static SortCriteria CreateSortCriteria(SortOrderDTO sortOrderDTO)
        {
            // The sort column's ID is read through the AttributeDTO view of the sort order, and
            // its Ascending flag sets the direction.
            return new SortCriteria(((AttributeDTO)sortOrderDTO).Id, sortOrderDTO.Ascending);
        }

        /// <summary>
        /// Builds the leaf that IsFullTextExpression recognizes: attribute "all", operator
        /// "contains" and the search text as the only value.
        /// </summary>
        public static Expression CreateFullTextExpression(String searchText)
        {
            List<String> valueList = new List<String>();
            valueList.Add(searchText);
            AttributeExpression result = new AttributeExpression("all", "contains", valueList);
            return result;
        }

        /// <summary>
        /// A leaf matching one work item by "id"; CreateMatchingWorkItemsExpression joins several
        /// of these with OR.
        /// </summary>
        public static Expression CreateMatchingIdExpression(String workIemId)
        {
            List<String> valueList = new List<String>();
            valueList.Add(workIemId);
            AttributeExpression result = new AttributeExpression("id", "is", valueList);
            return result;
        }

        public static Expression CreateMatchingIterationIdExpression(String iterationId)
        {
            List<String> valueList = new List<String>();
            valueList.Add(iterationId);
            AttributeExpression result = new AttributeExpression("target", "is", valueList);
            return result;
        }

        /// <summary>
        /// Compares "target" with the "current milestone" variable instead of a literal iteration
        /// ID; the operation passes through unchanged, and the current and future work statements
        /// use "is" and "is not".
        /// </summary>
        public static Expression CreateMatchingCurrentIterationExpression(String operation)
        {
            AttributeVariable iterationVariable = AttributeVariableFactory.DefaultInstance.GetVariable("current milestone");
            List<AttributeVariable> variables = new List<AttributeVariable>(1);
            variables.Add(iterationVariable);
            return new AttributeExpression("target", operation, variables);
        }

        public static Expression CreateMatchingOwnerIdExpression(String ownerId)
        {
            List<String> valueList = new List<String>();
            valueList.Add(ownerId);
            AttributeExpression result = new AttributeExpression("owner", "is", valueList);
            return result;
        }


        /// <summary>
        /// Follows the same pattern for "owner", using the "currentUser" variable.
        /// </summary>
        public static Expression CreateMatchingCurrentUserExpression(String operation)
        {
            AttributeVariable currentUserVariable = AttributeVariableFactory.DefaultInstance.GetVariable("currentUser");
            List<AttributeVariable> variables = new List<AttributeVariable>(1);
            variables.Add(currentUserVariable);
            return new AttributeExpression("owner", operation, variables);
        }

        /// <summary>
        /// Gives null when resolved items are included, which means no state filter; otherwise it
        /// limits "internalState" to the open status group.
        /// </summary>
        public static Expression CreateStateExpression(bool includeResolved)
        {
            if (!includeResolved)
            {
                List<AttributeVariable> arg2 = new List<AttributeVariable>();
                arg2.Add(new StatusVariable(Group.OPEN));
                return new AttributeExpression("internalState", "is", arg2);
            }
            return null;
        }

        /// <summary>
        /// A null project area gives null; otherwise the leaf matches the item ID taken from the
        /// area's DTO.
        /// </summary>
        public static Expression CreateProjectAreaExpression(ProjectAreaWorkingCopy projectArea)
        {
            if (projectArea != null)
            {
                List<String> projectAreaIds = new List<String>();
                projectAreaIds.Add(projectArea.DTO.ItemId);
                return new AttributeExpression("projectArea", "is", projectAreaIds);
            }
            return null;
        }

        /// <summary>
        /// A null or empty team area ID gives null; otherwise the leaf matches "teamArea" by that
        /// ID.
        /// </summary>
        public static Expression CreateTeamAreaExpression(String teamAreaId)
        {
            if (!String.IsNullOrEmpty(teamAreaId))
            {
                List<String> teamAreaIds = new List<String>();
                teamAreaIds.Add(teamAreaId);
                return new AttributeExpression("teamArea", "is", teamAreaIds);
            }
            return null;
        }

        /// <summary>
        /// Builds (id is A OR id is B ...) AND projectArea is P, with an empty select clause; for
        /// example, IDs "12" and "15" give an OR of two "id is" leaves, joined with the project
        /// area leaf.
        /// </summary>
        public static Statement CreateMatchingWorkItemsExpression(List<String> workItemIds, ProjectAreaWorkingCopy projectArea)
        {
            Expression inProjectAreaExpression = CreateProjectAreaExpression(projectArea);
            List<Expression> idExpressions = new List<Expression>();
            foreach (String workItemId in workItemIds)
            {
                Expression expression = CreateMatchingIdExpression(workItemId);
                if (expression != null)
                {
                    idExpressions.Add(expression);
                }
            }
            Term idExpression = new Term(Operator.OR, idExpressions);
            List<Expression> joinExpressions = new List<Expression>();
            joinExpressions.Add(idExpression);
            joinExpressions.Add(inProjectAreaExpression);
            Term joinExpression = new Term(Operator.AND, joinExpressions);
            Statement statement = new Statement(joinExpression, new SelectClause());
            return statement;
        }

        /// <summary>
        /// Searches depth-first and stops at the first match. A Statement is unwrapped, and a Term
        /// is true if any child is. An AttributeExpression is true only when its attribute is "all"
        /// and its operator is "contains"; null and any other type give false.
        /// </summary>
        public static bool IsFullTextExpression(Expression expression)
        {
            if (expression is Statement)
            {
                return IsFullTextExpression(((Statement)expression).Expression);
            }

            if (expression is Term)
            {
                Term termExpression = (Term)expression;
                List<Expression> subExpressions = termExpression.Expressions;
                if (subExpressions != null && subExpressions.Count > 0)
                {
                    foreach (Expression subExpression in subExpressions)
                    {
                        bool result = IsFullTextExpression(subExpression);
                        if (result)
                        {
                            return true;
                        }
                    }
                }
            }

            if (expression is AttributeExpression)
            {
                // this should be an expression of the form "WORD contains <<string>>", else its not one we created
                AttributeExpression attributeExpression = (AttributeExpression)expression;
                if ("all".Equals(attributeExpression.AttributeId) && "contains".Equals(attributeExpression.Operation))
                {
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Create an Statement for query of the 'current items'
        /// </summary>
        /// <returns>the statement</returns>
        public static Statement CreateCurrentWorkExpression()
        {
            // The result is current iteration AND (open state AND owner is current user); the
            // nesting only groups the parts, since every term uses AND.
            Expression stateExpression = CreateStateExpression(false);
            Expression userExpression = CreateMatchingCurrentUserExpression("is");
            Expression iterationExpression = CreateMatchingCurrentIterationExpression("is");

            List<Expression> higherOrder = new List<Expression>();
            higherOrder.Add(stateExpression);
            higherOrder.Add(userExpression);

            Term higherOrderTerm = new Term(Operator.AND, higherOrder);

            List<Expression> lowerOrder = new List<Expression>();
            lowerOrder.Add(iterationExpression);
            lowerOrder.Add(higherOrderTerm);

            Term topOrderTerm = new Term(Operator.AND, lowerOrder);

            return new Statement(topOrderTerm, new SelectClause());
        }

        /// <summary>
        /// Create an Statement for query of the 'future items'
        /// </summary>
        /// <returns>the statement</returns>
        public static Statement CreateFutureWorkExpression()
        {
            // Same shape as the current work statement, but the iteration test is "is not", so it
            // selects the current user's open items outside the current milestone.
            Expression stateExpression = CreateStateExpression(false);
            Expression userExpression = CreateMatchingCurrentUserExpression("is");
            Expression iterationExpression = CreateMatchingCurrentIterationExpression("is not");

            List<Expression> higherOrder = new List<Expression>();
            higherOrder.Add(stateExpression);
            higherOrder.Add(userExpression);

            Term higherOrderTerm = new Term(Operator.AND, higherOrder);

            List<Expression> lowerOrder = new List<Expression>();
            lowerOrder.Add(iterationExpression);
            lowerOrder.Add(higherOrderTerm);

            Term topOrderTerm = new Term(Operator.AND, lowerOrder);

            return new Statement(topOrderTerm, new SelectClause());
        }

        /// <summary>
        /// Find a single project area.  It generally returns the first one.  If none, it throws InvalidOperationException
        /// </summary>
        /// <param name="repository">the repository to use </param>
        /// <returns> the project area</returns>
        public static ProjectAreaWorkingCopy FindSomeProjectArea(ITeamRepository repository)
        {
            // Note: at this point we only want to get the projectAreaWorkingCopy for the repository, so no monitor needed
            List<ProjectAreaWorkingCopy> projectAreas = ProcessClient.GetInstance().GetConnectedProjectAreas();
            // Connected project areas come first, and the first one is returned; only when there
            // are none is the full list fetched from the repository, with a null monitor.
            if (projectAreas != null && projectAreas.Count > 0)
            {
                return projectAreas[0];
            }
            projectAreas = ProcessClient.GetInstance().GetAllProjectAreas(repository, null);
            if (projectAreas != null && projectAreas.Count > 0)
            {
                return projectAreas[0];
            }
            throw new InvalidOperationException(WorkItemClientResources.NoProjectAreasFound);
        }

        /// <summary>
        /// Finds the first "projectArea" leaf depth-first and looks up the area by UUID, using the
        /// leaf's first value only. Each call resets found to false, so a Term's loop returns only
        /// when a child really matched. With no match, the result is null and found stays false.
        /// </summary>
        public static ProjectAreaWorkingCopy GetProjectArea(Expression expression, ITeamRepository repository, out bool found, IProgressMonitor monitor)
        {
            found = false;
            if (expression is Statement)
            {
                return GetProjectArea(((Statement)expression).Expression, repository, out found, monitor);
            }

            if (expression is Term)
            {
                Term termExpression = (Term)expression;
                List<Expression> subExpressions = termExpression.Expressions;
                if (subExpressions != null && subExpressions.Count > 0)
                {
                    foreach (Expression subExpression in subExpressions)
                    {
                        ProjectAreaWorkingCopy projectArea = GetProjectArea(subExpression, repository, out found, monitor);
                        if (found)
                        {
                            return projectArea;
                        }
                    }
                }
            }

            if (expression is AttributeExpression)
            {
                AttributeExpression attExpression = (AttributeExpression)expression;
                if (attExpression.AttributeId == "projectArea")
                {
                    String projectAreaUUID = attExpression.Values[0];
                    ProjectAreaWorkingCopy projectArea = ProcessClient.GetInstance().GetProjectAreaByUUID(repository, projectAreaUUID, monitor);
                    found = true;
                    return projectArea;
                }
            }
            return null;
        }

        /// <summary>
        /// Works like CreateAttributeExpression but takes loose parameters. valueList is passed as
        /// given, and each variable is fetched from the factory by ID and gets its arguments, but
        /// no parameter name is set. A null or empty variableList gives an empty variable list.
        /// </summary>
        public static AttributeExpression CreateAttributeExpressionForParameters(
            String attributeId, String operatorId, List<String> valueList, List<VariableDTO> variableList) {
            List<AttributeVariable> wiVariableList = new List<AttributeVariable>();
            if (variableList != null && variableList.Count > 0) {
                foreach (VariableDTO varDto in variableList) {
                    AttributeVariable wiVar = AttributeVariableFactory.DefaultInstance.GetVariable(varDto.Id);
                    wiVar.SetArguments(varDto.Arguments);
                    wiVariableList.Add(wiVar);
                }
            }
            return new AttributeExpression(attributeId, operatorId, valueList, wiVariableList);
        }

        /// <summary>
        /// Produces one JSON entry per dictionary key, holding that expression's GetConditions
        /// result; an empty dictionary gives an empty object.
        /// </summary>
        public static JSONObject CreatejsonParameterValues(
            Dictionary<String, AttributeExpression> parameterExpressions) {
            JSONObject conditionValues = new JSONObject();

            foreach (string key in parameterExpressions.Keys) {
                conditionValues.Put(key, parameterExpressions[key].GetConditions());
            }
            return conditionValues;
        }
    }
}
