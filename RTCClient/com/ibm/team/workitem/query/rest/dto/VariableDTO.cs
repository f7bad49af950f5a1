using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.workitem.query.rest.dto
{
    /// <summary>A variable of a condition (current user, relative date, state group, parameter) with its arguments and, for a parameter, its name.</summary>
    [DataContract(Name = "VariableDTO", Namespace = "com.ibm.team.workitem.query.rest.dto")]
    public class VariableDTO : Value
    {
        [DataMember(Name = "id")]
        public string Id { get; set; }

        [DataMember(Name = "arguments")]
        public string Arguments { get; set; }

        [DataMember(Name = "name")]
        public string Name { get; set; }
    }
}
