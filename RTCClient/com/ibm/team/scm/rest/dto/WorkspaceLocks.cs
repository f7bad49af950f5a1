using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.scm.rest.dto
{
    /// <summary>The locks held in one stream (IScmRestService getFindLocks); no caller reads its content yet.</summary>
    [DataContract(Name = "WorkspaceLocks", Namespace = "com.ibm.team.scm.rest.dto")]
    public class WorkspaceLocks : Value
    {
    }
}
