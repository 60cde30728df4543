// Stand-in for the Infragistics WinForms library (not served by any registry): buttons, labels
// and group boxes of Infragistics.Win.Misc on the standard WinForms controls.
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Infragistics.Win.Misc
{
    /// <summary>
    /// A Button (so a form takes it as AcceptButton/CancelButton) that shows its appearance, the
    /// hot-track appearance while the mouse is over it and the pressed one while it is held.
    /// </summary>
    public class UltraButton : Button
    {
        private Appearance _Appearance = new Appearance();
        private Appearance _HotTrackAppearance = new Appearance();
        private Appearance _PressedAppearance = new Appearance();
        private bool _Hot, _Pressed;

        public UltraButton()
        {
            _Appearance.Changed += OnAppearanceChanged;
            _HotTrackAppearance.Changed += OnAppearanceChanged;
            _PressedAppearance.Changed += OnAppearanceChanged;
        }

        public Appearance Appearance { get { return _Appearance; } set { _Appearance = Swap(_Appearance, value); } }
        public Appearance HotTrackAppearance { get { return _HotTrackAppearance; } set { _HotTrackAppearance = Swap(_HotTrackAppearance, value); } }
        public Appearance PressedAppearance { get { return _PressedAppearance; } set { _PressedAppearance = Swap(_PressedAppearance, value); } }
        public UIElementButtonStyle ButtonStyle { get; set; }
        public bool HotTracking { get; set; }

        private Appearance Swap(Appearance old, Appearance value)
        {
            old.Changed -= OnAppearanceChanged;
            value = value ?? new Appearance();
            value.Changed += OnAppearanceChanged;
            return value;
        }

        private void OnAppearanceChanged(object sender, EventArgs e)
        {
            ApplyAppearance();
        }

        private void ApplyAppearance()
        {
            Appearance state = _Pressed ? _PressedAppearance : (_Hot && HotTracking ? _HotTrackAppearance : null);
            _Appearance.ApplyTo(this);
            TextAlign = _Appearance.Align(TextAlign);
            base.Image = (state != null && state.Image != null ? state.Image : _Appearance.Image) as System.Drawing.Image;
        }

        protected override void OnCreateControl()
        {
            ApplyAppearance();
            base.OnCreateControl();
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            _Hot = true;
            ApplyAppearance();
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            _Hot = false;
            ApplyAppearance();
            base.OnMouseLeave(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            _Pressed = e.Button == MouseButtons.Left;
            ApplyAppearance();
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            _Pressed = false;
            ApplyAppearance();
            base.OnMouseUp(e);
        }
    }

    /// <summary>A Label showing its appearance; a solid inner or outer border draws a frame.</summary>
    public class UltraLabel : Label
    {
        private Appearance _Appearance = new Appearance();
        private UIElementBorderStyle _BorderStyleInner, _BorderStyleOuter;

        public UltraLabel()
        {
            _Appearance.Changed += OnAppearanceChanged;
        }

        public Appearance Appearance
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

        public UIElementBorderStyle BorderStyleInner { get { return _BorderStyleInner; } set { _BorderStyleInner = value; SetBorder(); } }
        public UIElementBorderStyle BorderStyleOuter { get { return _BorderStyleOuter; } set { _BorderStyleOuter = value; SetBorder(); } }

        private void SetBorder()
        {
            BorderStyle = _BorderStyleInner == UIElementBorderStyle.Solid || _BorderStyleOuter == UIElementBorderStyle.Solid
                ? System.Windows.Forms.BorderStyle.FixedSingle : System.Windows.Forms.BorderStyle.None;
        }

        private void OnAppearanceChanged(object sender, EventArgs e)
        {
            _Appearance.ApplyTo(this);
            TextAlign = _Appearance.Align(TextAlign);
            Image = _Appearance.Image as System.Drawing.Image;
        }
    }

    public class UltraGroupBox : GroupBox, ISupportInitialize
    {
        public bool SupportThemes { get; set; }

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
