using System;

namespace com.ibm.team.foundation.core.wrappers
{
    /// <summary>
    /// Base of the objects that wrap an item of a repository.
    /// </summary>
    public abstract class Wrapper
    {
        public abstract string RepositoryURL { get; }

        protected static void AssertNotNullOrEmpty(string message, string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                throw new ArgumentException(message);
            }
        }
    }
}
