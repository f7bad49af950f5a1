/*
 * Holds enumeration and project area ID strings plus absoluteURIs and includeArchived flags, both
 * null until set.
 */
using System;
using System.Web;

using com.ibm.team.foundation.dtos;

namespace com.ibm.team.workitem.rest
{
	public class ParmsGetEnumerationValues : IParameterWrapper{
		public String enumerationId;
		public String projectAreaItemId;
        public Boolean? absoluteURIs;
        public Boolean? includeArchived;
	}
}
