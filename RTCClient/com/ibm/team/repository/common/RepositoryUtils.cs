/*
 * Validates a repository URI and splits out its host name and port, reporting the outcome as a
 * RepositoryParseResult instead of throwing. The method strips a known HTTP or HTTPS prefix, finds
 * an optional port separator outside any bracketed IPv6 host, parses the port and checks the host
 * with Uri.CheckHostName; any exception while slicing is traced through RTCTrace and becomes
 * INVALID_URI.
 */
using System;
using com.ibm.team.repository.common.resources;
using com.ibm.team.repository.common;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.repository.common
{
    /// <summary>
    /// Utility class containing methods that handle repo structure
    /// </summary>
    public class RepositoryUtils
    {
        /// <summary>
        /// Parses the given repository URI and returns the host name and port. The uri is validated
        /// also in the process. 
        /// </summary>
        /// <param name="uri">repository uri  [http|https]://&lt;HOSTNAME&gt;[:port]/jazz</param>
        /// <param name="hostName">output hostname for the uri</param>
        /// <param name="port">output port for the uri</param>
        /// <returns>{NO_ERROR | INVALID_URI | INVALID_HOST_PART | INVALID_PORT_PART | INVALID_SUFFIX } </returns>
        public static RepositoryParseResult ParseRepositoryURI(String uri, out String hostName, out Int32 port)
        {
            var pathSep = "/";
            var protocol = RepositoryCommonResources.HTTPS;
            var protocolHttp = RepositoryCommonResources.HTTP;
            var portSep = ":";
            var rBracket = "]";
            bool useHttps = true;

            // hostName is assigned only after the host check passes; port keeps a parsed value
            // even if the host is later rejected.
            hostName = null;
            port = -1;
            RepositoryParseResult retVal = RepositoryParseResult.NO_ERROR;

            if (uri == null)
            {
                return RepositoryParseResult.INVALID_URI;
            }

            try
            {
                var jazzUrl = pathSep + RepositoryCommonResources.JAZZ;
                if (uri.StartsWith(protocol) || uri.StartsWith(protocolHttp))
                {
                    // Whichever prefix matched decides how many leading characters are stripped to
                    // get the host part.
                    if (uri.StartsWith(protocolHttp))
                    {
                        useHttps = false;
                    }

                    String hostpart = null;
                    if (useHttps)
                    {
                        hostpart = uri.Substring(protocol.Length);
                    }
                    else
                    {
                        hostpart = uri.Substring(protocolHttp.Length);
                    }

                    String tmpHostName = null;

                    // The last colon is the port separator unless it sits before the first ']',
                    // where it belongs to an IPv6 literal: in "[::1]/jazz" the colon at 2 comes
                    // before ']' at 4, so no port is read.
                    int portsep = hostpart.LastIndexOf(portSep);
                    int rBracketIndex = hostpart.IndexOf(rBracket);
                    if (portsep < rBracketIndex)
                    {
                        portsep = -1;
                    }

                    if (portsep > 0)
                    {
                        tmpHostName = hostpart.Substring(0, portsep);
                        int suffixLoc = hostpart.IndexOf(pathSep);

                        String portString = null;
                        int endIdx = 0;
                        if (suffixLoc > 0)
                        {
                            // Length of the port text between the colon and the first '/': for
                            // "host:9443/jazz", 9 - 1 - 4 = 4 gives "9443". A colon that appears
                            // only after the first '/' makes the length negative, so Substring
                            // throws and the catch returns INVALID_URI.
                            endIdx = suffixLoc - 1 - portsep;
                            portString = hostpart.Substring(portsep + 1, endIdx);
                        }
                        else
                        {
                            portString = hostpart.Substring(portsep + 1);
                        }
                        // A port that does not parse as an Int32 resets port to -1 and skips the
                        // host check.
                        bool ok = Int32.TryParse(portString, out port);
                        if (!ok)
                        {
                            port = -1;
                            retVal = RepositoryParseResult.INVALID_URI;
                        }
                    }
                    else
                    {
                        //find suffix
                        int suffixLoc = hostpart.IndexOf(pathSep);
                        if (suffixLoc > 0)
                        {
                            tmpHostName = hostpart.Substring(0, suffixLoc);
                        }
                        else
                        {
                            tmpHostName = hostpart;
                        }
                    }

                    if (retVal == RepositoryParseResult.NO_ERROR)
                    {

                        // Any host type other than Unknown is accepted, so empty or malformed
                        // names are the ones rejected.
                        UriHostNameType uriHostType = Uri.CheckHostName(tmpHostName);
                        if (uriHostType != UriHostNameType.Unknown)
                        {
                            hostName = tmpHostName;
                        }
                        else
                        {
                            retVal = RepositoryParseResult.INVALID_URI;
                        }
                    }
                }
                else
                {
                    // Neither prefix matched: a URI sharing the first four characters of the HTTPS
                    // prefix is reported as INVALID_HOST_PART, anything else as INVALID_URI.
                    string tmpProtocol = protocol.Substring(0, 4);
                    if (uri.StartsWith(tmpProtocol))
                    {
                        retVal = RepositoryParseResult.INVALID_HOST_PART;
                    }
                    else
                    {
                        retVal = RepositoryParseResult.INVALID_URI;
                    }
                }
            }
            catch (Exception e)
            {

                // Exceptions are logged at Warning level and mapped to INVALID_URI, leaving
                // hostName null.
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "Exception parsing URI " + e);
                retVal = RepositoryParseResult.INVALID_URI;
            }

            return retVal;
        }  
    }
}
