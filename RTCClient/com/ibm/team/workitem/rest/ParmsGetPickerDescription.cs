/*
 * Holds project area ID, service document location and work item link type ID strings, all null
 * until assigned.
 */
using System;
using System.Web;

using com.ibm.team.foundation.dtos;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.workitem.rest
{
	public class ParmsGetPickerDescription : IParameterWrapper{
		public String projectAreaItemId;
		public String serviceDocumentLocation;
		public String workItemLinkTypeId;
	}
}
