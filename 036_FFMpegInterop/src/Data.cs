/*
 * Managed descriptions of audio and video streams, each owning a private native copy of the stream
 * description. The constructors either clone a native description or fill a fresh one from their
 * arguments. Most properties read straight from that copy, so they need _descr to be non-null,
 * which holds only until disposal. Disposal deletes any heap text of the embedded codec-name
 * string, resets that string to empty and deletes the block; repeated explicit disposal only logs
 * a warning. StreamDescription pairs one audio and one video description with a type tag and
 * disposes whichever of them are set.
 */
using System;
using System.Runtime.ExceptionServices;
using FFMpegWrapper;

namespace FFMpegInterop
{
    /// <summary>
    /// A numerator and denominator pair held by value; both fields are readonly, so a value never
    /// changes after construction.
    /// </summary>
    public struct AVRational
    {
        public readonly int _num;
        public readonly int _den;
        public AVRational(int num, int den)
        {
            _num = num;
            _den = den;
        }
        /// <summary>
        /// Copies the two fields from a native rational, so the pointer must be non-null.
        /// </summary>
        internal unsafe AVRational(global::AVRational* r)
        {
            _den = r->den;
            _num = r->num;
        }

        public double ToDouble()
        {
            // The numerator is cast to double before dividing, so the result keeps its fraction:
            // 1/25 gives 0.04 rather than 0. A zero denominator gives infinity or NaN instead of
            // an exception.
            return (double)_num / _den;
        }
    };

    public unsafe class AudioStreamDescription : IDisposable
    {
        protected AVRational _timeunit;
        protected AudioStreamDescr* _descr = null;

        private bool _isDisposed = false;

        // ctor from native
        public AudioStreamDescription(AudioStreamDescr* descr)
        {
            AudioStreamDescr* descr_clone;
            // A block of description size is passed with descr to ResetAudioStreamName, and the
            // pointer returned becomes this object's own copy, later deleted in
            // ReleaseUnmanagedData; descr itself is not kept.
            AudioStreamDescr* pMemory = (AudioStreamDescr*)NativeMethods.AllocateMemory((uint)sizeof(AudioStreamDescr));
            try
            {
                if (pMemory != null)
                    descr_clone = NativeMethods.ResetAudioStreamName(pMemory, descr);
                else
                    descr_clone = null;
            }
            catch
            {
                NativeMethods.delete(pMemory);
                throw;
            }
            _descr = descr_clone;
            // The time unit is cached as a managed value, so TimeUnit reads this copy rather than
            // the native field and stays readable after disposal.
            _timeunit = new AVRational(_descr->timeUnit.num, _descr->timeUnit.den);
        }

        public AudioStreamDescription(int streamIndex,
            AVRational timeBase, AudioChannelsLayout layout,
            int nbChannels, int rate, AudioSampleFormat format)
        {
            _timeunit = timeBase;

            _descr = null;

            AudioStreamDescr* descr2 = (AudioStreamDescr*)NativeMethods.AllocateMemory((uint)sizeof(AudioStreamDescr));
            try
            {
                if (descr2 != null)
                {
                    // The codec name is set to an empty inline string: _Myres 15, _Mysize 0 and a
                    // terminator at index 0. CodecName and ReleaseUnmanagedData both treat this
                    // state as having no heap text.
                    var stds = &descr2->codecName;
                    stds->_Myres = 15;
                    stds->_Mysize = 0;
                    stds->_Bx._Buf[0] = 0;

                    _descr = descr2;
                }
                else
                    _descr = null;
            }
            catch
            {
                NativeMethods.delete(descr2);
                throw;
            }

            AudioStreamDescr* descr = this._descr;
            // The layout enum is converted to a native channel mask here, and the sample format
            // enum to a native id further down.
            descr->channelLayout = NativeMethods.AudioChannelsLayoutToMask(layout);
            descr->index = streamIndex;
            descr->channelNumb = nbChannels;
            descr->sampleRate = rate;

            descr = _descr;
            descr->sampleFormat = NativeMethods.AudioSampleFormatToId(format);
            descr->timeUnit.num = this._timeunit._num;
            descr->timeUnit.den = this._timeunit._den;
        }

