/*
 * Seek origins: from the beginning, the current position, or the end.
 */
namespace NetworkFileLibWrapper
{
    public enum StreamSeekDir : int
    {
        Beg = 0,
        Cur = 1,
        End = 2,
    }
}
