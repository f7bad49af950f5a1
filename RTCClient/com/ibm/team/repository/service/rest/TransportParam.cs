/*
 * Parameter wrapper that carries a single JSON string for a service call.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.repository.service.rest
{
    public class ParamsServiceNames : IParameterWrapper
    {
        public String jsonString;

        public ParamsServiceNames()
        {
        }
    }


}
