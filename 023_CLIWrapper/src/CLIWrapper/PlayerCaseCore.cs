using System;
using System.Runtime.InteropServices;

namespace CLIWrapper
{
    /// <summary>
    /// The half of PlayerCase that creates the player core, opens files and reads the core's
    /// values back.
    /// </summary>
    public partial class PlayerCase
    {
        private const int E_FAIL = unchecked((int)0x80004005);

        /// <summary>
        /// Creates the player core on the wave-out device, with the given notification interval in
        /// ms (0: the core's own), and attaches the event table to it.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool Init(Int32 _waveoutdevid, Int16 _notifyPeriod)
        {
            PCORE* pc = (PCORE*)Module1.@new((uint)sizeof(PCORE));
            if (pc == null)
            {
                LogHelper.Error("PlayerCase::Init: Can't create player core");
                return false;
            }
            m_Pcore = Module1.PcoreAdvanceNode(pc, _waveoutdevid, _notifyPeriod);
            Module1.PcoreSetNotify(m_Pcore, (PCORE_NOTIFY*)m_PcoreEvents);
            return true;
        }

        /// <summary>
        /// Opens a sound file. The core answers through OnBegConf, OnOpenFile, OnSetFileSize, the
        /// state events and OnEndConf. A file that can't be opened throws COMException.
        /// </summary>
        public unsafe void OpenFile(string _fileName)
        {
            // The file list: begin, end and end of storage over zero-terminated UTF-16 names.
            IntPtr name = Marshal.StringToHGlobalUni(_fileName);
            IntPtr* names = stackalloc IntPtr[1] { name };
            IntPtr* list = stackalloc IntPtr[3] { (IntPtr)names, (IntPtr)(names + 1), (IntPtr)(names + 1) };
            bool opened = Module1.PcoreAttach(m_Pcore, (std.NativeFileList*)list);
            Marshal.FreeHGlobal(name);
            if (!opened)
            {
                LogHelper.Warn("PlayerCase::OpenFile: Can't open file " + _fileName);
                throw new COMException("PlayerCase::OpenFile: Can't open file " + _fileName, E_FAIL);
            }
        }

        /// <summary>
        /// Length of the open file in ms.
        /// </summary>
        public unsafe Int32 MaxPos
        {
            get
            {
                int value = 0;
                if (!Module1.PcoreFetchIntPtr(m_Pcore, &value))
                {
                    LogHelper.Warn("PlayerCase::GetMaxPos: Can't get max pos");
                }
                return value;
            }
        }

        public unsafe Int32 FileChannelCount
        {
            get
            {
                int value = 0;
                if (!Module1.PcoreGetIntPtr(m_Pcore, &value))
                {
                    LogHelper.Warn("PlayerCase::GetFileChannelCount: Can't get channel count");
                }
                return value;
            }
        }

        public unsafe Int32 FileSampleRate
        {
            get
            {
                int value = 0;
                if (!Module1.PcoreGetIntPtrAlt(m_Pcore, &value))
                {
                    LogHelper.Warn("PlayerCase::GetFileSampleRate: Can't get sample rate");
                }
                return value;
            }
        }

        /// <summary>
        /// The format of the open file as the core names it; empty with no file.
        /// </summary>
        public unsafe string GetFileFormat()
        {
            // A std::string of this bitness: 16 bytes of text or a heap pointer, size, capacity.
            byte* text = stackalloc byte[16 + 2 * sizeof(void*)];
            if (!Module1.PcoreAssignString(m_Pcore, (NativeString*)text))
            {
                LogHelper.Warn("PlayerCase::GetFileFormat: Can't get file format");
                return "";
            }
            int size = (int)*(nuint*)(text + 16);
            bool onHeap = *(nuint*)(text + 16 + sizeof(void*)) > 15;
            sbyte* chars = onHeap ? *(sbyte**)text : (sbyte*)text;
            string format = new string(chars, 0, size, System.Text.Encoding.UTF8);
            if (onHeap)
            {
                Module1.PcoreFreeName(chars);
            }
            return format;
        }

        public unsafe Int32 GetAgc()
        {
            int value = 0;
            if (!Module1.PcoreTryIntPtr(m_Pcore, &value))
            {
                LogHelper.Warn("PlayerCase::GetAgc: Can't get agc");
            }
            return value;
        }

        public unsafe Int32 GetDenoiserMode()
        {
            int mode = 0, depth = 0;
            if (!Module1.PcoreTryPair(m_Pcore, &mode, &depth))
            {
                LogHelper.Warn("PlayerCase::GetDenoiserMode: Can't get denoiser");
            }
            return mode;
        }

        public unsafe Int32 GetDenoiserDepth()
        {
            int mode = 0, depth = 0;
            if (!Module1.PcoreTryPair(m_Pcore, &mode, &depth))
            {
                LogHelper.Warn("PlayerCase::GetDenoiserDepth: Can't get denoiser");
            }
            return depth;
        }

        /// <summary>
        /// The list holds the files of the open; it is valid only during the call.
        /// </summary>
        private unsafe void OnOpenNativeCallback(std.NativeFileList* _files)
        {
            IntPtr* begin = *(IntPtr**)_files;
            string[] files = new string[*((IntPtr**)_files + 1) - begin];
            for (int i = 0; i < files.Length; i++)
            {
                files[i] = Marshal.PtrToStringUni(begin[i]);
            }
            OnOpenEventHandler handler = OnOpenFile;
            if (handler != null)
            {
                handler(files);
            }
        }

        /// <summary>
        /// One level per channel; the range is valid only during the call.
        /// </summary>
        private unsafe void OnMixerChannelsLevelNativeCallback(std.NativeIntRange* _level)
        {
            int* begin = *(int**)_level;
            int[] levels = new int[*((int**)_level + 1) - begin];
            Marshal.Copy((IntPtr)begin, levels, 0, levels.Length);
            OnMixerChannelsLevelEventHandler handler = OnMixerChannelsLevel;
            if (handler != null)
            {
                handler(levels);
            }
        }
    }
}
