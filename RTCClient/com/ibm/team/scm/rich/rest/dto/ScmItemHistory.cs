using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.scm.rich.rest.dto
{
    /// <summary>The history of a file or folder (IScmRichClientRestService getItemHistory); no caller reads its content yet.</summary>
    [DataContract(Name = "ScmItemHistory", Namespace = "com.ibm.team.scm.rich.rest.dto")]
    public class ScmItemHistory : Value
    {
    }
}
