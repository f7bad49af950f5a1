using com.ibm.team.foundation.core.preferences;

namespace com.ibm.team.foundation.core.explorer.preferences
{
    /// <summary>
    /// The external compare preferences of the shell: the tools the user configured (child
    /// entries "tool", by name), the one in use (CurrentTool), and when to use it. Without a
    /// configured tool of that name the current tool is none and the internal compare is used.
    /// Property files are compared as CompareProperties says; the default is to ask ("prompt").
    /// </summary>
    public class ExternalCompareToolPreferences : IExternalCompareConfiguration
    {
        internal const string TAG = "externalCompare";
        public const string COMPARE_PROPERTIES_PROMPT = "prompt";

        public ExternalCompareToolPreferences()
        {
            CurrentTool = new ExternalCompareTool();
            ExternalEditorFilter = string.Empty;
            ExternalAutoFilter = string.Empty;
            CompareProperties = COMPARE_PROPERTIES_PROMPT;
        }

        public IExternalCompareTool CurrentTool { get; set; }

        public bool UseExternalEditor { get; set; }

        public int ExternalEditorFilterInstruction { get; set; }

        public string ExternalEditorFilter { get; set; }

        public bool UseExternalAuto { get; set; }

        public int ExternalAutoFilterInstruction { get; set; }

        public string ExternalAutoFilter { get; set; }

        public string CompareProperties { get; set; }

        internal void Read(UserPreference p)
        {
            string toolName = p.Get("CurrentTool");
            UserPreference tool = string.IsNullOrEmpty(toolName) ? null : p.GetChildPreference(ExternalCompareTool.TAG, toolName);
            CurrentTool = tool != null ? ExternalCompareTool.Read(tool) : new ExternalCompareTool();
            // the external tool is used only when there is one that compares
            UseExternalEditor = ShellPreferences.ReadBool(p, "UseExternalEditor", UseExternalEditor) && CurrentTool.SupportsCompare;
            ExternalEditorFilterInstruction = ShellPreferences.ReadInt(p, "ExternalEditorFilterInstruction", ExternalEditorFilterInstruction);
            ExternalEditorFilter = p.Get("ExternalEditorFilter") ?? ExternalEditorFilter;
            UseExternalAuto = ShellPreferences.ReadBool(p, "UseExternalAuto", UseExternalAuto) && CurrentTool.SupportsAuto;
            ExternalAutoFilterInstruction = ShellPreferences.ReadInt(p, "ExternalAutoFilterInstruction", ExternalAutoFilterInstruction);
            ExternalAutoFilter = p.Get("ExternalAutoFilter") ?? ExternalAutoFilter;
            CompareProperties = p.Get("CompareProperties") ?? CompareProperties;
        }
    }
}
