/*
 * Filter for each channel, identified by key, whose abbreviation suffixes output labels.
 */
namespace PlayerViewModel.Moduls.FFMpegFilterBuilder
{
    public interface IBoolFilterCreator
    {
        string Key { get; }
        string Abbreviation { get; }

        string FilterString { get; }
    }
}
