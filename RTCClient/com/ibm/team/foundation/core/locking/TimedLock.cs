using System;
using System.Threading;

namespace com.ibm.team.foundation.core.locking
{
    /// <summary>
    /// Takes the monitor of an object for a using block, waiting at most the given time.
    /// HasLock tells whether it was taken; disposing releases it.
    /// </summary>
    public sealed class TimedLock<T> : IDisposable where T : class
    {
        private readonly T target;

        public TimedLock(T target, int timeoutMilliseconds)
        {
            this.target = target;
            HasLock = Monitor.TryEnter(target, timeoutMilliseconds);
        }

        public bool HasLock { get; private set; }

        public void Dispose()
        {
            if (HasLock)
            {
                HasLock = false;
                Monitor.Exit(target);
            }
        }
    }
}
