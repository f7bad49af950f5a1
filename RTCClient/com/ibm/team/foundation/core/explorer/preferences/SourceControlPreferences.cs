/*
 * Holds the shell's source control settings. The constructor fills in defaults, Read overlays them
 * from a stored preference node, and Write turns them back into a node. Read and Write use the
 * same key names for all thirteen properties. Read passes each current value as the fallback, so
 * an older or partial node keeps the constructor defaults for whatever it lacks.
 */
using com.ibm.team.foundation.core.preferences;

namespace com.ibm.team.foundation.core.explorer.preferences
{
    /// <summary>
    /// The source control preferences of the shell: sandbox, history, auto lock, accept and deliver.
    /// The locked actions name what to do with locks held on files of a delivered, suspended,
    /// discarded, undone or resumed change; the default is to ask ("prompt").
    /// </summary>
    public class SourceControlPreferences
    {
        /// <summary>
        /// Write passes it for both constructor arguments of the node it builds.
        /// </summary>
        internal const string TAG = "sourceControl";

        /// <summary>
        /// These defaults are what Read keeps for any key the node lacks; EnableAutoLock is left
        /// false.
        /// </summary>
        public SourceControlPreferences()
        {
            OpenSandboxOnLoad = true;
            MaxHistoryEntries = 100;
            // Each of the five lock actions starts as the prompt value, so the client asks until
            // the user picks an action.
            DeliverLockedAction = ShellPreferences.LOCKED_ACTION_PROMPT;
            SuspendLockedAction = ShellPreferences.LOCKED_ACTION_PROMPT;
            DiscardLockedAction = ShellPreferences.LOCKED_ACTION_PROMPT;
            UndoLockedAction = ShellPreferences.LOCKED_ACTION_PROMPT;
            ResumeLockedAction = ShellPreferences.LOCKED_ACTION_PROMPT;
            CheckInBeforeAccept = true;
            WarnForMoreDeliverOrAccept = true;
            DeliverWithShare = true;
            PromptCheckinComment = false;
            TrackSandbox = true;
        }

        public bool OpenSandboxOnLoad { get; set; }

        public int MaxHistoryEntries { get; set; }

        public bool EnableAutoLock { get; set; }

        public string DeliverLockedAction { get; set; }

        public string SuspendLockedAction { get; set; }

        public string DiscardLockedAction { get; set; }

        public string UndoLockedAction { get; set; }

        public string ResumeLockedAction { get; set; }

        public bool CheckInBeforeAccept { get; set; }

        public bool WarnForMoreDeliverOrAccept { get; set; }

        public bool DeliverWithShare { get; set; }

        public bool PromptCheckinComment { get; set; }

        public bool TrackSandbox { get; set; }

        /// <summary>
        /// Call this on an instance that already holds its defaults: a node without
        /// MaxHistoryEntries leaves it at 100, while a node storing 250 sets it to 250.
        /// </summary>
        internal void Read(UserPreference p)
        {
            OpenSandboxOnLoad = ShellPreferences.ReadBool(p, "OpenSandboxOnLoad", OpenSandboxOnLoad);
            MaxHistoryEntries = ShellPreferences.ReadInt(p, "MaxHistoryEntries", MaxHistoryEntries);
            EnableAutoLock = ShellPreferences.ReadBool(p, "EnableAutoLock", EnableAutoLock);
            // For the string actions, the coalesce keeps the current value only when Get yields
            // null; an empty stored string replaces it.
            DeliverLockedAction = p.Get("DeliverLockedAction") ?? DeliverLockedAction;
            SuspendLockedAction = p.Get("SuspendLockedAction") ?? SuspendLockedAction;
            DiscardLockedAction = p.Get("DiscardLockedAction") ?? DiscardLockedAction;
            UndoLockedAction = p.Get("UndoLockedAction") ?? UndoLockedAction;
            ResumeLockedAction = p.Get("ResumeLockedAction") ?? ResumeLockedAction;
            CheckInBeforeAccept = ShellPreferences.ReadBool(p, "CheckInBeforeAccept", CheckInBeforeAccept);
            WarnForMoreDeliverOrAccept = ShellPreferences.ReadBool(p, "WarnForMoreDeliverOrAccept", WarnForMoreDeliverOrAccept);
            DeliverWithShare = ShellPreferences.ReadBool(p, "DeliverWithShare", DeliverWithShare);
            PromptCheckinComment = ShellPreferences.ReadBool(p, "PromptCheckinComment", PromptCheckinComment);
            TrackSandbox = ShellPreferences.ReadBool(p, "TrackSandbox", TrackSandbox);
        }

        /// <summary>
        /// Every property is written, including unchanged defaults; booleans become their ToString
        /// form True or False, and the count becomes its decimal text.
        /// </summary>
        internal UserPreference Write()
        {
            UserPreference p = new UserPreference(TAG, TAG);
            p.Put("OpenSandboxOnLoad", OpenSandboxOnLoad.ToString());
            p.Put("MaxHistoryEntries", MaxHistoryEntries.ToString());
            p.Put("EnableAutoLock", EnableAutoLock.ToString());
            // Lock actions are stored as they stand, without the ToString conversion the other
            // values need.
            p.Put("DeliverLockedAction", DeliverLockedAction);
            p.Put("SuspendLockedAction", SuspendLockedAction);
            p.Put("DiscardLockedAction", DiscardLockedAction);
            p.Put("UndoLockedAction", UndoLockedAction);
            p.Put("ResumeLockedAction", ResumeLockedAction);
            p.Put("CheckInBeforeAccept", CheckInBeforeAccept.ToString());
            p.Put("WarnForMoreDeliverOrAccept", WarnForMoreDeliverOrAccept.ToString());
            p.Put("DeliverWithShare", DeliverWithShare.ToString());
            p.Put("PromptCheckinComment", PromptCheckinComment.ToString());
            p.Put("TrackSandbox", TrackSandbox.ToString());
            return p;
        }
    }
}
