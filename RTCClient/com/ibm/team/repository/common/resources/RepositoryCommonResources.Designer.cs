namespace com.ibm.team.repository.common.resources {
    using System.Reflection;
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class RepositoryCommonResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal RepositoryCommonResources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("com.ibm.team.repository.common.resources.RepositoryCommonResources", typeof(RepositoryCommonResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Authentication with the repository failed.
        /// </summary>
        internal static string AuthenticationFailed {
            get {
                return ResourceManager.GetString("AuthenticationFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Authentication with the repository required.
        /// </summary>
        internal static string AuthenticationRequired {
            get {
                return ResourceManager.GetString("AuthenticationRequired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Can&apos;t find plugins&apos; contributions..
        /// </summary>
        internal static string CANNOT_FIND_CONTRIBUTIONS {
            get {
                return ResourceManager.GetString("CANNOT_FIND_CONTRIBUTIONS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to http.
        /// </summary>
        internal static string HTTP {
            get {
                return ResourceManager.GetString("HTTP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to https.
        /// </summary>
        internal static string HTTPS {
            get {
                return ResourceManager.GetString("HTTPS", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Menu contribution (page %s) has invalid header..
        /// </summary>
        internal static string INVALID_MENU_CONTRIBUTION {
            get {
                return ResourceManager.GetString("INVALID_MENU_CONTRIBUTION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Jazz.
        /// </summary>
        internal static string JAZZ {
            get {
                return ResourceManager.GetString("JAZZ", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Known Repositories.
        /// </summary>
        internal static string KnownRepositories {
            get {
                return ResourceManager.GetString("KnownRepositories", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Name can not be null or empty.
        /// </summary>
        internal static string NameNullOrEmpty {
            get {
                return ResourceManager.GetString("NameNullOrEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No repository connection found for {0}.
        /// </summary>
        internal static string NoRepositoryConnection {
            get {
                return ResourceManager.GetString("NoRepositoryConnection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Repository Request timed out. Please try again later..
        /// </summary>
        internal static string Repository_timeout {
            get {
                return ResourceManager.GetString("Repository_timeout", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Eclipse restart required.
        /// </summary>
        internal static string RestartRequired {
            get {
                return ResourceManager.GetString("RestartRequired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The packInfo.xml must be checked in to version control. &apos;Accept&apos; is strongly advised..
        /// </summary>
        internal static string ServerRenameDefaultAdvice {
            get {
                return ResourceManager.GetString("ServerRenameDefaultAdvice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Repository URL Alias Changed.
        /// 
        ///Repository Name: {0}.
        ///
        ///{1}.
        /// </summary>
        internal static string ServerRenameDetailedMessage {
            get {
                return ResourceManager.GetString("ServerRenameDetailedMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Repository url has changed since the last connection. Please refer to the Repository Connection Error View for more information..
        /// </summary>
        internal static string ServerRenamedMessage {
            get {
                return ResourceManager.GetString("ServerRenamedMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The Repository URL stored in the local clone controlled by this workspace has been changed..
        /// </summary>
        internal static string ServerRenameReason {
            get {
                return ResourceManager.GetString("ServerRenameReason", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to URL is either invalid or has no web service support.
        /// </summary>
        internal static string UnknownRepositoryUrl {
            get {
                return ResourceManager.GetString("UnknownRepositoryUrl", resourceCulture);
            }
        }
    }
}
