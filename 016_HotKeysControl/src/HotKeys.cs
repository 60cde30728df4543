/*
 * Stores the keyboard shortcuts for ten viewer actions and lets XmlSerializer save and load them
 * as text. Each shortcut is kept in a private Keys field. The public Keys properties are hidden
 * from the serializer, so it reads and writes string surrogate properties instead, whose element
 * names match the action names. The surrogates convert text through KeysToString and
 * KeysFromString, which catch converter failures and fall back to an empty string or Keys.None. A
 * copy constructor duplicates all ten fields.
 */
using System;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace HotKeysControl
{
    /// <summary>
    /// Structure for the hot key for the viewer
    /// </summary>
    [XmlRootAttribute("HotKeys")]
    public class HotKeys
    {
        #region properties
        /// <summary>
        /// Each field starts as Keys.None (0) until it is assigned, so a new instance has no
        /// shortcuts. A Keys value can combine a key code with modifier flags such as Control or
        /// Shift.
        /// </summary>
        Keys m_PlayPause;
        Keys m_Stop;
        Keys m_RewindBackward;
        Keys m_RewindForward;
        Keys m_Accelerate;
        Keys m_Deaccelerate;
        Keys m_PlayFromLeftBm;
        Keys m_PlayFromRightBm;
        Keys m_Ring;
        Keys m_GotoText;

        /// <summary>
        /// XmlIgnore stops the serializer from writing the enum directly. The value is saved
        /// through PlayPause_XmlSurrogate instead, and every other action below uses the same
        /// property and surrogate pairing.
        /// </summary>
        [XmlIgnore]
        public Keys PlayPause
        {
            get { return m_PlayPause; }
            set { m_PlayPause = value; }
        }
        [XmlIgnore]
        public Keys Stop
        {
            get { return m_Stop; }
            set { m_Stop = value; }
        }
        [XmlIgnore]
        public Keys Accelerate
        {
            get { return m_Accelerate; }
            set { m_Accelerate = value; }
        }
        [XmlIgnore]
        public Keys Deaccelerate
        {
            get { return m_Deaccelerate; }
            set { m_Deaccelerate = value; }
        }
        [XmlIgnore]
        public Keys RewindBackward
        {
            get { return m_RewindBackward; }
            set { m_RewindBackward = value; }
        }
        [XmlIgnore]
        public Keys RewindForward
        {
            get { return m_RewindForward; }
            set { m_RewindForward = value; }
        }
        [XmlIgnore]
        public Keys PlayFromLeftBm
        {
            get { return m_PlayFromLeftBm; }
            set { m_PlayFromLeftBm = value; }
        }
        [XmlIgnore]
        public Keys PlayFromRightBm
        {
            get { return m_PlayFromRightBm; }
            set { m_PlayFromRightBm = value; }
        }
        [XmlIgnore]
        public Keys Ring
        {
            get { return m_Ring; }
            set { m_Ring = value; }
        }
        [XmlIgnore]
        public Keys GotoText
        {
            get { return m_GotoText; }
            set { m_GotoText = value; }
        }

        #region XmlSurrogate
        /// <summary>
        /// XmlSurrogate members 
        /// use surrogates because Keys enum module is invalid to be serialized
        /// </summary>
        [XmlElement("PlayPause")]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        [System.ComponentModel.Browsable(false)]
        public string PlayPause_XmlSurrogate
        {
            // XmlSerializer calls this getter when writing the file. For example, Keys.Control |
            // Keys.P is written as the converter's text form, Ctrl+P, not as a number.
            get { return KeysToString(m_PlayPause); }

            // XmlSerializer calls this setter when reading. Text that cannot be parsed becomes
            // Keys.None instead of throwing, so a bad element clears this shortcut without any
            // error.
            set { m_PlayPause = KeysFromString(value); }
        }
        /// <summary>
        /// The XmlElement name is the key used in saved files. If it is renamed, files written
        /// earlier no longer match it, and Stop is left at Keys.None after loading.
        /// </summary>
        [XmlElement("Stop")]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        [System.ComponentModel.Browsable(false)]
        public string Stop_XmlSurrogate
        {
            get { return KeysToString(m_Stop); }
            set { m_Stop = KeysFromString(value); }
        }
        [XmlElement("Accelerate")]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        [System.ComponentModel.Browsable(false)]
        public string Accelerate_XmlSurrogate
        {
            get { return KeysToString(m_Accelerate); }
            set { m_Accelerate = KeysFromString(value); }
        }
        [XmlElement("Deaccelerate")]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        [System.ComponentModel.Browsable(false)]
        public string Deaccelerate_XmlSurrogate
        {
            get { return KeysToString(m_Deaccelerate); }
            set { m_Deaccelerate = KeysFromString(value); }
        }
        [XmlElement("RewindBackward")]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        [System.ComponentModel.Browsable(false)]
        public string RewindBackward_XmlSurrogate
        {
            get { return KeysToString(m_RewindBackward); }
            set { m_RewindBackward = KeysFromString(value); }
        }
        [XmlElement("RewindForward")]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        [System.ComponentModel.Browsable(false)]
        public string RewindForward_XmlSurrogate
        {
            get { return KeysToString(m_RewindForward); }
            set { m_RewindForward = KeysFromString(value); }
        }
        [XmlElement("PlayFromLeftBm")]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        [System.ComponentModel.Browsable(false)]
        public string PlayFromLeftBm_XmlSurrogate
        {
            get { return KeysToString(m_PlayFromLeftBm); }
            set { m_PlayFromLeftBm = KeysFromString(value); }
        }
        [XmlElement("PlayFromRightBm")]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        [System.ComponentModel.Browsable(false)]
        public string PlayFromRightBm_XmlSurrogate
        {
            get { return KeysToString(m_PlayFromRightBm); }
            set { m_PlayFromRightBm = KeysFromString(value); }
        }
        [XmlElement("Ring")]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        [System.ComponentModel.Browsable(false)]
        public string Ring_XmlSurrogate
        {
            get { return KeysToString(m_Ring); }
            set { m_Ring = KeysFromString(value); }
        }
        [XmlElement("GotoText")]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        [System.ComponentModel.Browsable(false)]
        public string GotoText_XmlSurrogate
        {
            get { return KeysToString(m_GotoText); }
            set { m_GotoText = KeysFromString(value); }
        }
    #endregion
        #region Keys XML serialization
        /// <summary>
        /// Serializes keys system enum to string value
        /// </summary>
        /// <param name="_keys"></param>
        /// <returns></returns>
        private string KeysToString(Keys _keys)
        {
            // If the converter throws, an empty string is returned, so the element is still
            // written but has no text. Reading that file back passes the empty text to
            // KeysFromString, and the shortcut ends up as Keys.None.
            try
            {
                // A new converter is created on every call, so no converter state is shared
                // between properties or instances.
                KeysConverter keysConverter = new KeysConverter();
                return keysConverter.ConvertToString(_keys);
            }
            catch (Exception)
            {
                return String.Empty;
            }
        }
        /// <summary>
        /// Deserializes string value to keys system enum value
        /// </summary>
        /// <param name="_string"></param>
        /// <returns></returns>
        private Keys KeysFromString(string _string)
        {
            try
            {
                KeysConverter keysConverter = new KeysConverter();
                // ConvertFromString returns an object, and the cast unboxes it to Keys. Empty,
                // null or unparsable text ends as Keys.None, either from the converter itself or
                // from the catch below.
                return (Keys)keysConverter.ConvertFromString(_string);
            }
            catch (Exception)
            {
                return Keys.None;
            }
        }
        #endregion
        #endregion
        #region constructors
        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to create the object before it
        /// sets the surrogates. All shortcuts start as Keys.None.
        /// </summary>
        public HotKeys()
        { }
        /// <summary>
        /// Copies the fields directly, without going through the surrogates, so no text conversion
        /// happens. Keys is a value type, so the copy does not change when _in changes. Passing a
        /// null _in throws NullReferenceException. A new shortcut needs a field, a property, a
        /// surrogate and a line here, or copies will silently drop it.
        /// </summary>
        public HotKeys(HotKeys _in)
        {
            m_RewindBackward = _in.m_RewindBackward;
            m_RewindForward = _in.m_RewindForward;
            m_PlayPause = _in.m_PlayPause;
            m_Stop = _in.m_Stop;
            m_Accelerate = _in.m_Accelerate;
            m_Deaccelerate = _in.m_Deaccelerate;
            m_PlayFromLeftBm = _in.m_PlayFromLeftBm;
            m_PlayFromRightBm = _in.m_PlayFromRightBm;
            m_GotoText = _in.m_GotoText;
            m_Ring = _in.m_Ring;
        }
        #endregion
    }
}
