namespace com.ibm.team.scm.ui
{
    /// <summary>What the host offers scripts that drive the SCM UI library; the Explorer host offers no more than its presence.</summary>
    public class ScriptingMediatorProvider
    {
    }
}
