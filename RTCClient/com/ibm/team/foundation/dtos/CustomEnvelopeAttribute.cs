using System;

namespace com.ibm.team.foundation.dtos
{
    /// <summary>
    /// Text put before and after the raw JSON answer of a method so that it reads as the method's return type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
    public class CustomEnvelopeAttribute : Attribute
    {
        public string Prefix { get; set; }

        public string Suffix { get; set; }
    }
}
