/*
 * Holds one page of components; each element is read as ScmComponent2, so the read scope fields
 * arrive along with the members inherited from ScmComponent.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.scm.rich.rest.dto
{
    /// <summary>A page of components (IScmRichClientRestService getComponents2, getSearchComponents2).</summary>
    [DataContract(Name = "ScmComponent2List", Namespace = "com.ibm.team.scm.rich.rest.dto")]
    public class ScmComponent2List : Value
    {
        [DataMember(Name = "components")]
        public ScmComponent2[] Components { get; set; }
    }
}
