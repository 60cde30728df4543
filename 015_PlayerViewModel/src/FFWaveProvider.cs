/*
 * Supplies 16-bit PCM audio to NAudio by pulling bytes for one stream id from the shared synced
 * FFmpeg reader. Each Read fills the requested span and pads any shortfall with zeros. It then
 * post-processes the buffer in place, first applying per-channel volume and balance and then
 * optional stereo-to-mono averaging. The position reported by the reader is passed on through
 * PositionChanged, which the audio module listens to. The sample code expects interleaved
 * little-endian stereo frames of four bytes, left sample first.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Security;
using NAudio.Wave;

namespace PlayerViewModel
{
    public class FFWaveProvider : IPlayerWaveProvider
    {
        private readonly WaveFormat _fmt;
        private readonly FFMpegInterop.FFSyncedReader _reader;
        private readonly int _id;
        private double _currentPosition;
        public Func<bool> PauseChecker;
        private log4net.ILog logger = LogLib.Logger.GetLogger();
        public FFWaveProvider(int rate, int channels, FFMpegInterop.FFSyncedReader reader, int id)
        {
            _id = id;
            _reader = reader;
            _fmt = new WaveFormat(rate, channels);
            LeftVolume = RightVolume = 1f;
        }

        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public int Read(byte[] buffer, int offset, int count)
        {
            double position = 0.0;
            logger.Debug("read start");
            int bytesFilled = 0;
            try
            {
                // The reader writes up to count bytes and sets position. If it throws, the error
                // is logged and bytesFilled stays 0, so the whole span is played as silence.
                bytesFilled = _reader.ReadSoundData(_id, buffer, offset, count, ref position);
            }
            catch (Exception exception)
            {
                logger.Error("Read Sound Data", exception);
            }

            int bytesFilled2 = bytesFilled;


            // fill the remaining buffer with silence
            if (bytesFilled < count)
            {
                LogLib.Logger.GetLogger().DebugFormat("Buffer not completely filled");
            }

            if (bytesFilled == 0)
            {
                Array.Clear(buffer, offset, count);
                bytesFilled2 = count;
            }
            // Zero-fills the shortfall and reports count, so the player receives a full block. For
            // example, count 4096 with 1000 bytes read clears bytes 1000 to 4095 and returns 4096.
            if (bytesFilled < count)
            {
                Array.Clear(buffer, offset + bytesFilled, count - bytesFilled);
                bytesFilled2 = count;
            }
            // Volume and mono mixing run from offset to the end of the array, not just over the
            // count bytes.
            ApplyVolumeLevels(buffer, offset);
            if (StereoToMono)
                MixChannels(buffer, offset);
            RaisePositionChanged(position);
            logger.DebugFormat("read end, pos: {0}", position);
            return bytesFilled2;
        }

	    private void MixChannels(byte[] buffer, int offset)
	    {

		    if ((buffer.Length - offset)%4 != 0)
		    {
			    LogLib.Logger.GetLogger().DebugFormat("Buffer channels error");
		    }

			int count = buffer.Length - 3;
			// Each four-byte frame gets the average of its two samples in both channels. For
			// example, left 1000 and right -200 give 400 in each.
			for (int index = offset; index < count; index += 4)
			{
				short l = (short)((buffer[index + 1] << 8) | buffer[index + 0]);
				short r = (short)((buffer[index + 3] << 8) | buffer[index + 2]);

				float raw = 0.5f * l + 0.5f * r;
				Int16 mono = (Int16)(raw);

				if (raw > 32767) mono = 32767;
				else if (raw < -32768) mono = -32768;

				unchecked
				{
					buffer[index + 0] = (byte)(mono & 0xFF);
					buffer[index + 1] = (byte)(mono >> 8);
					buffer[index + 2] = (byte)(mono & 0xFF);
					buffer[index + 3] = (byte)(mono >> 8);
				}
			}
		}


        public float LeftVolume { get; set; }
        public float RightVolume { get; set; }
        public double Balance { get; set; }
        public bool StereoToMono { get; set; }

        private void ApplyVolumeLevels(byte[] buffer, int offset)
        {
            if ((buffer.Length - offset)%4 != 0)
            {
                LogLib.Logger.GetLogger().DebugFormat("Buffer channels error");
            }
            int count = buffer.Length - 3;
            double left = 1.0;
            double right = 1.0;

            // Balance attenuates one side only. -0.3 gives right 0.7 and left 1.0, +0.4 gives left
            // 0.6 and right 1.0, and values within ±0.001 leave both at 1.0.
            if (Balance < -0.001)
            {
                right = 1.0 + Balance;
                left = 1.0;
            }
                
            else if (Balance > 0.001)
            {
                right = 1.0;
                left = 1.0 - Balance;
            }
            for (int index = offset; index < count; index += 4)
            {
                ApplyChannelVolumeLevel(buffer, index, LeftVolume, left);
                ApplyChannelVolumeLevel(buffer, index + 2, RightVolume, right);
            }
        }

        private void ApplyChannelVolumeLevel(byte[] buffer, int index, float volumeLevel, double balance)
        {
            // Rebuilds the signed little-endian sample (the short cast sign-extends the high byte)
            // and scales it by volume times the balance factor. For example, sample 1000 with
            // volume 0.5 and factor 0.8 gives 400.
            double amplitude = ((((short)(buffer[index + 1] << 8)) | buffer[index + 0])*(volumeLevel*balance));
            var amp = (short)(amplitude);
                        
            if (Math.Abs(volumeLevel) < 0.001)
            {
                buffer[index + 0] = 0;
                buffer[index + 1] = 0;
            }
            else if (volumeLevel > 1.0)
            {
                // Clamping happens only for volumes above 1. For example, sample 20000 at volume 2
                // gives 40000, which is written as 32767.
                if (amplitude > 32767)
                    amp = 32767;
                else if (amplitude < -32768)
                    amp = -32768;
            }

            unchecked
            {
                buffer[index + 0] = (byte)(amp & 0xFF);
                buffer[index + 1] = (byte)(amp >> 8);
            }
        }

        public WaveFormat WaveFormat
        {
            get { return _fmt; }
        }

        public event Action<double> PositionChanged;


        private void RaisePositionChanged(double position)
        {
            // The handler is copied to a local first, so a concurrent unsubscribe cannot null it
            // between the check and the call.
            Action<double> handler = PositionChanged;
            if (handler != null) handler(position);
        }
    }
}
