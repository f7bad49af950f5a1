/*
 * Holds identity strings and attribute strings such as summary, state, owner and tags. It also
 * holds string arrays for subscribers, links, attachments and approvals, and attributeIdentifiers
 * with attributeValues, all null until assigned.
 */
using System;
using System.Web;

using com.ibm.team.foundation.dtos;

namespace com.ibm.team.workitem.rest
{
	public class ParmsPostWorkItem : IParameterWrapper {
		public String itemId;
		public String stateId;
		public String id;
		public String projectAreaItemId;
		public string summary;
		public string state;
		public string resolution;
		public string type;
		public string severity;
		public string foundIn;
		public string categoryItemId;
		public string ownerItemId;
		public string priority;
		public string intervalItemId;
		public string description;
		public string tags;
		/// <summary>
		/// duration is a plain int and dueDate a 64-bit Int64, so when not set they read 0, not
		/// null.
		/// </summary>
		public int duration;
		public Int64 dueDate;
		public string comment;
		public string[] addSubscriber;
		public string[] removeSubscriber;
		public string[] blocks;
		public string[] children;
		public string[] parent;
		public string[] dependsOn;
		public string[] duplicateOf;
		public string[] related;
		public string[] addAttachment;
		public string[] removeAttachment;
		public string[] attributeIdentifiers;
		public string[] attributeValues;
		public string[] updateApproval;
	}
}
