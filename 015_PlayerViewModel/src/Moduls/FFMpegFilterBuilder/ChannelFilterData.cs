/*
 * Holds one audio channel's ffmpeg filter chain, adding each bool filter so that its output label
 * becomes the next filter's input label.
 */
namespace PlayerViewModel.Moduls.FFMpegFilterBuilder
{
    public class ChannelFilterData
    {
        public string ChannelAtt { get; set; }
        public string FilterString { get; set; }

        public void AddFilterString(IBoolFilterCreator boolFilterCreator)
        {
            if (!string.IsNullOrEmpty(FilterString))
                FilterString += ",";
            if (string.IsNullOrEmpty(ChannelAtt))
            {
                FilterString += boolFilterCreator.FilterString;
                return;
            }
            // Example: ChannelAtt "FL" with filter "x=1" and abbreviation "p2" appends
            // "[FL]x=1[FLp2]" and moves ChannelAtt to "FLp2", so the next filter reads from
            // [FLp2].
            FilterString += string.Format("[{0}]{1}[{2}]", ChannelAtt, boolFilterCreator.FilterString, ChannelAtt + boolFilterCreator.Abbreviation);
            ChannelAtt += boolFilterCreator.Abbreviation;
        }

        internal ChannelFilterData(string channelAtt, string filterString)
        {
            ChannelAtt = channelAtt;
            FilterString = filterString;
        }
    }
}
