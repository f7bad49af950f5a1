/*
 * Lazily creates a single ScmPackage under a lock, and its constructor only reads
 * ScmInitializer.DefaultInstance, so that initializer is reached the first time this singleton is
 * requested.
 */
using com.ibm.team.explorer.initializer;

namespace com.ibm.team.explorer.initializer
{
    internal class ScmPackage
    {
        private static ScmPackage defaultInstance = null;
        private static object LockObject = new object();
        public static ScmPackage DefaultInstance
        {
            get
            {
                lock (LockObject)
                {
                    if (defaultInstance == null)
                    {
                         defaultInstance = new ScmPackage();
                    }
                    return defaultInstance;
                }
            }
        }

        private ScmPackage()
        {
            {
                // The local is unused, because the property read itself is what matters.
                com.ibm.team.explorer.scm.ScmInitializer scmInit = com.ibm.team.explorer.scm.ScmInitializer.DefaultInstance;
            }
        }
    }
}
