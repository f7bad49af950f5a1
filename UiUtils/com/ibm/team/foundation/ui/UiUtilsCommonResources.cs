namespace com.ibm.team.foundation.ui
{
    /// <summary>
    /// The texts of the shared dialogs and panels.
    /// </summary>
    public static class UiUtilsCommonResources
    {
        public const string Operation_in_progress = "Operation in progress...";
        public const string OK = "OK";
        public const string Cancel = "Cancel";
        public const string Yes = "Yes";
        public const string No = "No";
        public const string Back = "< Back";
        public const string Next = "Next >";
        public const string Finish = "Finish";
        public const string Help = "Help";
        public const string ShowDetails = "Details >>";
        public const string HideDetails = "<< Details";
        public const string Error = "Error";
    }
}
