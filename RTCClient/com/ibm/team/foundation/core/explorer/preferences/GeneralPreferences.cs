using System.Diagnostics;
using com.ibm.team.foundation.core.preferences;

namespace com.ibm.team.foundation.core.explorer.preferences
{
    /// <summary>
    /// General preferences: whether deliver asks for a work item, and the trace level
    /// (a System.Diagnostics.TraceLevel value).
    /// </summary>
    public class GeneralPreferences
    {
        internal const string TAG = "general";

        public GeneralPreferences()
        {
            PromptWorkItem = true;
            TracingLevel = (int) TraceLevel.Error;
        }

        public bool PromptWorkItem { get; set; }

        public int TracingLevel { get; set; }

        internal void Read(UserPreference p)
        {
            PromptWorkItem = ShellPreferences.ReadBool(p, "PromptWorkItem", PromptWorkItem);
            TracingLevel = ShellPreferences.ReadInt(p, "TracingLevel", TracingLevel);
        }
    }
}
