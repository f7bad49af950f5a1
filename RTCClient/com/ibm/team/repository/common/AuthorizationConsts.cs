using System;



namespace com.ibm.team.repository.common 
{
    /// <summary>
    /// Shared authentication constants; "Basic" is the HTTP basic authentication scheme name.
    /// </summary>
    public static class AuthorizationConsts
    {

        /// <summary>
        /// The name of the basic authentication login header.
        /// </summary>
        public const String BASIC_AUTHENTICATION_TYPE = "Basic";
    }    

}
