/*
 * Lets a PropertyGrid edit an int in a drop-down slider whose range is fixed when the editor is
 * built. EditValue shows the slider, waits for it to close and returns the slider's value as the
 * new property value.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms.Design;

namespace PropertyGridUtils
{
    /// <summary>
    /// Drop-down editor of an int property with DisplayTrackBarAttribute: a UCTrackBar over the
    /// attribute's range.
    /// </summary>
    public class SbTrackBarEditor : UITypeEditor
    {
        private int _Minimum;
        private int _Maximum;
        private UCTrackBar ui;

        public SbTrackBarEditor(int minimum, int maximum)
        {
            _Minimum = minimum;
            _Maximum = maximum;
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            if (context != null && context.Instance != null)
                return UITypeEditorEditStyle.DropDown;

            return base.GetEditStyle(context);
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider sp, object value)
        {
            IWindowsFormsEditorService service = (IWindowsFormsEditorService)sp.GetService(typeof(IWindowsFormsEditorService));
            if (service == null)
            {
                return value;
            }
            // The slider is made once per editor and reused across edits, so its range is set only
            // here.
            if (ui == null)
            {
                ui = new UCTrackBar();
                ui.Minimum = _Minimum;
                ui.Maximum = _Maximum;
            }
            // A null value starts the slider at the minimum: with the range 10..50 it opens at 10.
            // Any other value must be a boxed int for the cast.
            ui.Value = value != null ? (int)value : _Minimum;
            service.DropDownControl(ui);
            return ui.Value;
        }
    }
}
