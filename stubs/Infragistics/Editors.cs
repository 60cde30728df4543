// Stand-in for the Infragistics WinForms library (not served by any registry): the editors of
// Infragistics.Win.UltraWinEditors on the standard WinForms controls.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinEditors
{
    public enum NumericType { Integer, Double, Decimal }

    public delegate void EditorButtonEventHandler(object sender, EditorButtonEventArgs e);

    public class EditorButtonEventArgs : EventArgs
    {
        public EditorButtonEventArgs(EditorButton button)
        {
            Button = button;
        }

        public EditorButton Button { get; private set; }
    }

    /// <summary>A button beside the text of an UltraTextEditor.</summary>
    public class EditorButton
    {
        public string Key { get; set; }
        public string Text { get; set; }
        public UIElementButtonStyle ButtonStyle { get; set; }
    }

    public class EditorButtonsCollection
    {
        private readonly UltraTextEditor _Owner;

        internal EditorButtonsCollection(UltraTextEditor owner)
        {
            _Owner = owner;
        }

        public void Add(EditorButton button)
        {
            _Owner.AddButton(button);
        }
    }

    /// <summary>A TextBox with buttons on its right that raise EditorButtonClick.</summary>
    public class UltraTextEditor : UserControl, ISupportInitialize
    {
        private readonly TextBox _TextBox = new TextBox();

        public UltraTextEditor()
        {
            _TextBox.Dock = DockStyle.Fill;
            _TextBox.TextChanged += delegate { OnTextChanged(EventArgs.Empty); };
            Controls.Add(_TextBox);
            ButtonsRight = new EditorButtonsCollection(this);
        }

        public event EditorButtonEventHandler EditorButtonClick;

        public EditorButtonsCollection ButtonsRight { get; private set; }
        public override string Text { get { return _TextBox.Text; } set { _TextBox.Text = value; } }
        public bool Multiline { get { return _TextBox.Multiline; } set { _TextBox.Multiline = value; } }
        public bool ReadOnly { get { return _TextBox.ReadOnly; } set { _TextBox.ReadOnly = value; } }
        public ScrollBars Scrollbars { get { return _TextBox.ScrollBars; } set { _TextBox.ScrollBars = value; } }
        public int MaxLength { get { return _TextBox.MaxLength; } set { _TextBox.MaxLength = value; } }
        public bool AlwaysInEditMode { get; set; }
        public EmbeddableElementDisplayStyle DisplayStyle { get; set; }

        public new UIElementBorderStyle BorderStyle
        {
            get { return _TextBox.BorderStyle == System.Windows.Forms.BorderStyle.None ? UIElementBorderStyle.None : UIElementBorderStyle.Solid; }
            set { _TextBox.BorderStyle = value == UIElementBorderStyle.None ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.FixedSingle; }
        }

        internal void AddButton(EditorButton button)
        {
            Button control = new Button();
            control.Text = button.Text;
            control.Dock = DockStyle.Right;
            control.Width = 24;
            control.Click += delegate
            {
                if (EditorButtonClick != null)
                    EditorButtonClick(this, new EditorButtonEventArgs(button));
            };
            Controls.Add(control);
        }

        void ISupportInitialize.BeginInit()
        {
            SuspendLayout();
        }

        void ISupportInitialize.EndInit()
        {
            ResumeLayout();
        }
    }

    /// <summary>A ComboBox of ValueListItems; Value is the DataValue of the selected item.</summary>
    public class UltraComboEditor : ComboBox, ISupportInitialize
    {
        public UltraComboEditor()
        {
            Items = new ValueListItemsCollection(base.Items, null);
        }

        public event EventHandler SelectionChanged;

        public new ValueListItemsCollection Items { get; private set; }
        public EmbeddableElementDisplayStyle DisplayStyle { get; set; }
        public UIElementButtonStyle ButtonStyle { get; set; }

        public new DropDownStyle DropDownStyle
        {
            get { return base.DropDownStyle == ComboBoxStyle.DropDownList ? DropDownStyle.DropDownList : DropDownStyle.DropDown; }
            set { base.DropDownStyle = value == DropDownStyle.DropDownList ? ComboBoxStyle.DropDownList : ComboBoxStyle.DropDown; }
        }

        public object Value
        {
            get
            {
                ValueListItem item = SelectedItem as ValueListItem;
                return item == null ? null : item.DataValue;
            }
            set { SelectedIndex = Items.IndexOfValue(value); }
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            if (SelectionChanged != null)
                SelectionChanged(this, e);
        }

        void ISupportInitialize.BeginInit()
        {
            BeginUpdate();
        }

        void ISupportInitialize.EndInit()
        {
            EndUpdate();
        }
    }

    /// <summary>A CheckBox with an appearance; the Button style draws it as a toggle button.</summary>
    public class UltraCheckEditor : CheckBox
    {
        private Appearance _Appearance = new Appearance();
        private EditCheckStyle _Style;

        public UltraCheckEditor()
        {
            _Appearance.Changed += OnAppearanceChanged;
        }

        public new Appearance Appearance
        {
            get { return _Appearance; }
            set
            {
                _Appearance.Changed -= OnAppearanceChanged;
                _Appearance = value ?? new Appearance();
                _Appearance.Changed += OnAppearanceChanged;
                OnAppearanceChanged(this, EventArgs.Empty);
            }
        }

        public EditCheckStyle Style
        {
            get { return _Style; }
            set
            {
                _Style = value;
                base.Appearance = value == EditCheckStyle.Button ? System.Windows.Forms.Appearance.Button : System.Windows.Forms.Appearance.Normal;
            }
        }

        public UIElementButtonStyle ButtonStyle { get; set; }
        public bool UseMnemonics { get { return UseMnemonic; } set { UseMnemonic = value; } }

        private void OnAppearanceChanged(object sender, EventArgs e)
        {
            _Appearance.ApplyTo(this);
            TextAlign = _Appearance.Align(TextAlign);
        }
    }

    /// <summary>
    /// A NumericUpDown whose Value, MinValue and MaxValue are boxed as the NumericType says; the
    /// digits after the point of MaskInput give the decimal places.
    /// </summary>
    public class UltraNumericEditor : NumericUpDown
    {
        private NumericType _NumericType;
        private string _MaskInput;

        public UltraNumericEditor()
        {
            Minimum = int.MinValue;
            Maximum = int.MaxValue;
        }

        public new object Value { get { return Box(base.Value); } set { base.Value = Convert.ToDecimal(value); } }
        public object MinValue { get { return Box(Minimum); } set { Minimum = Convert.ToDecimal(value); } }
        public object MaxValue { get { return Box(Maximum); } set { Maximum = Convert.ToDecimal(value); } }
        public NumericType NumericType { get { return _NumericType; } set { _NumericType = value; SetDecimalPlaces(); } }
        public string MaskInput { get { return _MaskInput; } set { _MaskInput = value; SetDecimalPlaces(); } }
        public string FormatString { get; set; }
        public char PromptChar { get; set; }
        public bool FlatMode { get; set; }
        public ButtonDisplayStyle SpinButtonDisplayStyle { get; set; }
        public EmbeddableElementDisplayStyle DisplayStyle { get; set; }
        public UIElementButtonStyle ButtonStyle { get; set; }

        private object Box(decimal value)
        {
            switch (_NumericType)
            {
                case NumericType.Integer: return (int)value;
                case NumericType.Double: return (double)value;
                default: return value;
            }
        }

        private void SetDecimalPlaces()
        {
            int point = _MaskInput == null ? -1 : _MaskInput.IndexOf('.');
            DecimalPlaces = _NumericType == NumericType.Integer || point < 0 ? 0 : _MaskInput.Length - point - 1;
        }
    }

    /// <summary>
    /// Radio buttons, one per item, from ItemOrigin down, ItemSpacingVertical apart; Value is the
    /// DataValue of the checked one.
    /// </summary>
    public class UltraOptionSet : Panel, ISupportInitialize
    {
        private int _CheckedIndex = -1;
        private Point _ItemOrigin;
        private int _ItemSpacingVertical;
        private Appearance _Appearance = new Appearance();
        private Appearance _ItemAppearance = new Appearance();

        public UltraOptionSet()
        {
            Items = new ValueListItemsCollection(null, Arrange);
        }

        public event EventHandler ValueChanged;

        public ValueListItemsCollection Items { get; private set; }
        public Point ItemOrigin { get { return _ItemOrigin; } set { _ItemOrigin = value; Arrange(); } }
        public int ItemSpacingVertical { get { return _ItemSpacingVertical; } set { _ItemSpacingVertical = value; Arrange(); } }
        public Appearance Appearance { get { return _Appearance; } set { _Appearance = value ?? new Appearance(); _Appearance.ApplyTo(this); } }
        public Appearance ItemAppearance { get { return _ItemAppearance; } set { _ItemAppearance = value ?? new Appearance(); Arrange(); } }

        public new UIElementBorderStyle BorderStyle
        {
            get { return base.BorderStyle == System.Windows.Forms.BorderStyle.None ? UIElementBorderStyle.None : UIElementBorderStyle.Solid; }
            set { base.BorderStyle = value == UIElementBorderStyle.Solid ? System.Windows.Forms.BorderStyle.FixedSingle : System.Windows.Forms.BorderStyle.None; }
        }

        public int CheckedIndex
        {
            get { return _CheckedIndex; }
            set
            {
                if (_CheckedIndex == value)
                    return;
                _CheckedIndex = value;
                foreach (RadioButton radio in Controls)
                    radio.Checked = (int)radio.Tag == value;
                if (ValueChanged != null)
                    ValueChanged(this, EventArgs.Empty);
            }
        }

        public object Value
        {
            get { return _CheckedIndex >= 0 && _CheckedIndex < Items.Count ? Items[_CheckedIndex].DataValue : null; }
            set { CheckedIndex = Items.IndexOfValue(value); }
        }

        private void Arrange()
        {
            while (Controls.Count > 0)
                Controls[0].Dispose();
            int y = _ItemOrigin.Y;
            for (int i = 0; i < Items.Count; i++)
            {
                RadioButton radio = new RadioButton();
                radio.Text = Items[i].ToString();
                radio.Tag = i;
                radio.AutoSize = true;
                radio.Location = new Point(_ItemOrigin.X, y);
                radio.Checked = i == _CheckedIndex;
                _ItemAppearance.ApplyTo(radio);
                radio.CheckedChanged += delegate(object sender, EventArgs e)
                {
                    RadioButton checkedRadio = (RadioButton)sender;
                    if (checkedRadio.Checked)
                        CheckedIndex = (int)checkedRadio.Tag;
                };
                Controls.Add(radio);
                y += radio.PreferredSize.Height + _ItemSpacingVertical;
            }
        }

        void ISupportInitialize.BeginInit()
        {
            SuspendLayout();
        }

        void ISupportInitialize.EndInit()
        {
            ResumeLayout();
        }
    }
}
