using com.ibm.team.foundation.core.preferences;

namespace com.ibm.team.scm.common
{
    /// <summary>
    /// The compare options the host sets for the compare editor: the external tool in use and when
    /// to use it. The tool and the configuration are the preference types of the same name.
    /// </summary>
    public interface IExternalCompareOptions : IExternalCompareTool, IExternalCompareConfiguration
    {
    }

    /// <summary>How the host opens a local file (its associated program in Explorer).</summary>
    public interface IFileOpenUtility
    {
        void OpenFile(string path, bool special);
    }

    /// <summary>The version identifier options of a host that shows version identifiers the default way.</summary>
    public sealed class DefaultVersionIdentifierOptions : IVersionIdentifierOptions
    {
        public static readonly DefaultVersionIdentifierOptions Instance = new DefaultVersionIdentifierOptions();

        private DefaultVersionIdentifierOptions()
        {
        }
    }
}
