namespace com.ibm.team.explorer.scm.data
{
    public class ZeroCompareOptions : com.ibm.team.scm.common.IExternalCompareOptions, com.ibm.team.scm.common.IExternalCompareTool
    {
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
        public string CompareProperties { get { return null; } set { } }
        public void Save() { }

    }
}
