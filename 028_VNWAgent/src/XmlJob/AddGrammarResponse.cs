/*
 * Maps the server's responseAddGrammar reply onto a typed object through the shared parser,
 * keeping the grammar id and index as strings.
 */
using System.Xml.Serialization;

namespace VNWAgent.XmlJob
{
    [XmlRoot("responseAddGrammar")]
    public class AddGrammarResponse : AbstractResponse
    {
        [XmlElement("grammarId")]
        public string GrammarId;

        [XmlElement("grammarIndex")]
        public string GrammarIndex;

        public static bool TryParse(string stringData, out AddGrammarResponse obj)
        {
            return AbstractResponse.TryParse<AddGrammarResponse>(stringData, out obj);
        }
    }
}
