/*
 * Holds a projectAreaItemId and a releases string, both null until assigned.
 */
using System;
using System.Web;

using com.ibm.team.foundation.dtos;

namespace com.ibm.team.workitem.rest
{
	public class ParmsPostReleases : IParameterWrapper{
		public String projectAreaItemId;
		public String releases;

	}
}
