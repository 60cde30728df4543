/*
 * Static helpers for synthesis files: reading a text file, resolving an output path, and writing
 * 16-bit samples through one shared wave writer. CreateFile opens the writer, SaveSound appends
 * samples to it and OnWriterDispose closes it. The writer and its path are static, so all callers
 * share a single open output file at a time.
 */
using VNWAgent.Properties;
using System;
using System.IO;
using System.Windows.Forms;
using WaveFileLibWrap;
using log4net;
using LogLib;

namespace VNWAgent.Managers
{
    public class InfoStreamManager
    {
        private static readonly ILog m_logger = Logger.GetLogger(typeof(InfoStreamManager));
        private static ILog Log { get { return m_logger; } }

        private static string m_fileName = String.Empty;
        static OutSoundFile writer;
        static InSoundFile file;

        // 0.5 Сек (если качается 16 кб 0.5 сек достаточно)
        static int ARR_LENGHT = 8192; // 16 кб
        static int SLEEP = 500; // 0.5 сек

        // получить текст
        public static string ReadTxtFile(string path)
        {
            string text = String.Empty;
            // The true flag lets the reader pick the encoding from a byte order mark.
            using (StreamReader sr = new StreamReader(path, true))
            {
                text = sr.ReadToEnd();
            }

            return text;
        }

        // создание wave файла
        public static void CreateFile(string _path, bool _recreate)
        {
            Log.Debug("CreateFile()");

            _path = CheckFilePath(_path);
            // With an open writer on the same resolved path and no recreate request, the current
            // file is kept so later calls add to it. Otherwise the old writer is closed and any
            // existing file at the path is deleted before a new one is opened.
            if (writer != null && m_fileName == _path && !_recreate)
                return;
            if (writer != null)
                OnWriterDispose();
            if (File.Exists(_path))
                File.Delete(_path);
            m_fileName = _path;
            writer = new OutSoundFile(m_fileName, 8000, 1);
        }

        // сохранение звука
        static public bool SaveSound(Int16[] _array)
        {
            // Returns false without writing when there is no data or no writer has been opened by
            // CreateFile.
            if (_array == null || _array.Length == 0 || writer == null)
                return false;

            writer.Write(_array);
            return true;
        }

        // Вызывается в двух случаях: 
        // 1. конец синтеза
        // 2. Закрытие сесии VoiceWnd или OnWfWindow
        public static void OnWriterDispose()
        {
            if (writer != null)
                writer.Dispose();
            writer = null;
        }

        // остановка reader-а
        public static void StopReader()
        {
            if (file != null)
            {
                file.Dispose();
                file = null;
            }
        }

        //Кодировка данных
        static string EncodeArray(Int16[] buf)
        {
            // Two bytes per sample; for example, three samples give six bytes and an
            // eight-character Base64 string.
            byte[] arrByte = new byte[(buf.Length) * 2];
            // ШОРТЫ ПЕРЕВОДЯТСЯ В БАЙТЫ
            Buffer.BlockCopy(buf, 0, arrByte, 0, arrByte.Length);
            // КОДИРОВКА БАЙТОВ В Base64 строку
            return Convert.ToBase64String(arrByte);
        }

        // Провкрка пути по файлу
        public static string CheckFilePath(string path)
        {
            // если нету - создать файл
            if (string.IsNullOrEmpty(path))
            {
                // An empty path falls back to the TtsSavePath setting, or to a new GUID-named .wav
                // file in the roaming application data folder. Variables such as %TEMP% are then
                // expanded in every case.
                path = string.IsNullOrEmpty(Settings.Default.TtsSavePath) ?
                    Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Guid.NewGuid() + ".wav") : 
                    Settings.Default.TtsSavePath;
            }
            return Environment.ExpandEnvironmentVariables(path);
        }
    }
}
