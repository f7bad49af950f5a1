/*
 * Declares one call, getFile, which takes URI parameters and a progress monitor and returns a
 * string. Unlike the modelled services here, this interface extends no base interface.
 */
namespace com.ibm.team.workitem.common.rest.internalrest
{
    using com.ibm.team.foundation.dtos;
    using com.ibm.team.foundation.core.operationrunner;

    [RestServiceNameAttribute("com.ibm.team.workitem.service.internal.rest.IScriptProviderService")]
    public interface IScriptProviderService
    {
        string getFile(ScriptUriParams parm1, IProgressMonitor monitor);
    }
}
