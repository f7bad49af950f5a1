using System;

namespace com.ibm.team.foundation.dtos
{
    /// <summary>
    /// The name of the REST service on the server that an interface (or a method) stands for.
    /// </summary>
    [AttributeUsage(AttributeTargets.Interface | AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
    public class RestServiceNameAttribute : Attribute
    {
        public RestServiceNameAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        /// <summary>The method segment of the URL, where it differs from the method's name.</summary>
        public string MethodName { get; set; }
    }
}
