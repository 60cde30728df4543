using System;

namespace RALMEFEN.Utils
{
	/// <summary>
	/// Writes one message at a level; the format is applied only when arguments are given.
	/// </summary>
	public interface IMessageLogger
	{
		void Debug(String _format, params Object[] _params);
		void Information(String _format, params Object[] _params);
		void Warning(String _format, params Object[] _params);
		void Error(String _format, params Object[] _params);
	}

	/// <summary>
	/// A logger whose next message can carry an exception: Log.Instance.Exception(ex).Error(...).
	/// </summary>
	public interface ILogTool : IMessageLogger
	{
		IMessageLogger Exception(Exception _ex);
	}
}
