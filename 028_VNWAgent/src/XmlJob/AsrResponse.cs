/*
 * Describes a recognition reply as a chain of single-child classes: asr → asrPack → hypothesizes →
 * hypo → words → word, ending in the word's text attribute. Each class inherits Status and has a
 * TryParse that uses its own root name. That lets any level be read alone from a fragment that
 * starts at that element.
 */
using System.Xml.Serialization;

namespace VNWAgent.XmlJob
{
    [XmlRoot("asr")]
    public class AsrResponse : AbstractResponse
    {
        /// <summary>
        /// Set here so that a reply without asrPack still leaves an empty pack rather than null;
        /// the serializer calls the setter only when the element is present.
        /// </summary>
        private AsrPackResponse _asrPack = new AsrPackResponse();

        /// <summary>
        /// Bound as a single object, not a list.
        /// </summary>
        [XmlElement("asrPack")]
        public AsrPackResponse AsrPack
        {
            get
            {
                return _asrPack;
            }
            set
            {
                _asrPack = value;
            }
        }

        public static bool TryParse(string stringData, out AsrResponse obj)
        {
            return AbstractResponse.TryParse<AsrResponse>(stringData, out obj);
        }
    }

    [XmlRoot("asrPack")]
    public class AsrPackResponse : AbstractResponse
    {
        private HypothesizesResponse _hypothesizes = new HypothesizesResponse();

        [XmlElement("hypothesizes")]
        public HypothesizesResponse Hypothesizes
        {
            get
            {
                return _hypothesizes;
            }
            set
            {
                _hypothesizes = value;
            }
        }

        /// <summary>
        /// Expects a fragment whose root is asrPack; a full asr reply has a different root, so
        /// deserialization fails and the error is logged.
        /// </summary>
        public static bool TryParse(string stringData, out AsrPackResponse obj)
        {
            return AbstractResponse.TryParse<AsrPackResponse>(stringData, out obj);
        }
    }

    [XmlRoot("hypothesizes")]
    public class HypothesizesResponse : AbstractResponse
    {
        private HypoResponse _hypo = new HypoResponse();

        [XmlElement("hypo")]
        public HypoResponse Hypo
        {
            get
            {
                return _hypo;
            }
            set
            {
                _hypo = value;
            }
        }

        public static bool TryParse(string stringData, out HypothesizesResponse obj)
        {
            return AbstractResponse.TryParse<HypothesizesResponse>(stringData, out obj);
        }
    }
    [XmlRoot("hypo")]
    public class HypoResponse : AbstractResponse
    {
        private WordsResponse _words = new WordsResponse();
        [XmlElement("words")]
        public WordsResponse Words
        {
            get
            {
                return _words;
            }
            set
            {
                _words = value;
            }
        }

        public static bool TryParse(string stringData, out HypoResponse obj)
        {
            return AbstractResponse.TryParse<HypoResponse>(stringData, out obj);
        }
    }

    [XmlRoot("words")]
    public class WordsResponse : AbstractResponse
    {
        /// <summary>
        /// With defaults along the whole chain, AsrPack.Hypothesizes.Hypo.Words.Word.Text can be
        /// reached without null checks even when elements are missing; Text itself is then null.
        /// </summary>
        private WordResponse _word = new WordResponse();
        [XmlElement("word")]
        public WordResponse Word
        {
            get
            {
                return _word;
            }
            set
            {
                _word = value;
            }
        }

        public static bool TryParse(string stringData, out WordsResponse obj)
        {
            return AbstractResponse.TryParse<WordsResponse>(stringData, out obj);
        }
    }
    [XmlRoot("word")]
    public class WordResponse : AbstractResponse
    {
        /// <summary>
        /// The text is read from an attribute of word, as in &lt;word text="..."/&gt;, not from the
        /// element's content.
        /// </summary>
        [XmlAttribute("text")]
        public string Text { get; set; }

        public static bool TryParse(string stringData, out WordResponse obj)
        {
            return AbstractResponse.TryParse<WordResponse>(stringData, out obj);
        }
    }
}
