namespace com.ibm.team.foundation.ui.util
{
    /// <summary>Texts that dialogs and progress messages of several parts share.</summary>
    public static class CommonMessages
    {
        public const string CANCEL_BUTTON_NAME = UiUtilsCommonResources.Cancel;
        public const string OPERATION_PROGRESS_MESSAGE = UiUtilsCommonResources.Operation_in_progress;
    }
}
