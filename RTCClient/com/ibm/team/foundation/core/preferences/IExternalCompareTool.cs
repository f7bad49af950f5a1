namespace com.ibm.team.foundation.core.preferences
{
    /// <summary>
    /// An external compare tool: the executables and argument patterns for a two-way compare
    /// (local or remote), a three-way compare and an automatic merge.
    /// </summary>
    public interface IExternalCompareTool
    {
        string Name { get; }

        string DisplayName { get; }

        bool SupportsCompare { get; }

        string TwoWayExecutable { get; }

        string TwoWayLocalArguments { get; }

        string TwoWayRemoteArguments { get; }

        bool SupportsThreeWayCompare { get; }

        string ThreeWayExecutable { get; }

        string ThreeWayArguments { get; }

        bool SupportsAuto { get; }

        string AutoExecutable { get; }

        string AutoArguments { get; }
    }
}
