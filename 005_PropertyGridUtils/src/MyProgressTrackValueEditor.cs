/*
 * Lets a PropertyGrid edit a MyProgressTrackValue in a drop-down. EditValue builds a new slider
 * control for each edit, gives it the value object and the range in Minimum and Maximum (0 and 100
 * unless set), then waits while the drop-down is open.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms.Design;

namespace PropertyGridUtils
{
    /// <summary>
    /// Drop-down editor of a MyProgressTrackValue: a UCProgressTrackBar whose slider covers
    /// Minimum..Maximum and writes into the value itself.
    /// </summary>
    public class MyProgressTrackValueEditor : UITypeEditor
    {
        private int _Minimum = 0;
        private int _Maximum = 100;

        public int Minimum
        {
            get { return _Minimum; }
            set { _Minimum = value; }
        }

        public int Maximum
        {
            get { return _Maximum; }
            set { _Maximum = value; }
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
                // Without the editor service no drop-down can be shown, so the value comes back
                // untouched.
                return value;
            }
            UCProgressTrackBar ui = new UCProgressTrackBar();
            ui._MyProgressTrackValue = (MyProgressTrackValue)value;
            ui.trackBarValue.Minimum = _Minimum;
            ui.trackBarValue.Maximum = _Maximum;
            service.DropDownControl(ui);
            // The same object comes back, so the drop-down's change shows only through that
            // object's own state.
            return value;
        }
    }
}
