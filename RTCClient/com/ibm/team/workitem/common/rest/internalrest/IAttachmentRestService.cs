/*
 * Declares a single upload call tagged with a service name string; the progress monitor sits
 * between the URI and file parameters.
 */
namespace com.ibm.team.workitem.common.rest.internalrest
{
    using com.ibm.team.foundation.dtos;
    using com.ibm.team.foundation.core.operationrunner;

    [RestServiceNameAttribute("com.ibm.team.workitem.service.internal.rest.IAttachmentRestService")]
    public interface IAttachmentRestService
    {
        string postFile(AttachmentUriParams parm1, IProgressMonitor monitor, AttachmentFileParams fileParams);
    }
}
