/*
 * Carries a named audio format (name, format tag, sample rate and channel count) and converts it
 * to and from a '|'-separated text line. ToString writes the four fields in the order TryParse
 * reads them, so a value round-trips unless Name itself contains '|'.
 */
using System;

namespace WaveFormatEx
{
    /// <summary>
    /// Wav格式信息
    /// </summary>
    public class MWaveInfo
    {
        /// <summary>
        /// 格式名
        /// </summary>
        public String Name;
        /// <summary>
        /// 格式标志位
        /// </summary>
        public Int32 FormatTag;
        /// <summary>
        /// 采样率
        /// </summary>
        public Int32 Samplerate;
        /// <summary>
        /// 采样通道数
        /// </summary>
        public Int32 ChannelsNumber;

        public MWaveInfo() { }

        public MWaveInfo(String name, Int32 formatTag, Int32 samplerate, Int32 channelsNumber)
        {
            Name = name;
            FormatTag = formatTag;
            Samplerate = samplerate;
            ChannelsNumber = channelsNumber;
        }

        /// <summary>
        /// 字符串转换成标准Wav格式信息
        /// </summary>
        /// <param name="str">以‘|’分隔</param>
        public static Boolean TryParse(String str, out MWaveInfo waveInfo)
        {
            // For example, "PCM|1|8000|1" gives Name "PCM", FormatTag 1, Samplerate 8000 and
            // ChannelsNumber 1.
            if (!String.IsNullOrEmpty(str))
            {
                try
                {
                    String[] wavInfoStr = str.Split('|');
                    // Exactly four parts are required, so a '|' inside the name makes parsing
                    // fail.
                    if (wavInfoStr.Length == 4)
                    {
                        waveInfo = new MWaveInfo();
                        waveInfo.Name = wavInfoStr[0];
                        waveInfo.FormatTag = Int32.Parse(wavInfoStr[1]);
                        waveInfo.Samplerate = Int32.Parse(wavInfoStr[2]);
                        waveInfo.ChannelsNumber = Int32.Parse(wavInfoStr[3]);
                        return true;
                    }
                }
                catch { }
            }
            // Reached on null or empty input, on a wrong field count, or when Int32.Parse throws;
            // the out parameter must be assigned on every path.
            waveInfo = null;
            return false;
        }

        public override String ToString()
        {
            return String.Format("{0}|{1}|{2}|{3}", Name, FormatTag, Samplerate, ChannelsNumber);
        }
    }

}
