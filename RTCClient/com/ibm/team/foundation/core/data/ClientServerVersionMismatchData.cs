namespace com.ibm.team.foundation.core.data
{
    /// <summary>
    /// The versions that the server found incompatible, and where a matching client can be had.
    /// </summary>
    public class ClientServerVersionMismatchData : OperationData
    {
        public ClientServerVersionMismatchData(string requestURI)
            : base(requestURI)
        {
        }

        public string ClientVersion { get; set; }

        public string ServerVersion { get; set; }

        public string DownloadURL { get; set; }
    }
}
