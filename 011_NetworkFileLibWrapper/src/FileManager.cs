using System;
using System.IO;

namespace NetworkFileLibWrapper
{
    public partial class FileManager
    {
        private unsafe void Init(string _host, string _user, string _hashedPassword,
                                 string _callId, string _startTime, Func<double, double, int> _onProgress)
        {
            OnProgress = _onProgress;
            m_nativeManager = nfl.BaseFileManager.Create(_host, _user, _hashedPassword, _callId, _startTime);
            progressCallack = ProgressCallbackProxy.Create(this);
        }

        /// <summary>
        /// Downloads the call's file into _localFileName, reporting progress to OnProgress; a
        /// nonzero answer from OnProgress stops the download. True when the whole file came.
        /// </summary>
        public unsafe bool Download(string _localFileName)
        {
            return m_nativeManager->Download(_localFileName, progressCallack);
        }

        /// <summary>
        /// Opens the call's file on the server as a stream.
        /// </summary>
        public unsafe NetInputStream OpenStream()
        {
            nfl.BaseFileStreamExt* stream = m_nativeManager->Open();
            if (stream == null)
                throw new IOException("Не удалось открыть файл на сервере.");
            return new NetInputStream(stream);
        }

        private unsafe void Release()
        {
            if (m_nativeManager != null)
            {
                nfl.BaseFileManager.Delete(m_nativeManager);
                ProgressCallbackProxy.Delete(progressCallack);
                m_nativeManager = null;
                progressCallack = null;
            }
        }
    }
}
