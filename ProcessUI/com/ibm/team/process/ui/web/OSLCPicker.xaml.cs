using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using com.ibm.team.foundation.core.utils;
using com.ibm.team.foundation.json;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.process.ui.utils;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.exception;
using com.ibm.team.RTC.NET.diagnostic;
using Net = System.Net;

namespace com.ibm.team.process.ui.web
{
    /// <summary>
    /// Interaction logic for OSLCPicker.xaml
    /// </summary>
    public partial class OSLCPicker : Window
    {
        /// <summary>
        /// URL comes from rdf:resource and Label from the domain's label key. Either is null when
        /// missing or not a string.
        /// </summary>
        public class PickerResult
        {
            public string URL
            {
                get;
                private set;
            }

            public string Label
            {
                get;
                private set;
            }

            public PickerResult(string url, string label)
            {
                URL = url;
                Label = label;
            }
        }

        /// <summary>
        /// Every loaded page gets this as its window name. A navigation to this exact URL carries
        /// the picker's JSON result in its target frame name.
        /// </summary>
        private const string WINDOW_NAME_RETURN_URL = "http://dojo.org/blank.html";

        private const string PICKER_URL_SUFFIX = "#oslc-windowName-1.0";

        /// <summary>
        /// Results are looked up under the CM key, then QM, then RM. The first key holding an array
        /// wins.
        /// </summary>
        private const string CM_RESULT_KEY = "oslc_cm:results";
        private const string URL_KEY = "rdf:resource";
        private const string CM_LABEL_KEY = "oslc_cm:label";
        private const string QM_RESULT_KEY = "oslc_qm:results";
        private const string QM_LABEL_KEY = "oslc_qm:label";
        private const string RM_RESULT_KEY = "oslc_rm:results";
        private const string RM_LABEL_KEY = "oslc_rm:label";

        /// <summary>
        /// Returns the elements selected in the picker.
        /// </summary>
        /// <value>
        /// - The selected elements if the picker returned a result.<br/>
        /// - <b>Null</b> if the user has cancelled the dialog or the result held no elements.
        /// </value>
        public List<PickerResult> SelectedElements
        {
            get;
            private set;
        }

        /// <summary>
        /// Creates a new dialog displaying a picker.
        /// A window handle for a parent dialog must be provided, since this constructor can only be used
        /// when using the Windows-specific UI system.
        /// </summary>
        /// <param name="parent">The {Parent} component of the dependency object to find the parent window.</param>
        public OSLCPicker(DependencyObject parent, string title, int width, int height)
        {
            InitializeComponent();
            WPFUtil.ParentToWin32Window(parent, this);
            Title = title;
            // Minimum size equals the requested size, so the dialog can grow but never shrink
            // below it.
            Width = MinWidth = width;
            Height = MinHeight = height;
            SelectedElements = null;
            pickerControl.AllowWebBrowserDrop = false;
            pickerControl.AllowNavigation = true;
            pickerControl.IsWebBrowserContextMenuEnabled = false;
            KeyDown += new System.Windows.Input.KeyEventHandler(OSLCPicker_KeyDown);
        }

        private void OSLCPicker_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Escape cancels: DialogResult false and no selection.
            if (e.Key == Key.Escape)
            {
                DialogResult = false;
                SelectedElements = null;
                Close();
            }
        }

