using com.ibm.team.foundation.ui.client;

namespace com.ibm.team.foundation.ui.explorer.client
{
    /// <summary>
    /// Sets up the user interface environment of the code running inside Explorer: the Explorer
    /// client UI provider. The package start touches Instance; the extensions Explorer creates
    /// derive from it.
    /// </summary>
    public class UIEnvironmentInitializer
    {
        private static UIEnvironmentInitializer instance;
        private static readonly object lockInstance = new object();

        public static UIEnvironmentInitializer Instance
        {
            get
            {
                lock (lockInstance)
                {
                    if (instance == null)
                    {
                        instance = new UIEnvironmentInitializer();
                    }
                    return instance;
                }
            }
        }

        public UIEnvironmentInitializer()
        {
            if (!(ClientUIEnvironment.CurrentClientUIProvider is WinExplorerClientUIProvider))
            {
                ClientUIEnvironment.CurrentClientUIProvider = new WinExplorerClientUIProvider();
            }
        }
    }
}
