//++++++++++++++++++++++++++++++++++++++++++++++
//++++++++ RepositoryConnectionExtension +++++++
//++++++++++++++++++++++++++++++++++++++++++++++

using System;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.InteropServices;
using com.ibm.team.explorer.admin;
using com.ibm.team.explorer.extensions.common;
using com.ibm.team.explorer.scm;
using com.ibm.team.foundation.core.explorer.preferences;
using com.ibm.team.foundation.core.tracing;
using com.ibm.team.foundation.ui.client;
using com.ibm.team.foundation.ui.explorer.client;
using com.ibm.team.process;
using com.ibm.team.process.common.events;
using com.ibm.team.process.common.wrapper;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common.events;
using com.ibm.team.repository.common.wrapper;
using com.ibm.team.repository.explorer.repositoryconnections;
using com.ibm.team.repository.explorer.repositoryconnections.contextmenus;
using com.ibm.team.explorer.extensions.@namespace.resources;
using com.ibm.team.foundation.ui.registry;
using System.Windows.Forms;
using System.Windows.Controls;

namespace com.ibm.team.explorer.extensions.@namespace {

  /// <summary>
  /// COM object the host loads by this GUID; the host hands it a site, asks for a window handle,
  /// forwards focus and keyboard calls, and finally asks it to destroy the window.
  /// </summary>
  [Guid("4A0019AD-A05F-4821-A4E8-CBDA5F5B6C89")]
  [ComVisible(true)]
  public class RepositoryConnectionExtension: com.ibm.team.explorer.extensions.@namespace.IRepositoryConnectionExtension_C { 

    /// <summary>
    /// Built during type initialization, so the constructor's menu registration runs as soon as the
    /// class is first touched.
    /// </summary>
    public static RepositoryConnectionExtension DefaultInstance = new RepositoryConnectionExtension();
    public static string m_title = RepositoryConnectionsExtensionResources.WinRTC;
    public static Guid m_guid = new Guid("0C5E1139-0DE6-4FDD-A3B6-DF1451BC0BF6");
    public static string m_icon = "";

    private IInputObjectSite m_site = null;
    private WPFControlContainer Container;
    private RTCStartupView view;

    /// <summary>
    /// Clears every existing context menu contribution for both wrapper types before adding its
    /// own, so each additional instance replaces the entries rather than duplicating them.
    /// </summary>
    public RepositoryConnectionExtension(): base() {
        RTCTrace.Msg(TraceLevel.Info, "RepositoryConnectionExtension : Inside constructor");

        MenuContributionRegistry reg = MenuContributionRegistry.INSTANCE;
        reg.RemoveAllContextMenuContributions(typeof(RepositoryWrapper));
        reg.RemoveAllContextMenuContributions(typeof(ProjectAreaWrapper));
        reg.AddContextMenuContribution(typeof(RepositoryWrapper), new RepositoryConnectionContextMenu());
        reg.AddContextMenuContribution(typeof(ProjectAreaWrapper), new ProjectAreaContextMenu());

        RTCTrace.Msg(TraceLevel.Info, string.Format(CultureInfo.CurrentUICulture, "Exiting constructor for: {0}", this.ToString()));
    }

    /// <summary>
    /// Brings up the client stack in order: UI provider, logger level, clients and mediators,
    /// preference-driven trace level, SCM, then auto login; each guarded step traces its failure
    /// and lets the rest continue.
    /// </summary>
    private void InitializeRTC() {
      RTCTrace.Msg(TraceLevel.Info, "RepositoryConnectionExtension:InitializeRTC :: Begin");

      // Only replaced when a different provider type is installed, so repeated calls keep the
      // existing provider.
      if (!(ClientUIEnvironment.CurrentClientUIProvider is WinExplorerClientUIProvider)) {
        ClientUIEnvironment.CurrentClientUIProvider = new WinExplorerClientUIProvider();
      }

      RTCTrace.Msg(TraceLevel.Info, "RepositoryConnectionExtension:InitializeRTC :: Getting Logger");
      Logger logger = Logger.DefaultInstance;
      // Info is used until preferences load below, so startup messages pass the Msg filter; it
      // stays Info if preferences cannot be read.
      logger.LastKnownTraceSwitch.Level = TraceLevel.Info;
     
      //
      // RTC does load clients lazily, we need to touch them
      // here - mediators are just event listeners started
      // at the the very end of the initialization stack.
      //
      try {
        RTCTrace.Msg(TraceLevel.Info, "RepositoryConnectionExtension:InitializeRTC :: Starting All mediators");
        // Called only to force creation of the lazily loaded clients; the returned objects are
        // discarded.
        ProcessFactory.GetProcessClient();
        TeamPlatform.GetTeamRepositoryClient();       
        TeamPlatform.GetTeamRepositoryEventMediator();       
        ProcessEventMediator mediator = ProcessEventMediator.DefaultInstance;
        TransportErrorEventMediator mbroker = TransportErrorEventMediator.DefaultInstance;
      } catch (Exception e) {
        RTCTrace.Msg(TraceLevel.Error, "Unable to initialize clients " + e);
      }

      try {
        // Take the trace level from the preferences
        RTCShellPreferencesManager mgr = RTCShellPreferencesManager.DefaultInstance;
        // The integer preference is cast straight to TraceLevel, and a cast does not reject values
        // outside 0 to 4.
        logger.LastKnownTraceSwitch.Level = (TraceLevel)mgr.GetGeneralPreferences().TracingLevel;
      } catch (Exception e) {
        RTCTrace.Msg(TraceLevel.Error, "RepositoryConnectionExtension: Unable to load preferences " + e);
      }

      RTCTrace.Msg(TraceLevel.Info, "RepositoryConnectionExtension:InitializeRTC :: Initializing SCM");
      // Touching the singleton performs SCM setup; unlike the neighbouring steps, an exception
      // here is not caught and reaches GetViewWindow's caller.
      ScmInitializer fsplugin = ScmInitializer.DefaultInstance;

      try {
        // Reading the singleton starts automatic login; a failure is traced and the view is still
        // created.
        RepositoryAutoLoginHandler login = RepositoryAutoLoginHandler.DefaultInstance;
      } catch(Exception e){
        RTCTrace.Msg(TraceLevel.Error, "Unable to autologin " + e);
      }
    }

