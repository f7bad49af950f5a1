/*
 * Holds a configuration string and a uuid string, both null until assigned.
 */
using System;
using System.Web;

using com.ibm.team.foundation.dtos;

namespace com.ibm.team.workitem.rest
{
	public class ParmsPostContributorMailConfig : IParameterWrapper{
		public String configuration;
		public String uuid;
	}
}
