/*
 * Holds six audio format fields plus an optional array of extra bytes, and moves them to and from
 * a binary stream. Serialize and Deserialize must use the same field order: six fixed fields, then
 * an Int32 count, then that many bytes. ToString looks up the format tag's name in a static table.
 * Equals, GetHashCode and the two operators all compare the six fields and the extra bytes,
 * treating a null extra array like an empty one.
 */
using System;
using System.Text;
using System.IO;

namespace WaveFormatEx
{
    [Serializable]
    public class MWaveFormatEx
    {
        #region Wav信息
        /// <summary>
        /// Pairs a numeric format tag with the readable name that ToString prints for it.
        /// </summary>
        private struct WaveFormatInfo
        {
            public UInt16 FormatTag;
            public String Description;

            public WaveFormatInfo(UInt16 _FormatTag, String _Description)
            {
                FormatTag = _FormatTag;
                Description = _Description;
            }
        }

        /// <summary>
        /// ToString searches this table in order, and entry 0 is the fallback name for any tag not
        /// listed, so it must stay first.
        /// </summary>
        private static WaveFormatInfo[] FormatInfo = new WaveFormatInfo[]
    {
        new WaveFormatInfo(0x0000, "Unknown"),
        new WaveFormatInfo(0x0001, "PCM"),
        new WaveFormatInfo(0x0006, "A-Law"),
        new WaveFormatInfo(0x0007, "Mu-Law"),
        new WaveFormatInfo(0x0014, "Antex Electronics Corporation G.723"),
        new WaveFormatInfo(0x0031, "GSM 6.10"),
        new WaveFormatInfo(0x0042, "Microsoft Corporation G.723"),
        new WaveFormatInfo(0x0055, "ISO/MPEG Layer3"),
        new WaveFormatInfo(0x0059, "LUCENT G.723"),
        new WaveFormatInfo(0x0064, "G.726"),
        new WaveFormatInfo(0x0083, "AT&T Labs, Inc. G.729A"),
        new WaveFormatInfo(0x0093, "MediaSonic G.723"),
        new WaveFormatInfo(0x0111, "Vivo Software G.723"),
        new WaveFormatInfo(0x0123, "Digital Equipment Corporation G.723"),
        new WaveFormatInfo(0x0133, "SIPROLAB G.729"),
        new WaveFormatInfo(0x0134, "SIPROLAB G.729A"),
    };
        #endregion

        public UInt16 wFormatTag;
        public UInt16 nChannels;
        public UInt32 nSamplesPerSec;
        public UInt32 nAvgBytesPerSec;
        public UInt16 nBlockAlign;
        public UInt16 wBitsPerSample;
        public Byte[] extra_info;

        /// <summary>
        /// Writes 16 bytes of fixed fields in declaration order, then a 4-byte count and the extra
        /// bytes; Deserialize reads them back in the same order, so the two must change together.
        /// </summary>
        public void Serialize(BinaryWriter writer)
        {
            writer.Write(wFormatTag);
            writer.Write(nChannels);
            writer.Write(nSamplesPerSec);
            writer.Write(nAvgBytesPerSec);
            writer.Write(nBlockAlign);
            writer.Write(wBitsPerSample);
            // A null array and an empty array both produce a count of 0 with no bytes after it.
            if (extra_info != null && extra_info.Length > 0)
            {
                writer.Write(extra_info.Length);
                writer.Write(extra_info);
            }
            else
            {
                // The literal is an int, so this writes the same 4-byte count that Deserialize
                // reads with ReadInt32.
                writer.Write(0);
            }
        }

        public void Deserialize(BinaryReader reader)
        {
            wFormatTag = reader.ReadUInt16();
            nChannels = reader.ReadUInt16();
            nSamplesPerSec = reader.ReadUInt32();
            nAvgBytesPerSec = reader.ReadUInt32();
            nBlockAlign = reader.ReadUInt16();
            wBitsPerSample = reader.ReadUInt16();
            // A count of zero or less reads no further bytes and leaves extra_info unassigned.
            int countextra = reader.ReadInt32();
            if (countextra > 0)
            {
                extra_info = reader.ReadBytes(countextra);
            }
        }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            int index;
            // Stops at the first matching tag; if none matches, the loop runs to the end and
            // leaves index equal to FormatInfo.Length.
            for (index = 0; index < FormatInfo.Length; index++)
            {
                if (this.wFormatTag == FormatInfo[index].FormatTag)
                {
                    builder.Append(FormatInfo[index].Description);
                    break;
                }
            }
            // For example, tag 0x0002 is not in the table, so the text starts with the entry-0
            // name, "Unknown".
            if (index == FormatInfo.Length)
                builder.Append(FormatInfo[0].Description);
            builder.Append(", ");
            builder.Append(this.nChannels);
            builder.Append(" channels, ");
            builder.Append(this.nSamplesPerSec);
            builder.Append(" kHz.");

            return builder.ToString();
        }

        public override Int32 GetHashCode()
        {
            // The sum is kept in a long so that adding the two UInt32 fields cannot wrap; null and
            // empty extras both add nothing, so objects that Equals calls equal get equal hashes.
            long hashcode = wFormatTag + nChannels + nSamplesPerSec + nAvgBytesPerSec + nBlockAlign + wBitsPerSample;
            if (extra_info != null)
            {
                for (int i = 0; i < extra_info.Length; i++)
                {
                    hashcode += extra_info[i];
                }
            }
            // Folds the 64-bit sum down to an Int32.
            return hashcode.GetHashCode();
        }

        public override bool Equals(Object obj)
        {
            // Also returns false for null, since the is test fails on null; instances of derived
            // classes pass.
            if (!(obj is MWaveFormatEx))
                return false;
            
            MWaveFormatEx wfx = (MWaveFormatEx)obj;

            if (wfx.wFormatTag == wFormatTag
                && wfx.nChannels == nChannels
                && wfx.nSamplesPerSec == nSamplesPerSec
                && wfx.nAvgBytesPerSec == nAvgBytesPerSec
                && wfx.nBlockAlign == nBlockAlign
                && wfx.wBitsPerSample == wBitsPerSample)
            {
                // A null extra array equals only a null or empty array, matching how Serialize
                // writes both and how GetHashCode counts both.
                if (wfx.extra_info != null && extra_info != null)
                {
                    if (wfx.extra_info.Length != extra_info.Length)
                    {
                        return false;
                    }
                    for (int i = 0; i < extra_info.Length; i++)
                    {
                        if (wfx.extra_info[i] != extra_info[i])
                        {
                            return false;
                        }
                    }
                }
                else if ((wfx.extra_info != null && wfx.extra_info.Length > 0)
                    || (extra_info != null && extra_info.Length > 0))
                {
                    return false;
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// Uses is rather than == null so that the null check does not call this operator again;
        /// when wfx1 is null, the result is true only if wfx2 is also null.
        /// </summary>
        public static bool operator == (MWaveFormatEx wfx1, MWaveFormatEx wfx2)
        {
            if (wfx1 is MWaveFormatEx)
                return wfx1.Equals(wfx2);
            
            return !(wfx2 is MWaveFormatEx);
        }

        /// <summary>
        /// Mirrors ==: two nulls count as equal, and a null against an instance counts as unequal.
        /// </summary>
        public static bool operator != (MWaveFormatEx wfx1, MWaveFormatEx wfx2)
        {
            if (wfx1 is MWaveFormatEx)
                return !wfx1.Equals(wfx2);

            return (wfx2 is MWaveFormatEx);
        }
    }
}
