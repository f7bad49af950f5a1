/*
 * Holds filter and ID strings plus maxResults, which as a plain int reads 0 rather than null when
 * not set.
 */
using System;
using System.Web;

using com.ibm.team.foundation.dtos;

namespace com.ibm.team.workitem.rest
{
    public class ParamsGetAccessContexts : IParameterWrapper
    {
        public String projectAreaItemId;
        public String workItemItemId;
        public String nameFilter;
        public int maxResults;
        public String contextId;
    }
}
