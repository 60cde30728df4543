/*
 * Implements the logging adapter with both Print overloads empty, so every message and exception
 * passed in is discarded.
 */
namespace OscillogramBuilder {
	using System;

	class VoidLogger : ILoggingAdapter {
		#region ILoggingAdapter Members

		public void Print(ErrorLevel _errLevel, Exception _ex, string _formattedMsg, params object[] _formatParams) {
		}

		public void Print(ErrorLevel _errLevel, string _formattedMsg, params object[] _formatParams) {
		}

		#endregion
	} // end of VoidLogger
}
