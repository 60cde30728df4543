/*
 * Drop-down editor that edits an integer in an UltraNumericEditor limited to the range given at
 * construction.
 */
using System;
using System.Drawing.Design;
using System.ComponentModel;
using System.Windows.Forms.Design;
using System.Windows.Forms;
using Infragistics.Win.UltraWinEditors;

namespace PropertyGridUtils
{
	public class SbNumericEditor : UITypeEditor
	{
		private int _Minimum;
		private int _Maximum;

		public SbNumericEditor(int minimum, int maximum)
		{
			_Minimum = minimum;
			_Maximum = maximum;
		}
	
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			// A drop-down is offered only when there is a context with an instance being edited;
			// otherwise the base style applies.
			if (context != null && context.Instance != null)
				return UITypeEditorEditStyle.DropDown;

			return base.GetEditStyle(context);
		}

		private UltraNumericEditor ui = null;

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider sp, object value)
		{	
			IWindowsFormsEditorService service = (IWindowsFormsEditorService)sp.GetService(typeof(IWindowsFormsEditorService));
			if (service == null)
			{	
				// With no editor service the value comes back unchanged.
				return value;
			}
			// The control is built once and reused, so its range stays fixed from the first edit.
			if (ui == null)
			{	
				ui = new UltraNumericEditor();
				ui.MinValue = _Minimum;
				ui.MaxValue = _Maximum;
                ui.SpinButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.Always;
			}
			if (value != null)
			{	
				// The value must be a boxed int; null starts the control at its minimum.
				ui.Value = (int)value;

			}
			else
			{	
				ui.Value = ui.MinValue;
			}
			// DropDownControl returns only after the drop-down closes, so the value read next is
			// the user's final choice.
			service.DropDownControl(ui);
			return ui.Value;
		}

	}
}
