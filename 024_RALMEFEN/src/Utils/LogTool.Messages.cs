/*
 * Each level method of IMessageLogger passes the matching method of m_log to LogMessage, together
 * with the format and its arguments, so all levels share one formatting path.
 */
using System;

namespace RALMEFEN.Utils
{
	public partial class LogTool
	{
		#region IMessageLogger interface

		public void Debug(String _format, params Object[] _params)
		{
			LogMessage(m_log.Debug, _format, _params);
		}

		public void Information(String _format, params Object[] _params)
		{
			LogMessage(m_log.Info, _format, _params);
		}

		public void Warning(String _format, params Object[] _params)
		{
			LogMessage(m_log.Warn, _format, _params);
		}

		public void Error(String _format, params Object[] _params)
		{
			LogMessage(m_log.Error, _format, _params);
		}

		#endregion
	}
}
