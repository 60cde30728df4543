/*
 * Declares callback signatures for frames and notifications, with both frame callbacks marked
 * Obsolete.
 */
using System;

namespace FFMpegInterop
{
    [Obsolete]
    public delegate void OnAudioFrameDelegate(AudioFrame p0);

    public delegate void OnNotifyDelegate(string className, string key, string val);

    [Obsolete]
    public delegate void OnVideoFrameDelegate(VideoFrame p0);
}
