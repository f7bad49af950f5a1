/*
 * Plain parameter holders for listing contributors and for posting one. Each implements
 * IParameterWrapper and keeps its values only in public fields.
 */
using System;

namespace com.ibm.team.repository.service.rest
{
    public class ParmsGetContributors : com.ibm.team.foundation.dtos.IParameterWrapper
    {

        public System.String name;

        public System.String userId;
    }

    public class ParmsPostContributor : com.ibm.team.foundation.dtos.IParameterWrapper
    {

        public System.String name;

        public System.String userId;

        public System.String emailAddress;

        public System.Boolean newContributor;
    }

}
