using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.scm.rich.rest.dto
{
    /// <summary>The read permissions of files and folders (IScmRichClientRestService getVersionablePermissions); no caller reads its content yet.</summary>
    [DataContract(Name = "ScmVersionablePermissionsResult", Namespace = "com.ibm.team.scm.rich.rest.dto")]
    public class ScmVersionablePermissionsResult : Value
    {
    }
}
