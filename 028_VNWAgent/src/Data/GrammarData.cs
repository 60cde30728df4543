/*
 * Describes one recognition grammar: its path, an identifier, an index, an Mrcp string and whether
 * to cache it. Setting the path also picks the grammar type from the file suffix, and only that
 * setter raises a change notification.
 */
namespace VNWAgent.Data
{
    public class GrammarData : BaseNotifier
    {
        // GrammarId
        public string GrammarId
        {
            get { return m_grammarId; }
            set { m_grammarId = value; }
        }
        // GrammarIndex
        public string GrammarIndex
        {
            get { return m_grammarIndex; }
            set { m_grammarIndex = value; }
        }

        public string Mrcp
        {
            get { return _mrcp; }
            set { _mrcp = value; }
        }
        // Путь к грамматике
        public string Grammar
        {
            get { return m_grammar; }
            // Example: "menu.xml" gives SRGS and "menu.txt" gives WordList. The suffix test is
            // case-sensitive, so "MENU.XML" counts as a word list. A null value leaves the
            // previous type unchanged.
            set
            {
                m_grammar = value;
                if (value != null)
                {
                    if (value.EndsWith(XmlFormat))
                    {
                        GrmType = GrammarType.SRGS;
                    }
                    else
                    {
                        GrmType = GrammarType.WordList;
                    }
                }
                NotifyPropertyChanged("Grammar");
            }
        }
        // Тип грагматики
        public GrammarType GrmType
        {
            get { return m_grammarType; }
            set { m_grammarType = value; }
        }
        // Кэшировать ли грамматику?
        public bool Cache
        {
            get { return m_cache; }
            set { m_cache = value;  }
        }

        public GrammarData()
        { }
        public GrammarData(string _grmPath)
        {
            Grammar = _grmPath;
        }
        /// <summary>
        /// GrmType is copied after Grammar, so the source's type overrides the one the Grammar
        /// setter just inferred. The copy also takes the source's GrammarId instead of a fresh one.
        /// </summary>
        public GrammarData(GrammarData _grmData)
        {
            Grammar = _grmData.Grammar;
            GrammarId = _grmData.GrammarId;
            GrammarIndex = _grmData.GrammarIndex;
            GrmType = _grmData.GrmType;
        }

        string m_grammar = default(string);
        string m_grammarIndex = "-1";
        /// <summary>
        /// Each new instance gets a fresh GUID string as its identifier unless one is assigned or
        /// copied in.
        /// </summary>
        string m_grammarId = System.Guid.NewGuid().ToString();
        string _mrcp = "mrcp";
        GrammarType m_grammarType = GrammarType.SRGS;
        bool m_cache = false;
        private const string XmlFormat = ".xml";
    }
}
