/*
 * Gives every XML reply type a shared Status attribute and a generic parser that deserializes a
 * string into the requested subtype. On failure it logs the error and returns false rather than
 * throwing.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using log4net;

namespace VNWAgent.XmlJob
{
    public abstract class AbstractResponse
    {
        private static readonly ILog Log = LogLib.Logger.GetLogger("AbstractResponse");
        [XmlAttribute]
        public string Status;

        public static bool TryParse<T>(string stringData, out T obj)
            where T : AbstractResponse
        {
            try
            {
                var xmlSerializer = new XmlSerializer(typeof(T));
                obj = xmlSerializer.Deserialize(new StringReader(stringData)) as T;
                return obj != null;
            }
            catch (Exception exception)
            {
                Log.Error(exception);
                // An out parameter needs a value on every path, so a failure hands back null.
                obj = null;
                return false;
            }
        }

    }
}
