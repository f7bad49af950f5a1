/*
 * Holds seven public string fields as an IParameterWrapper, including OAuth token, request token
 * secret and provider values; all are null until assigned.
 */
using System;
using System.Web;

using com.ibm.team.foundation.dtos;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.workitem.common.rest.internalrest
{
	public class ParmsGetCALMPickerDescription : IParameterWrapper
	{
		public String projectAreaItemId;
		public String serviceDocumentUrl;
		public String itemLinkType;
		public String pickerType;
		public String oauth_token;
		public String request_token_secret;
		public String oauth_provider;

	}
}
