/*
 * Lists audio sample formats from none (0) through dblp (10), with sample_fmt_nb as 11.
 */
namespace FFMpegInterop
{
    public enum AudioSampleFormat
    {
        sample_fmt_none = 0,
        sample_fmt_u8,
        sample_fmt_s16,
        sample_fmt_s32,
        sample_fmt_flt,
        sample_fmt_dbl,

        sample_fmt_u8p,
        sample_fmt_s16p,
        sample_fmt_s32p,
        sample_fmt_fltp,
        sample_fmt_dblp,

        sample_fmt_nb,
        /// <summary>
        /// The AV_ aliases equal s16 (2) and s16p (7).
        /// </summary>
        AV_SAMPLE_FMT_S16 = sample_fmt_s16,
        AV_SAMPLE_FMT_S16P = sample_fmt_s16p,
    };
}
