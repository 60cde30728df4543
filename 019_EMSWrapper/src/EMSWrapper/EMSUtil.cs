/*
 * Static helpers for checking and converting service responses. CheckForError picks a HandleError
 * overload by the result's type name, and each overload returns when stat is OK, throws
 * EMSException with desc and code when it is FAIL, and throws a generic exception otherwise. Other
 * helpers convert objects to and from XML, join integers, hex-encode text and read an element's
 * content by tag name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Reflection;
using System.Web.Script.Serialization;
using System.Data;
using System.Xml;
using System.Xml.Xsl;
using System.Xml.Serialization;
using System.IO;
using Newtonsoft.Json;
using log4net;
using System.Xml.XPath;

namespace EMSWrapper
{
    public class EMSUtil
    {
        /// <summary>
        /// Last XML produced by ObjectToXML, shared by every caller and overwritten on each call.
        /// </summary>
        public static string XmlStructGlobal;

        /// <summary>
        /// Matches on the upper-cased simple type name, so Dictionary&lt;string,object&gt; passes
        /// as DICTIONARY`2, and so does any other generic whose name contains DICTIONARY, whatever
        /// its type arguments.
        /// </summary>
        public static void checkForEMSWrapperType(Type EMSWrapperType)
        {
            String wrapperType = EMSWrapperType.Name.ToUpper();
            if (wrapperType.IndexOf("DICTIONARY") <= -1 && !wrapperType.Equals("STRING") && !wrapperType.Equals("DATASET") && !wrapperType.Equals("XMLDOCUMENT"))
                throw new Exception("Invalid type for Class EMSWrapper. Valid Types are Dictionary<string,object>, DataSet, String, XMLDocument.");
        }       

        /// <summary>
        /// A result of any other type returns without a check, and a null result throws on GetType.
        /// </summary>
        public static void CheckForError(Object result)
        {
            String resultType = result.GetType().Name.ToUpper();
            if (resultType.IndexOf("DICTIONARY") > -1)
                HandleError((Dictionary<string, Object>)(result));
            else if (resultType.Equals("STRING"))
                HandleError((string)result);
            else if (resultType.Equals("DATASET"))
                HandleError((DataSet)result);
            else if (resultType.Equals("XMLDOCUMENT"))
                HandleError((XmlDocument)result);
        }

        public static void HandleError(Dictionary<string, Object> p)
        {
            // The stat test ignores case, so "ok" and "Fail" both match; a missing stat key or any
            // other value gives the internal-error exception, and a FAIL entry lacking desc or
            // code throws KeyNotFoundException.
            if (p.ContainsKey("stat") && p["stat"].ToString().ToUpper().Equals("OK")) { return; }
            else if (p.ContainsKey("stat") && p["stat"].ToString().ToUpper().Equals("FAIL")) { throw new EMSException(p["desc"].ToString(), p["code"].ToString()); }
            else { throw new Exception("Internal error, please contact your administrator."); }
        }

        public static void HandleError(String p)
        {
            // The JSON text must describe an object; anything else fails in the deserializer
            // before any stat check.
            JavaScriptSerializer ser = new JavaScriptSerializer();
            HandleError(ser.Deserialize<Dictionary<string,Object>>(p));
        }

        public static void HandleError(DataSet p)
        {
            // Only the first row of the first table decides; an empty DataSet or an empty first
            // table is treated as an internal error, not success.
            if (p.Tables.Count > 0 && p.Tables[0].Rows.Count > 0)
            {
                DataRow dr = p.Tables[0].Rows[0];
                if (dr.Table.Columns.IndexOf("stat") > -1 && dr["stat"].ToString().ToUpper().Equals("OK")) { return; }
                else if (dr.Table.Columns.IndexOf("stat") > -1 && dr["stat"].ToString().ToUpper().Equals("FAIL")) { throw new EMSException(dr["desc"].ToString(), dr["code"].ToString()); }
                else { throw new Exception("Internal error, please contact your administrator."); }
            }
            else { throw new Exception("Internal error, please contact your administrator."); }
        }

        public static void HandleError(XmlDocument xmlDoc)
        {
            if (xmlDoc == null) { throw new Exception("Internal error, please contact your administrator."); }
            // The first stat element at any depth decides; desc and code are looked up the same
            // way and come back empty when absent.
            XmlNodeList stats = xmlDoc.GetElementsByTagName("stat");
            if (stats != null && stats.Item(0).InnerText.ToUpper().Equals("OK")) { return; }
            else if (stats != null && stats.Item(0).InnerText.ToUpper().Equals("FAIL")) { throw new EMSException(ExtractValueFromXMLDoc(ref xmlDoc, "desc"), ExtractValueFromXMLDoc(ref xmlDoc, "code")); }
            else { throw new Exception("Internal error, please contact your administrator."); }
        }
        public static Dictionary<string, string> createParameterList(MethodBase method)
        {
            ParameterInfo[] ParameterInfoArray = method.GetParameters();
            foreach (ParameterInfo param in ParameterInfoArray)
            {
                String name = param.Name;
                String value = param.ToString();
            }
            return null;
        }

        /// <summary>
        /// Example: {1, 22, 3} with "," gives "1,22,3"; an empty array returns an empty string at
        /// once.
        /// </summary>
        public static string joinIntegerArray(int[] intArray, String seperator)
        {
            if (intArray.Length == 0) return String.Empty;

            string[] stringArray = Array.ConvertAll<int, string>(intArray, convertIntegerToString);
            return string.Join(seperator, stringArray);
        }

        private static string convertIntegerToString(int integer)
        {
            return integer.ToString();
        }

        public static string ObjectToXML(object inputObject)
        {
            XmlTextWriter textWriter = new XmlTextWriter(new MemoryStream(), Encoding.UTF8);
            textWriter.Formatting = System.Xml.Formatting.Indented;
            XmlSerializer myXMLSerializer = new XmlSerializer(inputObject.GetType());
            myXMLSerializer.Serialize(textWriter, inputObject);
            return XmlStructGlobal = EMSUtil.UTF8ByteArrayToString(((System.IO.MemoryStream)textWriter.BaseStream).ToArray());
        }

        private static String UTF8ByteArrayToString(Byte[] characters)
        {

            UTF8Encoding encoding = new UTF8Encoding();
            String constructedString = encoding.GetString(characters);
            return (constructedString);
        }

        public static object XMLToObject(XmlDocument inputXML, Type T)
        {
            XmlSerializer mySerializer = new XmlSerializer(T);
            // Deserialization starts at the document element, so the root must match the element
            // name XmlSerializer expects for type T.
            XmlNodeReader xmlNodeReader = new XmlNodeReader(inputXML.DocumentElement);
            return mySerializer.Deserialize(xmlNodeReader);
        }

        /// <summary>
        /// Each char's numeric code becomes at least two lowercase hex digits, e.g. "AZ" gives
        /// "415a"; codes above 255 give more digits with no separator.
        /// </summary>
        public static string StringToHex(string asciiString)
        {
            string hex = "";
            foreach (char c in asciiString)
            {
                int tmp = c;
                hex += String.Format("{0:x2}", (uint)System.Convert.ToUInt32(tmp.ToString()));
            }
            return hex;
        }

        public static string ExtractValueFromXMLDoc(ref XmlDocument doc, String tag)
        {

            // Returns InnerXml, so child markup stays in the text; a missing tag or any exception,
            // including a null document, yields an empty string.
            String value = String.Empty;
            try
            {
                XmlNodeList tags = doc.GetElementsByTagName(tag);
                if (tags != null && tags.Count > 0)
                {
                    value = tags.Item(0).InnerXml;
                }
            }
            catch (Exception)
            {
            }

            return value;
        }
    }
}
