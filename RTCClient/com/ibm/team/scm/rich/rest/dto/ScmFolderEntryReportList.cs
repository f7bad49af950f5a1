using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.scm.rich.rest.dto
{
    /// <summary>The children of folders (IScmRichClientRestService getVersionableChildren); no caller reads its content yet.</summary>
    [DataContract(Name = "ScmFolderEntryReportList", Namespace = "com.ibm.team.scm.rich.rest.dto")]
    public class ScmFolderEntryReportList : Value
    {
    }
}
