using System.Runtime.Serialization;

namespace com.ibm.team.repository.dtos
{
    /// <summary>
    /// The response envelope of a modelled REST call:
    /// {"soapenv:Body":{"response":{"returnValue":{"_eQualifiedClassName":...}}}}
    /// </summary>
    [DataContract(Name = "Envelope", Namespace = DtoNamespace.Name)]
    public class Envelope
    {
        [DataMember(Name = "soapenv:Body")]
        public Body Body { get; set; }
    }

    [DataContract(Name = "Body", Namespace = DtoNamespace.Name)]
    public class Body
    {
        [DataMember(Name = "response")]
        public Response Response { get; set; }
    }

    [DataContract(Name = "Response", Namespace = DtoNamespace.Name)]
    public class Response
    {
        [DataMember(Name = "returnValue")]
        public ReturnValue ReturnValue { get; set; }
    }

    internal static class DtoNamespace
    {
        /// <summary>The data contract namespace of these classes, as "_eQualifiedClassName" names it.</summary>
        internal const string Name = "com.ibm.team.repository.dtos";
    }
}
