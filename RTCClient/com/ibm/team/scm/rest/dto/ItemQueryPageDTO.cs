using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.scm.rest.dto
{
    /// <summary>A page of the change sets a search found (IScmRestService getFindChangeSets); no caller reads its content yet.</summary>
    [DataContract(Name = "ItemQueryPageDTO", Namespace = "com.ibm.team.scm.rest.dto")]
    public class ItemQueryPageDTO : Value
    {
    }
}
