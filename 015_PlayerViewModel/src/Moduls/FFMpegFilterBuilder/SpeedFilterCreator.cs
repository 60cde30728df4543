/*
 * Common filter that turns a speed value into an ffmpeg atempo filter.
 */
namespace PlayerViewModel.Moduls.FFMpegFilterBuilder
{
    public class SpeedFilterCreator : ICommonFilterCreator 
    {
        public const string SpeedFilterKey = "SpeedFilter";

        public string Key
        {
            get { return SpeedFilterKey; }
        }

        public string CreateFilter(string value)
        {
            // Example: value "1.5" yields "atempo=1.5"; the value is inserted unchecked.
            return string.Format("atempo={0}", value);
        }
    }
}
