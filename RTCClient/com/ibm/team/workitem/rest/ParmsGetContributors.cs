/*
 * Holds a nameFilter plus startIndex and count, nullable ints that stay null when not set.
 */
using System;
using System.Web;

using com.ibm.team.foundation.dtos;

namespace com.ibm.team.workitem.rest
{
	public class ParmsGetContributors : IParameterWrapper{
		public String nameFilter;
		public int? startIndex;
		public int? count;

	}
}
