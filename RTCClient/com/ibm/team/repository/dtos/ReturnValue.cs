using System.Collections.Generic;
using System.Runtime.Serialization;

namespace com.ibm.team.repository.dtos
{
    /// <summary>
    /// What a modelled REST method returned; the "_eQualifiedClassName" of the JSON object chooses the subclass.
    /// </summary>
    [DataContract(Name = "ReturnValue", Namespace = DtoNamespace.Name)]
    [KnownType(typeof(ComplexDataArg))]
    [KnownType(typeof(ComplexArrayDataArg))]
    [KnownType(typeof(PrimitiveDataArg))]
    [KnownType(typeof(PrimitiveArrayDataArg))]
    [KnownType(typeof(NullDataArg))]
    public abstract class ReturnValue
    {
    }

    /// <summary>One DTO.</summary>
    [DataContract(Name = "ComplexDataArg", Namespace = DtoNamespace.Name)]
    public class ComplexDataArg : ReturnValue
    {
        [DataMember(Name = "value")]
        public Value Value { get; set; }
    }

    /// <summary>An array of DTOs.</summary>
    [DataContract(Name = "ComplexArrayDataArg", Namespace = DtoNamespace.Name)]
    public class ComplexArrayDataArg : ReturnValue
    {
        [DataMember(Name = "values")]
        public List<Value> Values { get; set; }
    }

    /// <summary>A string, number or boolean; Type names which (e.g. "BOOLEAN").</summary>
    [DataContract(Name = "PrimitiveDataArg", Namespace = DtoNamespace.Name)]
    public class PrimitiveDataArg : ReturnValue
    {
        [DataMember(Name = "type")]
        public string Type { get; set; }

        [DataMember(Name = "value")]
        public object Value { get; set; }
    }

    /// <summary>An array of primitives: the i-th element is Values[Indices[i]].</summary>
    [DataContract(Name = "PrimitiveArrayDataArg", Namespace = DtoNamespace.Name)]
    public class PrimitiveArrayDataArg : ReturnValue
    {
        [DataMember(Name = "values")]
        public List<object> Values { get; set; }

        [DataMember(Name = "indices")]
        public List<int> Indices { get; set; }
    }

    /// <summary>The method returned null or nothing.</summary>
    [DataContract(Name = "NullDataArg", Namespace = DtoNamespace.Name)]
    public class NullDataArg : ReturnValue
    {
    }
}
