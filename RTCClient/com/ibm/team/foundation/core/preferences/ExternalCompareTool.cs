namespace com.ibm.team.foundation.core.preferences
{
    /// <summary>
    /// An external compare tool as the preferences file describes it. A tool without a name
    /// stands for none: it supports nothing, so the internal compare is used.
    /// </summary>
    public class ExternalCompareTool : IExternalCompareTool
    {
        internal const string TAG = "tool";

        public ExternalCompareTool()
        {
            Name = string.Empty;
            DisplayName = string.Empty;
        }

        public string Name { get; set; }

        public string DisplayName { get; set; }

        public bool SupportsCompare { get; set; }

        public string TwoWayExecutable { get; set; }

        public string TwoWayLocalArguments { get; set; }

        public string TwoWayRemoteArguments { get; set; }

        public bool SupportsThreeWayCompare { get; set; }

        public string ThreeWayExecutable { get; set; }

        public string ThreeWayArguments { get; set; }

        public bool SupportsAuto { get; set; }

        public string AutoExecutable { get; set; }

        public string AutoArguments { get; set; }

        /// <summary>
        /// Reads a tool entry; a kind of compare counts as supported only when its executable is given.
        /// </summary>
        internal static ExternalCompareTool Read(UserPreference p)
        {
            ExternalCompareTool tool = new ExternalCompareTool();
            tool.Name = p.Id ?? string.Empty;
            tool.DisplayName = p.Get("DisplayName") ?? tool.Name;
            tool.TwoWayExecutable = p.Get("TwoWayExecutable");
            tool.TwoWayLocalArguments = p.Get("TwoWayLocalArguments");
            tool.TwoWayRemoteArguments = p.Get("TwoWayRemoteArguments");
            tool.ThreeWayExecutable = p.Get("ThreeWayExecutable");
            tool.ThreeWayArguments = p.Get("ThreeWayArguments");
            tool.AutoExecutable = p.Get("AutoExecutable");
            tool.AutoArguments = p.Get("AutoArguments");
            tool.SupportsCompare = !string.IsNullOrEmpty(tool.TwoWayExecutable);
            tool.SupportsThreeWayCompare = !string.IsNullOrEmpty(tool.ThreeWayExecutable);
            tool.SupportsAuto = !string.IsNullOrEmpty(tool.AutoExecutable);
            return tool;
        }
    }
}
