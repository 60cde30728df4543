/*
 * Edits a file path property through a modal open-file dialog that uses the localized
 * FileFilterAll filter and starts at the current value. The chosen path replaces the value only
 * when the dialog closes with OK. Read-only properties get no editor button, and without a
 * context, instance, provider or editor service the value passes through unchanged.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.Windows.Forms;

namespace Configurator
{
	/// <summary>
	/// Редактор путей к файлам
	/// </summary>
	public class FileEditor : UITypeEditor
	{
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			foreach (Attribute attr in context.PropertyDescriptor.Attributes)
			{
				if (attr == ReadOnlyAttribute.Yes)
				{
					return UITypeEditorEditStyle.None;
				}
			}
			return UITypeEditorEditStyle.Modal;
		}
		
		IWindowsFormsEditorService edSvc = null;
		
		public override Object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			if (context != null && context.Instance != null && provider != null)
			{
				edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
				if (edSvc != null) {
					OpenFileDialog ofd = new OpenFileDialog();
					ofd.Filter = ResLoader.LoadString("FileFilterAll");
					ofd.FileName = value as string;
					if (ofd.ShowDialog() == DialogResult.OK) {
						value = ofd.FileName;
					}
				}
			}
			return value;
		}
	}
}
