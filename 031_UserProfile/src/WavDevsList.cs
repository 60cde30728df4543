/*
 * Lists the system's wave output devices and keeps a user's selection among them. SystemWavDevs
 * queries winmm once and caches one WavDev per device index. WavDevsList holds the chosen WavDev
 * objects in SelWavDevs, whose getter drops any entry whose name no longer matches a system
 * device. WavDevsListEditor fills a checklist from SystemWavDevs and writes the checked entries
 * back into SelWavDevs. WavDev fields are XML attributes, so a selection can round-trip through
 * XmlSerializer.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;

namespace UserProfile
{
    public class WavDev
    {
        public WavDev()
        {
        }

        public WavDev(int _Number, string _Name)
        {
            Number = _Number;
            Name = _Name;
        }

        /// <summary>
        /// Both the selection pruning and the editor compare devices by this string. Two devices
        /// with the same name therefore count as the same device, and Number is never consulted.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }

        [System.Xml.Serialization.XmlAttribute]
        public int Number;

        [System.Xml.Serialization.XmlAttribute]
        public string Name;
    }

    /// <summary>
    /// XmlInclude registers WavDev so that XmlSerializer can write and read the elements of the
    /// untyped ArrayList in SelWavDevs.
    /// </summary>
    [System.Xml.Serialization.XmlInclude(typeof(WavDev))]
    public class WavDevsList
    {
        /// <summary>
        /// This mirrors the native WAVEOUTCAPS layout field for field. CharSet.Auto on the struct
        /// and on the import must agree, so that szProductName, a fixed buffer of 32 characters, is
        /// marshaled with the character width the native call writes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        private struct WAVEOUTCAPS
        {
            public ushort wManufacturerID;
            public ushort wProductID;
            public uint vDriverVersion;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string szProductName;
            public uint dwFormats;
            public ushort wChannels;
            public ushort wReserved1;
            public uint dwSupport;
        }

        private static WavDev[] SystemWavDevs_;

        [DllImport("winmm.dll")]
        private static extern int waveOutGetNumDevs();

        [DllImport("winmm.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        private static extern uint waveOutGetDevCaps(IntPtr uDeviceID, out WAVEOUTCAPS pwoc, uint cbwoc);

        [System.Xml.Serialization.XmlIgnore]
        public static WavDev[] SystemWavDevs
        {
            get
            {
                // The list is filled on first access and reused after that, so devices added or
                // removed later are not seen while the process runs. Loop index i is passed as the
                // device ID, so Number equals the winmm device index.
                if (SystemWavDevs_ == null)
                {
                    int c = waveOutGetNumDevs();
                    SystemWavDevs_ = new WavDev[c];
                    WAVEOUTCAPS woc = new WAVEOUTCAPS();
                    for (int i = 0; i < c; i++)
                    {
                        waveOutGetDevCaps((IntPtr)i, out woc,
                            (uint)Marshal.SizeOf(woc));
                        SystemWavDevs_[i] = new WavDev(i, woc.szProductName);
                    }
                }
                return SystemWavDevs_;
            }
        }

        private bool IsChanged_ = false;
        public bool IsChanged
        {
            get { return IsChanged_; }
            set { IsChanged_ = value; }
        }

        ArrayList SelWavDevs_ = new ArrayList();
        public ArrayList SelWavDevs
        {
            get
            {
                // i advances only when the entry's name matches a system device. Otherwise the
                // entry is removed and i stays put, because the next entry has shifted into slot
                // i. For a stored list [A, B] and system devices [A, C], B is removed and [A] is
                // returned.
                for (int i = 0; i < SelWavDevs_.Count; )
                {
                    int x = i;
                    foreach (WavDev dev in WavDevsList.SystemWavDevs)
                    {
                        if (SelWavDevs_[i].ToString() == dev.ToString())
                        {
                            i++;
                            break;
                        }
                    }
                    if (x == i)
                    {
                        SelWavDevs_.RemoveAt(i);
                    }
                }

                // Every read prunes the stored list in place, including reads made by
                // XmlSerializer while saving.
                return SelWavDevs_;
            }
            set
            {
                SelWavDevs_ = value;
            }
        }
    }
}
