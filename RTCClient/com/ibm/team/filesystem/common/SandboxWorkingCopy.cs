namespace com.ibm.team.filesystem.common
{
    /// <summary>A sandbox (copy file area): a folder holding the SCM metadata folder; DisplayName is its path.</summary>
    public class SandboxWorkingCopy
    {
        public SandboxWorkingCopy(string path)
        {
            DisplayName = path;
        }

        public string DisplayName { get; private set; }
    }
}
