/*
 * Edits an encrypted connection string through a modal FormConnectionString dialog, into which the
 * current value is parsed. Only when the dialog closes with OK is the value replaced by the form's
 * settings, re-encrypted by GetConnectionString. Otherwise, or when the context, instance,
 * provider or editor service is missing, the original value comes back unchanged.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.Windows.Forms;

namespace Configurator
{
	/// <summary>
	/// Первая строка работы с редактором
	/// </summary>
	public class ConnectionStringEditor : UITypeEditor
	{
		/// <summary>
		/// One form is created per editor object and reused for every edit, so it keeps whatever
		/// state the previous edit left in it.
		/// </summary>
		private FormConnectionString Form = new FormConnectionString();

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
				if (edSvc != null)
				{
					Form.ConnectionString = ConnectionString.Parse(value as string);
					if (Form.ShowDialog() == DialogResult.OK)
					{
						value = Form.ConnectionString.GetConnectionString();
					}
				}
			}

			return value;
		}
	}
}
