/*
 * Holds the input and output options for one speech synthesis run: the source text or text file
 * path, the voice, the SSML flag, the save path, and whether to append and to play. Two
 * constructors with different defaults fill it, and every setter raises a change notification.
 */
using VNWAgent.Properties;

namespace VNWAgent.Data
{
    public class TtsProcData : BaseNotifier
    {
        // Путь к фразе
        public string TTSPath
        {
            get { return m_ttsPath;}
            set { m_ttsPath = value; NotifyPropertyChanged("TTSPath"); }
        }
        public string SavePath
        {
            get { return m_savePath; }
            set { m_savePath = value; NotifyPropertyChanged("SavePath"); }
        }

        // Текст для синтеза
        public string TTSText
        {
            get {return m_ttsText; }
            set {m_ttsText = value; NotifyPropertyChanged("TTSText");}
        }
        // Имя голоса
        public string Voice
        {
            get {return m_voice; }
            set {m_voice = value; NotifyPropertyChanged("Voice");}
        }
        // Флаг SSML
        public bool IsSSML
        {
            get {return m_isSSML; }
            set {m_isSSML = value; NotifyPropertyChanged("IsSSML");}
        }
        // Флаг дополнить существующий файл или перезаписать новый.
        public bool IsNewOutputFile
        {
            get { return m_isNewOutputFile; }
            set { m_isNewOutputFile = value; NotifyPropertyChanged("IsNewOutputFile"); }
        }
        // Флаг воспроизведения синтезированного звука при сохранении файла
        public bool Play
        {
            get { return m_play; }
            set { m_play = value; NotifyPropertyChanged("Play"); }
        }

        /// <summary>
        /// The bool second argument selects this overload, as in new TtsProcData(path, true). Here
        /// Play and IsNewOutputFile default to false, unlike in the other constructor.
        /// </summary>
        public TtsProcData(string _ttsPath, bool _isSSML, string _savePath = null, string _ttsText = null, bool _play = false,
                            bool _isNewOutputFile = false, string _voice = "Vladimir8000")
        {
            m_ttsPath = _ttsPath;
            m_ttsText = _ttsText;
            m_savePath = _savePath;
            m_voice = _voice;
            m_isSSML = _isSSML;
            m_isNewOutputFile = _isNewOutputFile;
            m_play = _play;
        }
        /// <summary>
        /// Every parameter is optional, so new TtsProcData(), or a call with a leading string and
        /// no bool, picks this overload. It leaves TTSPath empty and IsSSML false, and defaults
        /// Play and IsNewOutputFile to true.
        /// </summary>
        public TtsProcData(string _ttsText = null, string _voice = "Vladimir8000", string _savePath = "",
						   bool _play = true, bool _isNewOutputFile = true)
        {
            m_ttsText = _ttsText;
            m_savePath = _savePath;
            m_voice = _voice;
            m_isNewOutputFile = _isNewOutputFile;
            m_play = _play;
        }

        string m_ttsPath = string.Empty;
        string m_ttsText;
        string m_savePath;
        string m_voice = "Vladimir8000";
        bool m_isSSML;
        bool m_isNewOutputFile;
        bool m_play = true; 
    }
}
