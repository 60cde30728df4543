/*
 * Saves and loads a HotKeys object as XML and formats Keys values as the text the form shows. Both
 * file methods swallow errors: a failed save does nothing, and a failed load falls back to a new
 * HotKeys.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.Resources;
using System.Reflection;

namespace HotKeysControl
{
    public class HotKeysOptions
    {
        private static ResourceManager _ResourceManager = new ResourceManager("HotKeysControl.Properties.Resources", Assembly.GetExecutingAssembly());

        /// <summary>
        /// Returns without writing when the object is null or the name is empty. FileMode.Create
        /// overwrites an existing file, and any I/O or serialization exception is discarded.
        /// </summary>
        public static void Serialize(string _fileName, HotKeys _config)
        {
            if (_config == null || _fileName == string.Empty)
            {
                return;
            }

            try
            {
                using (Stream stream = new FileStream(_fileName, FileMode.Create))
                {
                    XmlSerializer formatter = new XmlSerializer(typeof(HotKeys));
                    formatter.Serialize(stream, _config);
                    stream.Close();
                }
            }
            catch (Exception)
            {
            }
        }

        public static HotKeys Deserialize(string _fileName)
        {
            // A null name also lands here, since File.Exists returns false for null.
            if (_fileName == string.Empty || !File.Exists(_fileName))
                return new HotKeys();

            HotKeys _config;

            try
            {
                using (Stream stream = new FileStream(_fileName, FileMode.Open))
                {
                    XmlSerializer formatter = new XmlSerializer(typeof(HotKeys));
                    XmlReaderSettings settings = new XmlReaderSettings();
                    // DTDs are refused and external resources are not resolved while the file is
                    // read.
                    settings.DtdProcessing = DtdProcessing.Prohibit;
                    settings.XmlResolver = null;
                    using (XmlReader reader = XmlReader.Create(stream, settings))
                    {
                        _config = (HotKeys)formatter.Deserialize(reader);
                    }
                    stream.Close();
                }
            }
            catch (Exception)
            {
                // Unreadable or malformed files yield defaults rather than an exception.
                _config = new HotKeys();
            }            

            return _config;
        }

        public static string ConvertToString(Keys _keys)
        {
            // The form compares each box's text with this output, so both the display and that
            // check must go through this method.
            KeysConverter converter = new KeysConverter();
            return converter.ConvertToString(_keys);
        }
    }
}
