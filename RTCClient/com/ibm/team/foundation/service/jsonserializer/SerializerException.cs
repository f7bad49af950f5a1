namespace com.ibm.team.foundation.service.jsonserializer
{
    using System;
    
    /// <summary>
    /// A Serialization Exception class for the Client SDK. 
    /// </summary>
    [Serializable]
    public class SerializerException : System.Exception
    {

        /// <summary>
        /// Constructor that accepts a message to represent the error.
        /// </summary>
        /// <param name="message">The message text that associates with this exception.
        /// </param>
        /// <remarks><para><code>SerializerException</code> objects wrap occurrences
        /// of problems serializer JSON during server side processing, and should only
        /// ever occur when using the web client. This class is analogous to the server
        /// side class <code>teamRepoException.SerializerException</code>.</para></remarks>
        public SerializerException ( String message ) : base(message) {
        }

        /// <summary>
        /// Constructor that accepts an error message and a cause exception.
        /// </summary>
        /// <param name="message">The message text that associates with this exception.
        /// </param>
        /// <remarks><para><code>SerializerException</code> objects wrap occurrences
        /// of problems serializer JSON during server side processing, and should only
        /// ever occur when using the web client. This class is analogous to the server
        /// side class <code>teamRepoException.SerializerException</code>.</para></remarks>
        public SerializerException ( String message, System.Exception innerException) : base(message, innerException) {
        }
    } // End of SerializerException class
} // End of namespace: com.ibm.team.foundation.service.jsonserializer
