/*
 * Edits a folder path property through a modal folder browser that is captioned by the localized
 * FolderBrowseDescription resource and opens at the current value. The selected folder replaces
 * the value only when the dialog closes with OK. Read-only properties get no editor button, and
 * without a context, instance, provider or editor service the value passes through unchanged.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.Windows.Forms;

namespace Configurator
{
	/// <summary>
	/// Редактор путей к папкам
	/// </summary>
	public class FolderEditor : UITypeEditor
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
					FolderBrowserDialog fbd = new FolderBrowserDialog();
					fbd.Description = ResLoader.LoadString("FolderBrowseDescription");
					fbd.SelectedPath = value as string;
					if (fbd.ShowDialog() == DialogResult.OK) {
						value = fbd.SelectedPath;
					}
				}
			}
			return value;
		}
	}
}
