// Stand-in for the Infragistics WinForms library (not served by any registry): the shared
// Infragistics.Win types the tree uses — appearances, font data, value lists and style enums.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win
{
    public enum UIElementButtonStyle { Default, Button3D, Office2007RibbonButton, VisualStudio2005Button, VisualStudio6Button, WindowsVistaButton, WindowsXPCommand, WindowsXPSpinner }
    public enum DropDownStyle { Default, DropDown, DropDownList }
    public enum EmbeddableElementDisplayStyle { Default, Standard, OfficeXP }
    public enum UIElementBorderStyle { Default, None, Solid }
    public enum EditCheckStyle { Default, Check, Button, Switch }
    public enum HAlign { Default, Left, Center, Right }
    public enum VAlign { Default, Top, Middle, Bottom }
    public enum ButtonDisplayStyle { OnMouseEnter, Always, Never }

    /// <summary>
    /// Colours, cursor, images, text alignment and font of a control; the control owning it
    /// applies it again whenever one of these changes.
    /// </summary>
    public class Appearance
    {
        private Color _BackColor = Color.Empty;
        private Cursor _Cursor;
        private object _Image;
        private Image _ImageBackground;
        private HAlign _TextHAlign;
        private VAlign _TextVAlign;

        public Appearance()
        {
            FontData = new FontData(OnChanged);
        }

        internal event EventHandler Changed;

        public Color BackColor { get { return _BackColor; } set { _BackColor = value; OnChanged(); } }
        public Cursor Cursor { get { return _Cursor; } set { _Cursor = value; OnChanged(); } }
        public object Image { get { return _Image; } set { _Image = value; OnChanged(); } }
        public Image ImageBackground { get { return _ImageBackground; } set { _ImageBackground = value; OnChanged(); } }
        public HAlign TextHAlign { get { return _TextHAlign; } set { _TextHAlign = value; OnChanged(); } }
        public VAlign TextVAlign { get { return _TextVAlign; } set { _TextVAlign = value; OnChanged(); } }
        public FontData FontData { get; private set; }

        private void OnChanged()
        {
            if (Changed != null)
                Changed(this, EventArgs.Empty);
        }

        internal void ApplyTo(Control control)
        {
            if (!_BackColor.IsEmpty)
                control.BackColor = _BackColor;
            if (_Cursor != null)
                control.Cursor = _Cursor;
            if (_ImageBackground != null)
                control.BackgroundImage = _ImageBackground;
            Font font = FontData.ToFont(control.Font);
            if (font != control.Font)
                control.Font = font;
        }

        /// <summary>The given alignment with the row and column this appearance sets.</summary>
        internal ContentAlignment Align(ContentAlignment current)
        {
            int bit = (int)Math.Round(Math.Log((int)current, 2));
            int column = _TextHAlign == HAlign.Default ? bit % 4 : (int)_TextHAlign - 1;
            int row = _TextVAlign == VAlign.Default ? bit / 4 : (int)_TextVAlign - 1;
            return (ContentAlignment)(1 << (column + 4 * row));
        }
    }

    /// <summary>Font parts set one by one; "True"/"False" switch a style, anything else keeps it.</summary>
    public class FontData
    {
        private readonly Action _Changed;
        private string _Name, _Bold, _Italic, _Strikeout, _Underline;
        private float _SizeInPoints;

        internal FontData(Action changed)
        {
            _Changed = changed;
        }

        public string Name { get { return _Name; } set { _Name = value; _Changed(); } }
        public float SizeInPoints { get { return _SizeInPoints; } set { _SizeInPoints = value; _Changed(); } }
        public string BoldAsString { get { return _Bold; } set { _Bold = value; _Changed(); } }
        public string ItalicAsString { get { return _Italic; } set { _Italic = value; _Changed(); } }
        public string StrikeoutAsString { get { return _Strikeout; } set { _Strikeout = value; _Changed(); } }
        public string UnderlineAsString { get { return _Underline; } set { _Underline = value; _Changed(); } }

        internal Font ToFont(Font font)
        {
            FontStyle style = Switch(Switch(Switch(Switch(font.Style, _Bold, FontStyle.Bold), _Italic, FontStyle.Italic), _Strikeout, FontStyle.Strikeout), _Underline, FontStyle.Underline);
            string name = string.IsNullOrEmpty(_Name) ? font.Name : _Name;
            float size = _SizeInPoints > 0 ? _SizeInPoints : font.SizeInPoints;
            if (name == font.Name && size == font.SizeInPoints && style == font.Style)
                return font;
            return new Font(name, size, style, GraphicsUnit.Point);
        }

        private static FontStyle Switch(FontStyle style, string value, FontStyle bit)
        {
            bool on;
            if (!bool.TryParse(value, out on))
                return style;
            return on ? style | bit : style & ~bit;
        }
    }

    /// <summary>A data value with the text shown for it.</summary>
    public class ValueListItem
    {
        public ValueListItem()
        {
        }

        public ValueListItem(object dataValue, string displayText)
        {
            DataValue = dataValue;
            DisplayText = displayText;
        }

        public object DataValue { get; set; }
        public string DisplayText { get; set; }

        public override string ToString()
        {
            return DisplayText ?? Convert.ToString(DataValue);
        }
    }

    /// <summary>
    /// The items of a combo or option set; each change is mirrored into the list the control
    /// shows, or reported to the control.
    /// </summary>
    public class ValueListItemsCollection : Collection<ValueListItem>
    {
        private readonly IList _Target;
        private readonly Action _Changed;

        internal ValueListItemsCollection(IList target, Action changed)
        {
            _Target = target;
            _Changed = changed;
        }

        public new void Add(ValueListItem item)
        {
            base.Add(item);
        }

        public ValueListItem Add(object dataValue)
        {
            return Add(dataValue, Convert.ToString(dataValue));
        }

        public ValueListItem Add(object dataValue, string displayText)
        {
            ValueListItem item = new ValueListItem(dataValue, displayText);
            base.Add(item);
            return item;
        }

        public void AddRange(ValueListItem[] items)
        {
            foreach (ValueListItem item in items)
                base.Add(item);
        }

        internal int IndexOfValue(object dataValue)
        {
            for (int i = 0; i < Count; i++)
                if (Equals(this[i].DataValue, dataValue))
                    return i;
            return -1;
        }

        protected override void InsertItem(int index, ValueListItem item)
        {
            base.InsertItem(index, item);
            if (_Target != null) _Target.Insert(index, item);
            if (_Changed != null) _Changed();
        }

        protected override void SetItem(int index, ValueListItem item)
        {
            base.SetItem(index, item);
            if (_Target != null) _Target[index] = item;
            if (_Changed != null) _Changed();
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            if (_Target != null) _Target.RemoveAt(index);
            if (_Changed != null) _Changed();
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            if (_Target != null) _Target.Clear();
            if (_Changed != null) _Changed();
        }
    }
}

namespace Infragistics.Win.IGControls
{
    /// <summary>The list box of the Infragistics controls: a standard ListBox.</summary>
    public class IGListBox : ListBox
    {
    }
}
