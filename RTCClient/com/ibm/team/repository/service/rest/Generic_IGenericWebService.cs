/*
 * Declares a contract for getting content by URI suffix and putting content to a URI, with setters
 * for a cookie, an Accept header and an OSLC version.
 */
using System;
using com.ibm.team.repository.common.transport;
using com.ibm.team.foundation.core.operationrunner;

namespace com.ibm.team.repository.service.rest
{
	public interface IGenericWebService
	{
        byte[] getContent(string uriSuffix);

        void setCookie(string cookie);

        void putContent(string uri, String content);

        void setAcceptHeader(string header);

        void setOslcVersion(string version);
	}
}