        /// <summary>
        /// The _isDisposed flag makes explicit disposal one-shot: the first call releases the
        /// native copy, and later calls only log a warning.
        /// </summary>
        private void DisposeManaged()
        {
            if (_isDisposed)
            {
                if (Logging.GetLogger() != null)
                    Logging.GetLogger().PrintWarning("AudioStreamDescription is disposed twice!");
            }
            else
            {
                _isDisposed = true;
                ReleaseUnmanagedData();
            }
        }

        /// <summary>
        /// This is the Dispose(false) path. It warns only if explicit disposal never happened, then
        /// releases; the release does nothing if _descr is already null.
        /// </summary>
        private void ReleaseOnFinalize()
        {
            if (!_isDisposed && Logging.GetLogger() != null)
                Logging.GetLogger().PrintWarning("AudioStreamDescription was not disposed explicitly!");
            ReleaseUnmanagedData();
        }

        /// <summary>
        /// These expression properties dereference the native copy directly, so they work only
        /// while _descr is non-null, that is, before disposal.
        /// </summary>
        public int Index => _descr->index;

        public int CodecId => _descr->codecId;

        public AudioChannelsLayout ChannelLayout => NativeMethods.AudioChannelsLayoutFromMask(_descr->channelLayout);

        public int Channels => _descr->channelNumb;

        public int SampleRate => _descr->sampleRate;

        public long SamplesCount => _descr->nSamples;

        public long Duration => _descr->duration;

        public AVRational TimeUnit => _timeunit;

        public AudioSampleFormat SampleFormat => NativeMethods.AudioSampleFormatFromId(_descr->sampleFormat);

        public string CodecName
        {
            get
            {
                var stds = &_descr->codecName;
                // A _Myres of 16 or more means the characters sit in a heap block at _Ptr; smaller
                // values mean they sit in the inline _Buf. The length comes from _Mysize, so a
                // 4-character inline name becomes a string built from the first 4 bytes of _Buf.
                sbyte* text = 16u <= (uint)stds->_Myres ? stds->_Bx._Ptr : stds->_Bx._Buf;
                return new string(text, 0, (int)stds->_Mysize);
            }
        }

        public long BitPerRawSample => (long)(_descr->bitsPerRawSample);

        public long BitPerCodedSample => (long)(_descr->bitsPerCodedSample);

        internal AudioStreamDescr* NativeDescr => _descr;

