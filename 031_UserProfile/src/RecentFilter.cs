namespace UserProfile
{
    /// <summary>
    /// A filter state the user applied lately, kept in the profile's RecentFiltersList.
    /// </summary>
    public class RecentFilter : CallsFilterState
    {
        public RecentFilter()
        {
        }
    }
}
