/*
 * Names the audio channel layouts as integers: -1 marks an undefined layout, and the named layouts
 * count upward from 0 in declaration order.
 */
namespace FFMpegInterop
{
    public enum AudioChannelsLayout
    {
        ch_layout_undefined = -1,
        /// <summary>
        /// Mono is 0 and stereo is 1, with each later member one higher, so inserting a member
        /// shifts every value after it.
        /// </summary>
        ch_layout_mono,
        ch_layout_stereo,
        ch_layout_2point1,
        ch_layout_2_1,
        ch_layout_surround,
        ch_layout_3point1,
        ch_layout_4point0,
        ch_layout_4point1,
        ch_layout_2_2,
        ch_layout_quad,
        ch_layout_5point0,
        ch_layout_5point1,
        ch_layout_5point0_back,
        ch_layout_5point1_back,
        ch_layout_6point0,
        ch_layout_6point0_front,
        ch_layout_hexagonal,
        ch_layout_6point1,
        ch_layout_6point1_back,
        ch_layout_6point1_front,
        ch_layout_7point0,
        ch_layout_7point0_front,
        ch_layout_7point1,
        ch_layout_7point1_wide,
        ch_layout_7point1_wide_back,
        ch_layout_octagonal,
        ch_layout_stereo_downmix,
        ch_layout_unsuported,
        /// <summary>
        /// These aliases share the values 0 and 1, so switching on both names of a pair won't
        /// compile.
        /// </summary>
        av_channel_layout_mono = ch_layout_mono,
        av_channel_layout_stereo = ch_layout_stereo,
    };
}
