using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.scm.rich.rest.dto
{
    /// <summary>An OSLC link of a change set; no caller reads its content yet.</summary>
    [DataContract(Name = "ScmOslcLink", Namespace = "com.ibm.team.scm.rich.rest.dto")]
    public class ScmOslcLink : Value
    {
    }
}
