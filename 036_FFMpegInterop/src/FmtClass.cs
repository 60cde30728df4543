/*
 * Classifies a format as video, audio or image, with 0 meaning none.
 */
namespace FFMpegInterop
{
    public enum FmtClass
    {
        NONE = 0,
        VIDEO = 1,
        AUDIO = 2,
        IMAGE = 3,
    };
}
