/*
 * Converts service JSON to and from the wrapper type chosen by T, using EMSUtil's upper-cased
 * type-name test. formatResponse reads the whole body and returns a dictionary, raw string,
 * DataSet or XmlDocument; any other T falls through to the XML conversion, whose cast then fails
 * unless T accepts an XmlDocument. getJsonString converts the other way and returns an empty
 * string for other types.
 */
using System;
using System.Web.Script.Serialization;
using System.Xml;
using System.Data;
using Newtonsoft.Json;
using System.IO;
using System.Net;

namespace EMSWrapper
{
    class JsonFormatClass<T>
    {
        public T formatResponse(WebResponse httpResponse)
        {
            String wrapperTypeName = typeof(T).Name.ToUpper();
            if (wrapperTypeName.IndexOf("DICTIONARY") > -1)
                return (T)getDictionaryObjectFromJson(httpResponse);
            else if (wrapperTypeName.Equals("STRING"))
                return (T)getJsonFromResponse(httpResponse);
            else if (wrapperTypeName.Equals("DATASET"))
                return (T)getDataSetFromJson(httpResponse);
            else if (wrapperTypeName.Equals("XMLDOCUMENT"))
                return (T)getXMLFromJson(httpResponse);

            return (T)getXMLFromJson(httpResponse);
        }

        public String getJsonString(T obj)
        {
            String wrapperTypeName = typeof(T).Name.ToUpper();
            if (wrapperTypeName.IndexOf("DICTIONARY") > -1)
                return getJsonFromDictionary(obj);
            else if (wrapperTypeName.Equals("STRING"))
                return obj.ToString();
            else if (wrapperTypeName.Equals("DATASET"))
                return getJsonFromDataSet(obj);
            else if (wrapperTypeName.Equals("XMLDOCUMENT"))
                return getJsonFromXML(obj);
            return "";
        }

        private Object getDictionaryObjectFromJson(WebResponse httpResponse)
        {
           String jsonString = (String)getJsonFromResponse(httpResponse);
           JavaScriptSerializer ser = new JavaScriptSerializer();
           // Deserializes into T itself, so T must be a dictionary type JavaScriptSerializer can
           // build.
           return ser.Deserialize<T>(jsonString);                      
        }

        private Object getXMLFromJson(WebResponse httpResponse)
        {
            String jsonString = (String)getJsonFromResponse(httpResponse);
            // DeserializeXmlNode without a root name needs a single-property object, so the body
            // is placed under items; e.g. {"a":1} becomes an items element holding an a element.
            jsonString = "{items:" + jsonString + "}";
            return (XmlNode)Newtonsoft.Json.JsonConvert.DeserializeXmlNode(jsonString);
        }

        private Object getDataSetFromJson(WebResponse httpResponse)
        {
            XmlNodeReader xmlReader = new XmlNodeReader((XmlDocument)getXMLFromJson(httpResponse));
            DataSet ds = new DataSet();
            ds.ReadXml(xmlReader);
            return ds;
        }

        private Object getJsonFromResponse(WebResponse httpResponse)
        {
            // Uses the StreamReader default encoding, which detects a byte-order mark and
            // otherwise assumes UTF-8.
            StreamReader sr = new StreamReader(httpResponse.GetResponseStream());
            String jsonString = sr.ReadToEnd();
            sr.Close();
            return jsonString;
        }

        private String getJsonFromDictionary(T dicObject)
        {
            JavaScriptSerializer ser = new JavaScriptSerializer();
            return ser.Serialize((T)dicObject);
        }

        private String getJsonFromDataSet(T ds)
        {
            JavaScriptSerializer ser = new JavaScriptSerializer();
            // ChangeType returns the same object when it already has type T, and the cast then
            // exposes it as a DataSet.
            DataSet myDataSet = (DataSet)Convert.ChangeType(ds, typeof(T));

            XmlDocument doc = new XmlDocument();
            StringWriter output = new StringWriter();
            XmlTextWriter writer = new XmlTextWriter(output);
            // IgnoreSchema writes only data rows; the text is reloaded as an XmlDocument so
            // Json.NET can serialize its root, named after the DataSet.
            myDataSet.WriteXml(writer,XmlWriteMode.IgnoreSchema);

            string tst = output.ToString();
            writer.Close();
            output.Close();

            doc.LoadXml(tst);
            return JsonConvert.SerializeXmlNode(doc.DocumentElement);

        }

        private String getJsonFromXML(T xmlDoc)
        {
            JavaScriptSerializer ser = new JavaScriptSerializer();
            XmlDocument myXMLDoc = (XmlDocument)Convert.ChangeType(xmlDoc, typeof(T));
            // Only the document element is serialized, so the XML declaration and nodes outside
            // the root never reach the JSON.
            return JsonConvert.SerializeXmlNode(myXMLDoc.DocumentElement);

        }
    }
}
