namespace com.ibm.team.foundation.ui.registry
{
    /// <summary>
    /// Relevance values for items of one group: items of a higher section come first.
    /// </summary>
    public enum MenuOrder
    {
        Section1 = 100,
        Section2 = 90,
        Section3 = 80
    }
}