        /// <summary>
        /// Writes into the WinINet cookie store, which the embedded WebBrowser control sends with
        /// its requests.
        /// </summary>
        [DllImport("wininet.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool InternetSetCookie(string lpszUrlName, string lbszCookieName, string lpszCookieData);

        private string startUrl;

        private string concatedStartUrl;

        /// <summary>
        /// Display the picker. This method will open a modal dialog that displays the picker of
        /// a provider with the given URL.
        /// </summary>
        /// <param name="url">The URL to open.</param>
        public void ShowPicker(string url)
        {
            // As far as navigating:
            // Navigate first to blank and listen for a {Navigated} event over to blank,
            // which will then navigate to the {url} suffixed with PICKER_URL_SUFFIX.
            // During this time, also, the window name relay window will be tested
            // to see if it's the return URL (WINDOW_NAME_RETURN_URL) and if it is,
            // attempt to capture and parse the selection result, failing appropriately.
            // Before navigating, any session cookies the OSLC provider requires
            // are set, including the token that it uses for FORM authentication.

            Net.ServicePointManager.ServerCertificateValidationCallback = ServerCertificateValidationCallback;

            // Cookies must be in place before the first navigation so the provider page loads with
            // the repository session.
            SetSessionCookies(url + PICKER_URL_SUFFIX);

            startUrl = url;
            concatedStartUrl = startUrl + PICKER_URL_SUFFIX;

            pickerControl.Navigating += pickerControl_Navigating;
            pickerControl.Navigated += pickerControl_Navigated;

            // Starting at about:blank lets the Navigated handler send the browser on to the picker
            // URL with the suffix.
            pickerControl.Navigate("about:blank");
            WPFUtil.ShowModalDialog(this);
        }

        private void pickerControl_Navigated(object sender, WebBrowserNavigatedEventArgs e)
        {
            // For about:blank the absolute path is "blank". This is the hop that triggers
            // navigation to the picker page.
            if (e != null && e.Url != null && e.Url.AbsolutePath.Equals("blank"))
            {
                pickerControl.Navigate(concatedStartUrl);
            }
            if (pickerControl.Document != null && pickerControl.Document.Window != null)
            {
                pickerControl.Document.Window.Name = WINDOW_NAME_RETURN_URL;
            }
        }

        private void pickerControl_Navigating(object sender, WebBrowserNavigatingEventArgs e)
        {
            // Only a navigation to the return URL is treated as a result; all other navigations go
            // ahead. If no result array is found, the dialog stays open.
            if (!string.IsNullOrEmpty(e.Url.AbsoluteUri) && e.Url.AbsoluteUri.Equals(WINDOW_NAME_RETURN_URL))
            {
                if (IsValueSelected(e.TargetFrameName))
                {
                    this.DialogResult = true;
                    this.Close();
                }
            }
        }

        /// <summary>
        /// Returns false when the frame name is empty, is not a JSON object, or holds no results
        /// array under any of the three keys.
        /// </summary>
        private bool IsValueSelected(string target)
        {
            if (!string.IsNullOrEmpty(target))
            {
                JSONObject jsonobject = JSONObject.ParseAny(new System.IO.StringReader(target)) as JSONObject;
                if (jsonobject != null)
                {
                    object results = jsonobject.Get(CM_RESULT_KEY);
                    if (results is JSONArray)
                    {
                        return SetSelectedElement(results as JSONArray, CM_LABEL_KEY);
                    }
                    else
                    {
                        results = jsonobject.Get(QM_RESULT_KEY);
                        if (results is JSONArray)
                        {
                            return SetSelectedElement(results as JSONArray, QM_LABEL_KEY);
                        } 
                        else
                        {
                            results = jsonobject.Get(RM_RESULT_KEY);
                            if (results is JSONArray)
                            {
                                return SetSelectedElement(results as JSONArray, RM_LABEL_KEY);
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns true for any non-null array. An empty array still closes the dialog with
        /// DialogResult true, but SelectedElements stays null.
        /// </summary>
        private bool SetSelectedElement(JSONArray results, string labelKey)
        {
            if (results != null)
            {
                List<PickerResult> elements = null;
                JSONArray array = results as JSONArray;
                if (array.Count > 0)
                {
                    elements = new List<PickerResult>(array.Count);
                    foreach (JSONObject item in array)
                    {
                        elements.Add(new PickerResult(
                            item.Get(URL_KEY) as string,
                            item.Get(labelKey) as string));
                    }
                }
                SelectedElements = elements;
                return true;
            }
            return false;
        }

        /// <summary>
        /// This callback accepts only certificates with no policy errors. ServicePointManager is
        /// process-wide, so it applies to every request in the process and replaces any earlier
        /// callback.
        /// </summary>
        private static bool ServerCertificateValidationCallback(object sender, X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
        {
            return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
        }

        /// <summary>
        /// Re-authentication happens only when the first lookup throws
        /// AuthenticationRequiredException. A plain null result is returned as is.
        /// </summary>
        private System.Net.CookieCollection GetRepositorySessionCookies(ITeamRepository repository)
        {
            try
            {
                return WebUIUtils.GetRepositorySessionCookies(repository);
            }
            catch (AuthenticationRequiredException)
            {
                // ecpected, should just re-auth
            }

            // Stored credentials on a connected repository allow a silent re-authentication.
            // Otherwise the login dialog is shown without a parent.
            if (repository.State == TeamRepositoryState.CONNECTED && repository.ConnectionInfo.UserName != null && repository.ConnectionInfo.Password != null)
            {
                // reauth
                repository.ReAuthenticate();
            }
            else
            {
                // login
                authentication.RepositoryConnectionUtils.Login(null, repository);
            }

            // set the session cookies again, and we should be good
            return WebUIUtils.GetRepositorySessionCookies(repository);
        }

        /// <summary>
        /// Null means the URL is not in any managed repository, and no cookies are set.
        /// </summary>
        private static ITeamRepository FindRepository(string url)
        {
            ITeamRepository repository;
            if (TeamPlatform.GetTeamRepositoryClient().DoesArtifactBelongToaManagedRepository(url, out repository))
            {
                return repository;
            }

            return null;
        }

        /// <summary>
        /// Any failure is logged at Error level, which is always written, and then swallowed. The
        /// picker still opens without the repository cookies.
        /// </summary>
        private void SetSessionCookies(string url)
        {
            try
            {
                ITeamRepository repository = FindRepository(url);
                if (repository == null)
                {
                    return;
                }

                Net.CookieCollection collection = GetRepositorySessionCookies(repository);

                if (collection != null)
                {
                    foreach (Net.Cookie nextCookie in collection)
                    {
                        if (!nextCookie.Expired)
                        {
                            // Each unexpired cookie is stored against the repository URI, not the
                            // picker URL.
                            InternetSetCookie(repository.ConnectionInfo.RepositoryURI, nextCookie.Name, nextCookie.Value);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "Exception during evaluating and setting session cookies");
                RTCTrace.Exception(e);
            }
        }
    }
}
