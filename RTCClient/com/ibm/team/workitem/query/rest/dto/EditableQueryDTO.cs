using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.workitem.query.rest.dto
{
    /// <summary>A query as the query editor edits it: its condition, its columns and its sort order.</summary>
    [DataContract(Name = "EditableQueryDTO", Namespace = "com.ibm.team.workitem.query.rest.dto")]
    public class EditableQueryDTO : Value
    {
        [DataMember(Name = "expression")]
        public TermDTO Expression { get; set; }

        [DataMember(Name = "columns")]
        public AttributeDTO[] Columns { get; set; }

        [DataMember(Name = "sorting")]
        public SortOrderDTO[] Sorting { get; set; }
    }
}
