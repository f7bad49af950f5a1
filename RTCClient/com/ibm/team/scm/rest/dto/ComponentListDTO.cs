/*
 * Carries the server's list of components; the DataContract and DataMember names, not the C#
 * names, decide the names used when serialized.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.scm.rest.dto
{
    /// <summary>The components of an owner (IScmRestService getComponents).</summary>
    [DataContract(Name = "ComponentListDTO", Namespace = "com.ibm.team.scm.rest.dto")]
    public class ComponentListDTO : Value
    {
        [DataMember(Name = "items")]
        public ComponentDTO[] Items { get; set; }
    }
}
