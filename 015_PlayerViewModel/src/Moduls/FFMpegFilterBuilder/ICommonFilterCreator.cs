/*
 * Filter applied to the whole stream, built from a key and a string value.
 */
namespace PlayerViewModel.Moduls.FFMpegFilterBuilder
{
    public interface ICommonFilterCreator
    {
        string Key { get; }
        string CreateFilter(string value);
    }
}
