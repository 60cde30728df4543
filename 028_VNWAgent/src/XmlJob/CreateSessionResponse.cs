/*
 * Maps the responseNewSession reply: session id, engine UID, ASR grammar index, and a nested
 * asrThemesIndexes block holding one theme name with its integer index. Each class can also be
 * parsed alone from XML rooted at its own element.
 */
using System;
using System.Xml.Serialization;

namespace VNWAgent.XmlJob
{
    [XmlRoot("responseNewSession")]
    public class StartSessionResponse : AbstractResponse
    {
        [XmlElement("sessionId")]
        public string SessionId;

        [XmlElement("engineUID")]
        public string EngineUid;

        [XmlElement("asrGrammarIndex")]
        public string AsrGrammarIndex;

        /// <summary>
        /// Unlike the ASR chain, this has no default, so AsrThemes stays null when the reply lacks
        /// asrThemesIndexes.
        /// </summary>
        [XmlElement("asrThemesIndexes")]
        public AsrThemesIndexes AsrThemes { get; set; }

        public static bool TryParse(string stringData, out StartSessionResponse obj)
        {
            return AbstractResponse.TryParse<StartSessionResponse>(stringData, out obj);
        }
    }

    [XmlRoot("asrThemesIndexes")]
    public class AsrThemesIndexes : AbstractResponse
    {
        AsrThemeIndex _themeIndex;
        [XmlElement("asrThemeIndex")]
        public AsrThemeIndex ThemeIndices
        {
            get
            {
                return _themeIndex;
            }
            set
            {
                _themeIndex = value;
            }
        }

        public static bool TryParse(string stringData, out AsrThemesIndexes obj)
        {
            return AbstractResponse.TryParse<AsrThemesIndexes>(stringData, out obj);
        }
    }

    [XmlRoot("asrThemeIndex")]
    public class AsrThemeIndex : AbstractResponse
    {
        [XmlElement("name")]
        public string Name;

        /// <summary>
        /// The index must be integer text; anything else makes deserialization fail and TryParse
        /// return false for the whole reply.
        /// </summary>
        [XmlElement("index")]
        public int Index;

        public static bool TryParse(string stringData, out AsrThemeIndex obj)
        {
            return AbstractResponse.TryParse<AsrThemeIndex>(stringData, out obj);
        }
    }
}
