/*
 * Holds the options for one speech recognition run as bindable properties. Each setter stores the
 * value and raises a change notification through BaseNotifier, so bound UI can follow. The
 * commented groups separate the flags used by the microphone reader, those shared by both paths,
 * and those for the ordinary path. Values are set either one at a time through the properties or
 * all at once through the long constructor. That constructor writes the backing fields directly
 * and therefore raises no notifications.
 */
using System;
using VNWAgent.Properties;
namespace VNWAgent.Data
{
    public class AsrProcData : BaseNotifier
    {
        // Для micReader
        public bool SpecWords
        {
            get { return m_specWords; }
            set { m_specWords = value; NotifyPropertyChanged("SpecWords"); }
        }
        public bool EndGrammar
        {
            get { return m_endGrammar;}
            set { m_endGrammar = value; NotifyPropertyChanged("EndGrammar"); }
        }
        public bool Immediately
        {
            get { return m_immediately; }
            set { m_immediately = value; NotifyPropertyChanged("Immediately"); }
        }
        public bool SpeechDetector
        {
            get { return m_speechDetector; }
            set { m_speechDetector = value; NotifyPropertyChanged("SpeechDetector"); }
        }
        public bool NewAudioChannel
        {
            get { return m_newAudioChannel;}
            set { m_newAudioChannel = value; NotifyPropertyChanged("NewAudioChannel"); }
        }
        // Для обоих
        public bool IsMic
        {
            get { return m_isMic;}
            set { m_isMic = value; NotifyPropertyChanged("IsMic"); }
        }
        public bool AllHypos
        {
            get { return m_allHypos; }
            set { m_allHypos = value; NotifyPropertyChanged("AllHypos"); }
        }
        // Для обычного
        public string ASRPath
        {
            get { return m_asrPath; }
            set { m_asrPath = value; NotifyPropertyChanged("ASRPath"); }
        }
        public bool? Notend
        {
            get { return m_notend; }
            set { m_notend = value; NotifyPropertyChanged("AllHypos"); }
        }
        public bool? WaitAnyway
        {
            get { return m_waitAnyway; }
            set { m_waitAnyway = value; NotifyPropertyChanged("WaitAnyway"); }
        }
        public int? WaitResult
        {
            get { return m_waitResult; }
            set { m_waitResult = value; NotifyPropertyChanged("WaitResult"); }
        }

        /// <summary>
        /// Leaves every field at its initializer: SpeechDetector and NewAudioChannel are true,
        /// ASRPath is empty, the other flags are false and the nullable ones are null.
        /// </summary>
        public AsrProcData(){}
        /// <summary>
        /// WaitAnyway and WaitResult are stored as given; they stay null when not passed.
        /// </summary>
        public AsrProcData(bool _isMic, bool? _notend = null, bool _immediately = false, bool? _waitAnyway = null, int? _waitResult = null,
            bool _allHypos = false, string _asrPath= "", bool _endGrammar = false, bool _specWords = false,
            bool _speechDetector = true, bool _newAudioChannel = true)
        {
            m_specWords = _specWords;
            m_endGrammar = _endGrammar;
            m_immediately = _immediately;
            m_speechDetector = _speechDetector;
            m_newAudioChannel = _newAudioChannel;
            m_asrPath = _asrPath;
            m_isMic = _isMic;
            m_allHypos = _allHypos;
            m_notend = _notend;
            m_waitAnyway = _waitAnyway;
            m_waitResult = _waitResult;
        }
        /// <summary>
        /// Reads the other instance's backing fields directly, so no notification fires on either
        /// object, and the new object starts with no subscribers of its own.
        /// </summary>
        public AsrProcData(AsrProcData _asrProcData)
        {
            m_specWords = _asrProcData.m_specWords;
            m_endGrammar = _asrProcData.m_endGrammar;
            m_immediately = _asrProcData.m_immediately;
            m_speechDetector = _asrProcData.m_speechDetector;
            m_newAudioChannel = _asrProcData.m_newAudioChannel;
            m_asrPath =_asrProcData.m_asrPath;
        }

        bool m_specWords;
        bool m_endGrammar;
        bool m_immediately;
        /// <summary>
        /// These two default to true here, the same as in the long constructor, so both ways of
        /// building an instance agree on them.
        /// </summary>
        bool m_speechDetector = true;
        bool m_newAudioChannel = true;
        bool m_isMic;
        bool m_allHypos;
        string m_asrPath = String.Empty;
        /// <summary>
        /// Being nullable, these three let callers tell "no value given" apart from an explicit
        /// false or zero.
        /// </summary>
        bool? m_notend = null;
        bool? m_waitAnyway = null;
        int? m_waitResult = null;
    }
}
