using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.workitem.query.rest.dto
{
    /// <summary>One page of the results of a query: the columns, the rows and the total number of matching work items.</summary>
    [DataContract(Name = "ResultSetDTO", Namespace = "com.ibm.team.workitem.query.rest.dto")]
    public class ResultSetDTO : Value
    {
        [DataMember(Name = "headers")]
        public AttributeDTO[] Headers { get; set; }

        [DataMember(Name = "rows")]
        public RowDTO[] Rows { get; set; }

        [DataMember(Name = "total")]
        public int Total { get; set; }
    }
}
