/*
 * Implements the external compare options interface as an object that turns every feature off.
 * Each flag reads false, each string reads null (the names read empty), and each number reads
 * zero. Save and the CompareProperties setter do nothing, so the object never changes. One shared
 * instance is exposed for callers that need options but want no external tool used.
 */
namespace com.ibm.team.explorer.scm.data
{
    public class ZeroCompareOptions : com.ibm.team.scm.common.IExternalCompareOptions
    {
        /// <summary>
        /// A single shared instance serves every caller, since nothing in the object can change.
        /// </summary>
        public static ZeroCompareOptions DefaultInstance = new ZeroCompareOptions();

        public bool UseExternal { get { return false; } }
        public string Name { get { return ""; } }
        public string DisplayName { get { return ""; } }

        // com.ibm.team.scm.common.IExternalCompareTool
        public bool SupportsCompare { get { return false; } }
        public string TwoWayExecutable { get { return null; } }
        public string TwoWayLocalArguments { get { return null; } }
        public string TwoWayRemoteArguments { get { return null; } }
        public bool SupportsMerge { get { return false; } }
        public string ThreeWayExecutable { get { return null; } }
        public string ThreeWayArguments { get { return null; } }
        /// <summary>
        /// The setter discards whatever is assigned, so a read after any write still returns null.
        /// </summary>
        public string CompareProperties { get { return null; } set { } }

        // the members of the compare options that no external tool has
        public bool SupportsThreeWayCompare { get { return false; } }
        public bool SupportsAuto { get { return false; } }
        public string AutoExecutable { get { return null; } }
        public string AutoArguments { get { return null; } }
        public bool UseExternalEditor { get { return false; } }
        /// <summary>
        /// Zero is returned here as it stands, with no filter string to pair with it.
        /// </summary>
        public int ExternalEditorFilterInstruction { get { return 0; } }
        public string ExternalEditorFilter { get { return null; } }
        public bool UseExternalAuto { get { return false; } }
        public int ExternalAutoFilterInstruction { get { return 0; } }
        public string ExternalAutoFilter { get { return null; } }
        /// <summary>
        /// Nothing is persisted, because this object holds no state.
        /// </summary>
        public void Save() { }

    }
}
