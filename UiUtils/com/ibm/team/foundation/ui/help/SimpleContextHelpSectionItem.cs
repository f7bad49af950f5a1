namespace com.ibm.team.foundation.ui.help
{
    /// <summary>One section of a context help: a heading and its text.</summary>
    public class SimpleContextHelpSectionItem
    {
        public SimpleContextHelpSectionItem(string title, string text)
        {
            Title = title;
            Text = text;
        }

        public string Title { get; private set; }

        public string Text { get; private set; }
    }
}
