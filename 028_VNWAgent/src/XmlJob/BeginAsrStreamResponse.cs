/*
 * Reads the rStream reply, which carries only the inherited Status attribute, through the shared
 * parser.
 */
using System.Xml.Serialization;

namespace VNWAgent.XmlJob
{
    [XmlRoot("rStream")]
    public class BeginAsrStreamResponse : AbstractResponse
    {
        public static bool TryParse(string stringData, out BeginAsrStreamResponse obj)
        {
            return AbstractResponse.TryParse<BeginAsrStreamResponse>(stringData, out obj);
        }
    }
}
