/*
 * Adds a helper to the signallogram module that reinterprets raw bytes as 16-bit signed values.
 */
using System;

namespace PlayerTranscoder.SignallogramModule
{
    public class TranscoderSignallogramModule : BaseSignallogramModule
    {
        protected short[] ConvertBinaryData(byte[] data)
        {
            short[] result = new short[data.Length / 2];
            for (int i = 0; i < (data.Length / 2); i++)
            {
                // Each pair of bytes becomes one short in the machine's byte order, and an odd
                // trailing byte is dropped.
                result[i] = BitConverter.ToInt16(data, 2 * i);
            }
            return result;
        }
    }
}
