/*
 * Holds two public static, non-readonly values: a work item type query key and a team-area scope
 * number.
 */
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.common;
using com.ibm.team.workitem.rest.dto;

namespace com.ibm.team.workitem.client {

	public class WorkItemClientConstants {

	    public static string WORK_ITEM_QUERY = "com.ibm.team.workitem.workItemType";
	    public static int SCOPE_TEAM_AREA = 2;

	}
}
