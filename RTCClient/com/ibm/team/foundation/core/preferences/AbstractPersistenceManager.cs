using System;

namespace com.ibm.team.foundation.core.preferences
{
    /// <summary>
    /// Base of the classes that keep client state in a preferences file; disposing saves it.
    /// </summary>
    public abstract class AbstractPersistenceManager : IDisposable
    {
        public abstract void Save();

        public virtual void Dispose()
        {
            Save();
        }
    }
}
