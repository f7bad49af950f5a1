using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.workitem.query.rest.dto
{
    /// <summary>A sort column of a query and its direction.</summary>
    [DataContract(Name = "SortOrderDTO", Namespace = "com.ibm.team.workitem.query.rest.dto")]
    public class SortOrderDTO : AttributeDTO
    {
        [DataMember(Name = "ascending")]
        public bool Ascending { get; set; }
    }
}
