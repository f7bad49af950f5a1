/*
 * Parameter wrapper that carries one interface name as its only field.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.repository.service.rest {
    public class ParamsSingleInterfaceName :IParameterWrapper {
        public String interfaceName;

        public ParamsSingleInterfaceName() {
        }
    }
}
