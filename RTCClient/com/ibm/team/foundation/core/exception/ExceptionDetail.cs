namespace com.ibm.team.foundation.core.exception
{
    /// <summary>
    /// A titled section of additional information about an exception.
    /// </summary>
    public class ExceptionDetail
    {
        public ExceptionDetail(string title, string text)
        {
            Title = title;
            Text = text;
        }

        public string Title { get; private set; }

        public string Text { get; private set; }
    }
}
