namespace com.ibm.team.scm.common
{
    /// <summary>The check-in policy the host sets on ScmClient.</summary>
    public interface ICheckinOptions
    {
        /// <summary>True when changes are checked in as soon as files are saved.</summary>
        bool AutoCheckin { get; set; }

        /// <summary>True when a large check-in may be split over several commits.</summary>
        bool NonAtomicCommit { get; set; }

        /// <summary>The number of files above which a check-in is split.</summary>
        int NonAtomicCommitThreshold { get; set; }
    }

    /// <summary>How much history the host shows (set on ScmClient).</summary>
    public interface IHistoryOptions
    {
        int EntriesToShow { get; set; }

        bool ShowUndoneChanges { get; set; }
    }

    /// <summary>Whether files are locked when edited, and what to do with locks on deliver, suspend, discard, undo and resume.</summary>
    public interface IAutoLockOptions
    {
        bool EnableAutoLock { get; set; }

        string DeliverLockedAction { get; set; }

        string SuspendLockedAction { get; set; }

        string DiscardLockedAction { get; set; }

        string UndoLockedAction { get; set; }

        string ResumeLockedAction { get; set; }

        /// <summary>Stores the options in the host's preferences.</summary>
        void Save();
    }

    /// <summary>How the host shows version identifiers of files (set on ScmClient); it declares no option the client reads yet.</summary>
    public interface IVersionIdentifierOptions
    {
    }

    /// <summary>The source control provider options of the host (ScmClient.ScmOptions); it declares no option the client reads yet.</summary>
    public interface ISccProviderOptions
    {
    }
}
