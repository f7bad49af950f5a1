/*
 * Creates one shared handler on first use, and that first request also starts an automatic login
 * to repositories through RepositoryConnectionUtils.AutologinAll. A lock guards creation, so the
 * getter runs the login only when it creates the instance.
 */
using com.ibm.team.process.ui.authentication;
using com.ibm.team.RTC.NET.diagnostic;
using System.Diagnostics;

namespace com.ibm.team.repository.explorer.repositoryconnections
{
    public class RepositoryAutoLoginHandler
    {
        private static RepositoryAutoLoginHandler instance = null;
        private static object lockInstance = new object();

        public static RepositoryAutoLoginHandler DefaultInstance
        {
            get
            {
                lock (lockInstance)
                {
                    if (null == instance)
                    {
                        instance = new RepositoryAutoLoginHandler(); 
                        // This runs inside the lock, so other threads asking for DefaultInstance
                        // wait until the login call returns.
                        instance.AutologinAll(); //Autologin to all repos.
                    }
                }
                return (instance);
            }
        }


        public void AutologinAll()
        {
            RTCTrace.Msg(TraceLevel.Info, "Autologin"); 
            RepositoryConnectionUtils.AutologinAll();
                                     
        }
    }
}
