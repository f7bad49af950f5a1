namespace com.ibm.team.foundation.core.preferences
{
    /// <summary>
    /// When the external compare tool is used: for compares (UseExternalEditor) and automatic
    /// merges (UseExternalAuto), each narrowed by a file filter and an instruction on how to
    /// apply it; CompareProperties tells how property files are compared.
    /// </summary>
    public interface IExternalCompareConfiguration
    {
        bool UseExternalEditor { get; }

        int ExternalEditorFilterInstruction { get; }

        string ExternalEditorFilter { get; }

        bool UseExternalAuto { get; }

        int ExternalAutoFilterInstruction { get; }

        string ExternalAutoFilter { get; }

        string CompareProperties { get; }
    }
}
