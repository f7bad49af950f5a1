using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.scm.rest.dto
{
    /// <summary>A file or folder of a workspace's component (IScmRestService getVersionable); no caller reads its content yet.</summary>
    [DataContract(Name = "VersionableDTO", Namespace = "com.ibm.team.scm.rest.dto")]
    public class VersionableDTO : Value
    {
    }
}
