namespace com.ibm.team.foundation.core.client
{
    /// <summary>
    /// How the shell client runs. The files name the same states differently:
    /// the full source control client is WorkspaceMode or GUI, the basic client (work areas
    /// only) is WorkAreaMode or Basic; HEADLESS runs without notifications or background
    /// check-in; DISCONNECTED has no connection to the SCM daemon.
    /// </summary>
    public enum ModeOfOperation
    {
        WorkspaceMode,
        GUI = WorkspaceMode,
        WorkAreaMode,
        Basic = WorkAreaMode,
        HEADLESS,
        DISCONNECTED
    }
}
