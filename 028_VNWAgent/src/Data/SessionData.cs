/*
 * Holds the settings of one recognition and synthesis session as bindable properties: client key,
 * session number, sample measures, mode and the two engine types. Changing the ASR engine type
 * raises RestartSessionEvent and recomputes GrammarEnable, which is true for every engine type
 * except LVSR.
 */
using VNWAgent.Properties;
using System;

namespace VNWAgent.Data
{
    public class SessionData : BaseNotifier
    {
        // Языковой ключ
        public string ClientKey
        {
            get {return _clientKey;}
            set {_clientKey = value; NotifyPropertyChanged("ClientKey"); }
        }
        // Номер сессии
        public string SessionId
        {
            get { return _sessionId; }
            set { _sessionId = value; NotifyPropertyChanged("SessionId");}
        }
        // Работает ли грамматика в данной сессии
        public bool GrammarEnable
        {
            get {return _grammarEnable; }
            set {_grammarEnable = value; NotifyPropertyChanged("GrammarEnable"); }
        }
        // Дискретизация TTS
        public Measures MeasureTTS
        {
            get { return _measureTTS ;}
            set { _measureTTS = value; NotifyPropertyChanged("MeasureTTS"); }
        }
        // Дискретизация ASR
        public Measures MeasureASR
        {
            get { return _measureASR ;}
            set { _measureASR = value; NotifyPropertyChanged("MeasureASR"); }
        }
        // Режим работы {совместный, только ASR, только TTS)
        public Modes Mode
        {
            get {return _mode ;}
            set {_mode = value; NotifyPropertyChanged("Mode");}
        }
        // Тип ASR движка
        public AsrType ASRType
        {
            get { return _asrType ;}
            // Order matters here. Subscribers to RestartSessionEvent run first and see the new
            // _asrType but still the old GrammarEnable. Then GrammarEnable is set, raising its own
            // notification, and ASRType is notified last. The event fires on every assignment,
            // even when the value is unchanged.
            set {_asrType = value;
                if (RestartSessionEvent != null) { RestartSessionEvent();}
                GrammarEnable = value != AsrType.LVSR;
                NotifyPropertyChanged("ASRType");}
        }
        // Тип TTS движка
        public TtsType TTSType
        {
            get { return _ttsType ; }
            set { _ttsType = value; NotifyPropertyChanged("TTSType"); }
        }

        public delegate void RestartSession();
        public event RestartSession RestartSessionEvent;

        /// <summary>
        /// Field initializers have already run, so _asrType is LVSR here and GrammarEnable starts
        /// false, which matches the rule the ASRType setter applies.
        /// </summary>
        public SessionData()
        {
            _sessionId = String.Empty;
            _grammarEnable = _asrType != AsrType.LVSR;
        }
        /// <summary>
        /// Copies all eight values into the backing fields, so no notifications or restart event
        /// fire, and the copy has no event subscribers.
        /// </summary>
        public SessionData(SessionData sesData)
        {
            _clientKey = sesData.ClientKey;
            _sessionId = sesData.SessionId;
            _grammarEnable = sesData.GrammarEnable;
            _measureTTS = sesData.MeasureTTS;
            _measureASR = sesData.MeasureASR;
            _mode = sesData.Mode;
            _asrType = sesData.ASRType;
            _ttsType = sesData.TTSType;
        }

        string _clientKey = "Q2xpZW50S2V5==";
        string _sessionId = String.Empty;
        Measures _measureTTS = Measures.Samples;
        Measures _measureASR = Measures.Samples;
        Modes _mode = Modes.Realtime;
        AsrType _asrType = AsrType.LVSR;
        TtsType _ttsType;
        bool _grammarEnable = default(bool);
    }
}
