using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.workitem.rest.dto
{
    /// <summary>A category guessed for a work item. Returned, not read by the client.</summary>
    [DataContract(Name = "CategoryDTO", Namespace = "com.ibm.team.workitem.rest.dto")]
    public class CategoryDTO : Value
    {
    }
}
