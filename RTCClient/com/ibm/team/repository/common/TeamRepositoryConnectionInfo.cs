/*
 * Holds the settings for one repository connection (URI, user name, password, login options,
 * timeout) and works out proxy details from the system proxy whenever the repository URI is set.
 * Both constructors fetch the system web proxy first, so that the URI setter and the copy
 * constructor can ask it which proxy, if any, serves the repository. Equals compares the plain
 * settings only. DisplayName and ShortName build labels from Name and fall back to the URI.
 */
using System;
using System.Net;

namespace com.ibm.team.repository.common
{
	public class TeamRepositoryConnectionInfo
	{

		private String userName;
		private String password;
		private String repositoryURI;
		private String name;
		private Boolean autoLogin;
		private Boolean savePassword;
		private Int32 connectionTimeout;

		public String UserName
		{
			get { return userName; }
			set { this.userName = value; }
		}

		public String Password
		{
			get { return password; }
			set { this.password = value; }
		}

		/// <summary>
		/// Gets or sets the repositoryURI.
		/// </summary>
		/// <value>The repositoryURI.</value>
		public String RepositoryURI
		{
			get { return repositoryURI; }
			set {
				this.repositoryURI = value;
				// init proxy member variables only here.
				this.ProxyUri = this.OptionalProxy.GetProxy(new Uri(this.repositoryURI));
				// GetProxy returns the destination itself when the system bypasses the proxy, so a
				// result whose AbsoluteUri differs from the stored text means a proxy is in use,
				// and its host and port are kept; only this setter and the copy constructor set
				// IsProxyEnabled to true.
				if (!repositoryURI.Equals(this.ProxyUri.AbsoluteUri))
				{
					this.IsProxyEnabled = true;
					this.ProxyPort = this.ProxyUri.Port;
					this.ProxyHost = this.ProxyUri.Host;
				}
			}
		}

		/// <summary>
		/// Gets or sets the name.
		/// </summary>
		/// <value>The name.</value>
		public String Name
		{
			get { return name; }
			set { this.name = value; }
		}

		/// <summary>
		/// Gets or sets the autoLogin.
		/// </summary>
		/// <value>The autoLogin.</value>
		public Boolean AutoLogin
		{
			get { return autoLogin; }
			set { this.autoLogin = value; }
		}

		/// <summary>
		/// Gets or sets the savePassword.
		/// </summary>
		/// <value>The savePassword.</value>
		public Boolean SavePassword
		{
			get { return savePassword; }
			set { this.savePassword = value; }
		}
		
		/// <summary>
		/// Gets or sets the connectionTimeout.
		/// </summary>
		/// <value>The connectionTimeout.</value>
		public Int32 ConnectionTimeout
		{
			get { return connectionTimeout; }
			set { this.connectionTimeout = value; }
		}

		/// <summary>
		/// Gets the Optional Proxy object.
		/// </summary>
		/// <value>The proxy object.</value>
		public IWebProxy OptionalProxy
		{
			get;
			private set;
		}


		// Proxy info
		public String ProxyUser
		{
			get;
			private set;
		}

		public String ProxyPassword
		{
			get;
			private set;
		}

		public Boolean IsProxyEnabled
		{
			get;
			set;
		}

		public String ProxyHost
		{
			get;
			private set;
		}

		public Uri ProxyUri
		{
			get;
			private set;
		}

		public Int32 ProxyPort
		{
			get;
			private set;
		}

		
		public TeamRepositoryConnectionInfo()
		{
			// Each instance starts with the system proxy, because the RepositoryURI setter and
			// SetProxyCredentials both use OptionalProxy.
			this.OptionalProxy = WebRequest.GetSystemWebProxy();
		}

		/// <summary>
		/// Copies the plain settings but not the proxy credentials; the proxy host and port are
		/// worked out again from the source's URI, so SetProxyCredentials must be called again on
		/// the copy.
		/// </summary>
		public TeamRepositoryConnectionInfo(TeamRepositoryConnectionInfo info)
		{
			this.OptionalProxy = WebRequest.GetSystemWebProxy();
			this.autoLogin = info.AutoLogin;
			this.connectionTimeout = info.ConnectionTimeout;
			this.name = info.Name;
			this.password = info.Password;
			this.repositoryURI = info.RepositoryURI;
			this.savePassword = info.SavePassword;
			this.userName = info.UserName;
			

			// init proxy member variables only here.
			this.ProxyUri = this.OptionalProxy.GetProxy(new Uri(this.repositoryURI));
			if (!repositoryURI.Equals(this.ProxyUri.AbsoluteUri))
			{
				this.IsProxyEnabled = true;
				this.ProxyPort = this.ProxyUri.Port;
				this.ProxyHost = this.ProxyUri.Host;
			}
		}

		/// <summary>
		/// Indicates whether the current <see cref="TeamRepositoryConnectionInfo"/> is equal to another <see cref="TeamRepositoryConnectionInfo"/>.
		/// </summary>
		/// <param name="info"></param>
		public bool Equals(TeamRepositoryConnectionInfo info)
		{
			// Compares the login flags and the timeout first, then each string pair, where two
			// nulls count as equal and a single null does not; the proxy settings take no part.
			if (this.autoLogin != info.AutoLogin || this.connectionTimeout != info.ConnectionTimeout 
				|| this.savePassword != info.SavePassword)
			{
				return false;
			}			
			if (this.repositoryURI != null)
			{
				if (!this.repositoryURI.Equals(info.RepositoryURI))
				{
					return false;
				}
			}
			else if (info.RepositoryURI != null)
			{
				return false;
			}
			if (this.userName != null)
			{
				if (!this.userName.Equals(info.UserName))
				{
					return false;
				}
			}
			else if (info.UserName != null)
			{
				return false;
			}
			if (this.name != null)
			{
				if (!this.name.Equals(info.Name))
				{
					return false;
				}
			}
			else if (info.Name != null)
			{
				return false;
			}
			if (this.password != null)
			{
				if (!this.password.Equals(info.Password))
				{
					return false;
				}
			}
			else if (info.Password != null)
			{
				return false;
			}
			return true;

		}


		/// <summary>
		/// Does nothing unless a proxy was detected or IsProxyEnabled was set by a caller;
		/// otherwise it puts the credentials on OptionalProxy and keeps them for ProxyUser and
		/// ProxyPassword.
		/// </summary>
		public void SetProxyCredentials(String userName, String password)
		{
			if (this.IsProxyEnabled)
			{
				this.OptionalProxy.Credentials = new NetworkCredential(userName, password);
				this.ProxyUser = userName;
				this.ProxyPassword = password;
			}
		}

		public String DisplayName
		{
			get
			{
				String uniqueName = this.RepositoryURI;
				// A name that is empty or only whitespace falls back to the URI: UserName "dev"
				// with Name "ccm" gives "dev@ccm", while Name "  " gives RepositoryURI.
				if (!String.IsNullOrEmpty(this.Name) && this.Name.Trim().Length > 0)
				{
					uniqueName = String.Format("{0}@{1}", this.UserName, this.Name);
				}
				return uniqueName;
			}
		}

		public String ShortName
		{
			get
			{
				String uniqueName = this.RepositoryURI;
				// This uses the same fallback as DisplayName, but it returns the name on its own,
				// without the user.
				if (!String.IsNullOrEmpty(this.Name) && this.Name.Trim().Length > 0)
				{
					uniqueName = this.Name;
				}
				return uniqueName;
			}
		}
	}

}
