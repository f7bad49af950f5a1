/*
 * Exposes a COM-visible entry point whose Initialize call builds, once per process, a helper that
 * starts the explorer packages in a fixed order: preferences, work items, SCM, the shell notifier,
 * then SCM work items. The helper's lock makes concurrent or repeated Initialize calls run this
 * sequence only once.
 */
using System;
using System.Runtime.InteropServices;
using System.Diagnostics;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.explorer.initializer
{
	[ComVisible(true), Guid("54B6D30E-1BD9-43A7-94BF-D6BEF839CF81"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IPackageInitializer
	{
		void Initialize();
	}

	[Guid("AC2AF1D1-E17E-459A-ADC2-3BD47BD8A575"), ComVisible(true)]
	public class PackageInitializer : IPackageInitializer
	{
		/// <summary>
		/// COM activation needs this public parameterless constructor.
		/// </summary>
		public PackageInitializer() { }
		public void Initialize()
		{
			PackageInitializerHelper ignored = PackageInitializerHelper.DefaultInstance;
		}
	}

	class PackageInitializerHelper
	{
		private static object LockObject = new object();
		private static PackageInitializerHelper defaultInstance = null;

		public static PackageInitializerHelper DefaultInstance
		{
			get
			{
				lock (LockObject)
				{
					if (defaultInstance == null)
					{
						// defaultInstance is assigned before the packages start, so a reentrant
						// read on the same thread, which C# lock permits, returns the instance
						// instead of recursing.
						defaultInstance = new PackageInitializerHelper();
						{ PrefsPackage pp = PrefsPackage.DefaultInstance; }
						{ WorkItemPackage wip = WorkItemPackage.DefaultInstance; }
						{ ScmPackage sp = ScmPackage.DefaultInstance; }
						// A notifier failure is logged at Error level and does not stop startup,
						// so ScmWorkItemPackage is still created afterward.
						try { com.ibm.team.explorer.notification.ShellNotificationHandler shellNotifier = com.ibm.team.explorer.notification.ShellNotificationHandler.DefaultInstance; }
						catch (Exception ex)
						{
							RTCTrace.Msg(TraceLevel.Error, "WinExplorerInitializer: Unable to start up the shell notifier " + ex);
						}
						RTCTrace.Msg(TraceLevel.Info, "WinExplorerInitializer: Started up the shell notifier ");
						{ ScmWorkItemPackage scmWip = ScmWorkItemPackage.DefaultInstance; }
					}
					return defaultInstance;
				}
			}
		}
	}
}
