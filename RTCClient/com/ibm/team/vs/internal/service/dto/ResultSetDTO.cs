using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.vs.@internal.service.dto
{
    /// <summary>One page of a search (IVSClientService.getContributors): the number of hits and the items.</summary>
    [DataContract(Name = "ResultSetDTO", Namespace = "com.ibm.team.vs.internal.service.dto")]
    public class ResultSetDTO : Value
    {
        [DataMember(Name = "count")]
        public int Count { get; set; }

        [DataMember(Name = "elements")]
        public RepoItemDTO[] Elements { get; set; }
    }
}