        void ReleaseUnmanagedData()
        {
            if (Logging.GetLogger() != null)
                Logging.GetLogger().PrintDebug("AudioStreamDescription::ReleaseUnmanagedData()");

            AudioStreamDescr* descr = _descr;
            if (descr != null)
            {
                var stds = &descr->codecName;
                // Only a heap-held name is deleted. The fields are then reset to the empty inline
                // form before the whole block is deleted and the pointer cleared, so a repeated
                // call finds null and does nothing.
                if (16u <= (uint)stds->_Myres)
                    NativeMethods.delete(stds->_Bx._Ptr);

                stds->_Myres = 15;
                stds->_Mysize = 0;
                stds->_Bx._Buf[0] = 0;

                NativeMethods.delete(descr);
                _descr = null;
            }
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(bool disposing)
        {
            // The true path comes from Dispose and marks the object disposed; the false path
            // releases without setting the flag.
            if (disposing)
                DisposeManaged();
            else
                ReleaseOnFinalize();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    public unsafe class VideoStreamDescription : IDisposable
    {
        protected AVRational _timeunit;
        protected AVRational _rate;
        protected VideoStreamDescr* _descr = null;


        private bool _isDisposed = false;

        // ctor from native
        public VideoStreamDescription(VideoStreamDescr* descr)
        {
            VideoStreamDescr* descr_clone;
            // Uses the same cloning pattern as the audio description, through
            // CopyVideoStreamDescr. Frame rate and time unit are then cached as managed values, so
            // FrameRate and TimeUnit never touch the native copy.
            VideoStreamDescr* pMemory = (VideoStreamDescr*)NativeMethods.AllocateMemory((uint)sizeof(VideoStreamDescr));
            try
            {
                if (pMemory != null)
                    descr_clone = NativeMethods.CopyVideoStreamDescr(pMemory, descr);
                else
                    descr_clone = null;
            }
            catch
            {
                NativeMethods.delete(pMemory);
                throw;
            }
            _descr = descr_clone;
            this._rate = new AVRational(this._descr->rate.num, this._descr->rate.den);
            this._timeunit = new AVRational(this._descr->timeUnit.num, this._descr->timeUnit.den);
        }

        /// <summary>
        /// Unlike the audio version, a repeated call still reaches ReleaseUnmanagedData after the
        /// warning, but it finds _descr null and deletes nothing.
        /// </summary>
        private void DisposeManaged()
        {
            if (_isDisposed && Logging.GetLogger() != null)
                Logging.GetLogger().PrintWarning("VideoStreamDescription is disposed twice!");
            _isDisposed = true;
            ReleaseUnmanagedData();
        }

        private void ReleaseOnFinalize()
        {
            if (!_isDisposed && Logging.GetLogger() != null)
                Logging.GetLogger().PrintWarning("VideoStreamDescription was not disposed explicitly!");
            ReleaseUnmanagedData();
        }

        public int Index => _descr->index;

        public int CodecId => _descr->codecId;

        public int Width => _descr->width;

        public int Height => _descr->height;

        public AVRational FrameRate => _rate;


        public long FramesCount => _descr->nFrames;

        public long Duration => _descr->duration;

        public AVRational TimeUnit => _timeunit;

        internal VideoStreamDescr* NativeDescr => _descr;

        void ReleaseUnmanagedData()
        {
            if (Logging.GetLogger() != null)
                Logging.GetLogger().PrintDebug("VideoStreamDescription::ReleaseUnmanagedData()");

            VideoStreamDescr* descr = _descr;
            if (descr != null)
            {
                // The embedded codec-name string is reset the same way as in the audio description
                // before the block is deleted.
                var stds = &descr->codecName;
                if (16u <= (uint)stds->_Myres)
                    NativeMethods.delete(stds->_Bx._Ptr);

                stds->_Myres = 15;
                stds->_Mysize = 0;
                stds->_Bx._Buf[0] = 0;

                NativeMethods.delete(descr);
                _descr = null;
            }
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
                DisposeManaged();
            else
                ReleaseOnFinalize();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    public class StreamDescription : IDisposable
    {
        /// <summary>
        /// Audio is 0, so a new StreamDescription reports Audio until StreamType is set;
        /// StreamTypeAudio is an alias with the same value.
        /// </summary>
        public enum Type
        {
            Video = 1,
            Audio = 0,
            StreamTypeAudio = Audio
        };

        Type _type;
        AudioStreamDescription _audioDescr;
        VideoStreamDescription _videoDescr;
        public StreamDescription()
        {
            _isDisposed = false;
            _audioDescr = null;
            _videoDescr = null;
        }

        /// <summary>
        /// Disposes both descriptions if present, whatever StreamType says, and only once. The
        /// property setters do not dispose a description they replace.
        /// </summary>
        void DisposeDescriptions()
        {
            if (_isDisposed)
            {
                if (Logging.GetLogger() != null)
                    Logging.GetLogger().PrintWarning("StreamDescription is disposed twice!");
            }
            else
            {
                var asd = _audioDescr;
                if (asd != null)
                    ((IDisposable)asd).Dispose();

                var vsd = _videoDescr;
                if (vsd != null)
                    ((IDisposable)vsd).Dispose();

                _isDisposed = true;
            }
        }

        public Type StreamType { get => _type; set { _type = value; } }

        public AudioStreamDescription AudioDescription { get=> _audioDescr; set { _audioDescr = value; } }
        public VideoStreamDescription VideoDescription { get => _videoDescr; set { _videoDescr = value; } }

        /// <summary>
        /// Nothing is released on the false path; the contained descriptions are released only
        /// through explicit disposal.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
                DisposeDescriptions();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private bool _isDisposed;

    };
}
