/*
 * Holds non-nullable hideArchivedProjects and onlyArchivedProjects flags, both false by default,
 * and a nameFilter string.
 */
using System;
using System.Web;

using com.ibm.team.foundation.dtos;

namespace com.ibm.team.workitem.rest
{
	public class ParmsGetAllProjectAreas : IParameterWrapper {
		public Boolean hideArchivedProjects;
		public bool onlyArchivedProjects;
		public String nameFilter;

	}
}
