/*
 * Holds two string arrays named s and a, plus includeLinks and includeApprovals flags.
 */
using System;
using System.Web;

using com.ibm.team.foundation.dtos;

namespace com.ibm.team.workitem.rest
{
	public class ParmsGetWorkItems : IParameterWrapper{
		public String[] s;
		public String[] a;
		public Boolean? includeLinks;
		public Boolean? includeApprovals;

	}
}
