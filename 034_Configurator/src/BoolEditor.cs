/*
 * Lets a property grid edit a Boolean through a drop-down list that holds the same localized
 * captions as BoolConverter, with index 0 meaning false and index 1 meaning true. EditValue shows
 * the list and waits until the drop-down closes. A mouse press on the list closes it through the
 * editor service kept in a field, and the selected index is then read back as the new value.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.Windows.Forms;

namespace Configurator
{
	/// <summary>
	/// Редактор логического типа
	/// </summary>
	public class BoolEditor : UITypeEditor
	{
		/// <summary>
		/// Properties that carry ReadOnlyAttribute.Yes get no drop-down button.
		/// </summary>
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			if (context != null) {
				foreach (Attribute attr in context.PropertyDescriptor.Attributes)
				{
					if (attr == ReadOnlyAttribute.Yes) {
						return UITypeEditorEditStyle.None;
					}
				}
			}
			return UITypeEditorEditStyle.DropDown;
		}
		
		IWindowsFormsEditorService edSvc = null;
		ListBox lb = null;
		
		public override Object EditValue(ITypeDescriptorContext context, IServiceProvider provider, Object value)
		{
			if (context != null && context.Instance != null && provider != null) {
				edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
				if (edSvc != null && value != null) {
					lb = new ListBox();
					lb.BorderStyle = BorderStyle.None;
					lb.MouseDown += new MouseEventHandler(OnMouseDown);
					lb.Items.Add(ResLoader.LoadString("BoolConverter_False"));
					lb.Items.Add(ResLoader.LoadString("BoolConverter_True"));
					// The list shows at most 30 rows. With the two items here it is 2 + 2 ×
					// ItemHeight pixels tall, for example 28 for a 13-pixel row.
					int len = lb.Items.Count > 30 ? 30 : lb.Items.Count;
					lb.Height = 2 + len * lb.ItemHeight;
					lb.SelectedIndex = (bool)value ? 1 : 0;
					
					edSvc.DropDownControl(lb);
					value = lb.SelectedIndex == 1;
				}
			}
			return value;
		}
		
		void OnMouseDown(object sender, MouseEventArgs e)
		{
			if (edSvc != null) {
				edSvc.CloseDropDown();
			}
		}
	}
}