    /// <summary>
    /// Runs full initialization and builds a fresh view and hosting container on every call, then
    /// returns the container's native window handle for the host to embed.
    /// </summary>
    public IntPtr GetViewWindow() {
      InitializeRTC();
      RTCTrace.Msg(TraceLevel.Info, "RepositoryConnectionExtension : Creating StartupView");
      view = new RTCStartupView();
      Container = new WPFControlContainer(view);

      // Detached in DestroyViewWindow; this handler is what reports WPF focus changes back to the
      // host site.
      Container.WpfControl.IsKeyboardFocusWithinChanged += KeyBoardFocusChangedWithinEventHandler;
      RTCTrace.Msg(TraceLevel.Info, "RepositoryConnectionExtension : Starting ContributeLogPaths");
      // Just to start the Singleton...
      com.ibm.team.filesystem.client.ContributeLogPaths instance = com.ibm.team.filesystem.client.ContributeLogPaths.Instance;
      try {
        RTCTrace.Msg(TraceLevel.Info, "RepositoryConnectionExtension : Registering ContributeLogPaths");
        // A failure here is traced only, leaving the view usable without the listener.
        com.ibm.team.filesystem.client.ContributeLogPaths.registerIFSEventListener();
      } catch (Exception e) {
        RTCTrace.Msg(TraceLevel.Error, "Unable to register the event listener " + e);
      }


      RTCTrace.Msg(TraceLevel.Info, "RepositoryConnectionExtension:GetViewWindow :: Begin");

      if (Container == null) {
        return System.IntPtr.Zero;
      }
      return Container.Handle;
    }

    /// <summary>
    /// The IsDisposed check makes repeated calls harmless; the view is cleaned up and the handler
    /// detached before disposal so the disposed control no longer calls back.
    /// </summary>
    public void DestroyViewWindow() {
      RTCTrace.Msg(TraceLevel.Info, "Entering RepositoryConnectionExtension:DestroyViewWindow");
      // If view is still active...
      if (Container != null && !Container.IsDisposed) {
        view.CleanUp();
        Container.WpfControl.IsKeyboardFocusWithinChanged -= KeyBoardFocusChangedWithinEventHandler;
        Container.Dispose();
        Container = null;
        view = null;
      }
      RTCTrace.Msg(TraceLevel.Info, "Exiting RepositoryConnectionExtension:DestroyViewWindow");
    }


    /// <summary>
    /// Kept for HandleFocusChanged, which notifies nothing until a site has been set.
    /// </summary>
    public void SetSite(IInputObjectSite site) {
      m_site = site;
    }


    /// <summary>
    /// Follows the HRESULT convention: 0 (S_OK) when focus is inside the container, 1 (S_FALSE)
    /// otherwise, including when no view exists.
    /// </summary>
    public long HasFocus() {
      if (Container != null) {
        if (Container.ContainsFocus) {
          return 0;
        }
        return 1;
      }
      return 1;
    }

    /// <summary>
    /// Every message the host forwards is translated and dispatched directly, without filtering for
    /// accelerators.
    /// </summary>
    public void TranslateAcceleratorIO(ref MSG lpMsg) {
      User32.TranslateMessage(ref lpMsg);
      User32.DispatchMessage(ref lpMsg);
    }

    public void Activate() {
      if (Container != null) {
        Container.Focus();
      }
    }

    /// <summary>
    /// Bridges the WPF focus event to the host site notification.
    /// </summary>
    protected void KeyBoardFocusChangedWithinEventHandler(object sender, System.Windows.DependencyPropertyChangedEventArgs e) {
      HandleFocusChanged();
    }

    private void HandleFocusChanged() {
      IInputObjectSite site = null;
      IntPtr riid = IntPtr.Zero;
      try {
        site = m_site;
        // The IUnknown pointer of this object identifies the extension to the site.
        riid = Marshal.GetIUnknownForObject(this);
      } catch (Exception e) {
        RTCTrace.Msg(TraceLevel.Error, e);
      }

      // Skips notification before SetSite, after DestroyViewWindow, or when the pointer could not
      // be obtained.
      if (site == null || riid == IntPtr.Zero || Container == null) {
        return;
      }

      // If WPF control has no focus...
      if (!Container.ContainsFocus) {
        // notify main folder container that focus has left this plugin...
        site.OnFocusChangeIS(riid, 0);
      } else {
        // notify main folder container that focus has been acquired by this plugin...
        site.OnFocusChangeIS(riid, 1);
      }

    }

  } //RepositoryConnectionExtension


  /// <summary>
  /// IUnknown-based interface whose member order defines the vtable the COM host calls, so
  /// reordering or inserting members changes which method the host reaches.
  /// </summary>
  [Guid("9C3F7899-8821-4797-A4F3-51F0D5772F70"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), ComVisible(true)] 
  public interface IRepositoryConnectionExtension_C {    
    IntPtr GetViewWindow();
    void DestroyViewWindow();
    void SetSite(IInputObjectSite site);
    long HasFocus();
    void TranslateAcceleratorIO(ref MSG lpMsg);
    void Activate();
  } //IRepositoryConnectionExtension_C

} //namespace com.ibm.team.explorer.extensions.@namespace
