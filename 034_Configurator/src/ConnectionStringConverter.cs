/*
 * Shows an encrypted connection string in the grid as [server].[database], for example
 * [SRV].[Base]. It shows an empty string when either part is missing after ConnectionString.Parse,
 * and other conversions use the base TypeConverter.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

namespace Configurator
{
	public class ConnectionStringConverter : TypeConverter
	{
		public override object ConvertTo
			(ITypeDescriptorContext context, CultureInfo culture, Object value, Type destType)
		{
			if (destType == typeof(string) && value is string)
			{
				ConnectionString connstr = ConnectionString.Parse(value as string);

				if (connstr.Server == null || connstr.Server == "" ||
				    connstr.Database == null || connstr.Database == "")
				{
					return "";
				}
				return String.Format("[{0}].[{1}]", connstr.Server, connstr.Database);
			}

			return base.ConvertTo(context, culture, value, destType);
		}
	}
}
