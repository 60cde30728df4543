/*
 * Turns an error tag into a localized message through ResStringLoader and shows it in a modal
 * FormError dialog. If asked, it first writes "message : details" to the log4net logger at Error
 * level. The public overloads differ only in where the tag and details come from and whether
 * logging happens. All of them go through _Show except LogError, which logs with the exception
 * attached and shows nothing.
 */
using System;
using NetUIResources;
using log4net;
using LogLib;

namespace ErrorsHandling
{
	public class Errors
	{
		private static readonly ILog Log = Logger.GetLogger();

		/// <summary>
		/// Each member's name is used as the resource tag, so Modules.ModulesDb loads the string
		/// "ModulesDb"; renaming a member changes which text is found.
		/// </summary>
		public enum Modules
		{
			ModulesDb,
			ModulesSb,
			ModulesVoIP,
			ModulesPlayer,
			ModulesRights,
			ModulesMain,
			ModulesConverter,
			ModulesConnectionError,
			ModulesRuntimeError,
			ModulesRemotepanel
		}

		private Errors ()
		{
		}
		/// <summary>
		/// ShowDialog blocks until the user closes the form, so callers continue only after that.
		/// </summary>
		private static void _Show(string errorTag, string details, bool log)
		{
			string message = ResStringLoader.LoadString(errorTag);

			if(log == true)
			{
				Log.Error(message + " : " + details);
			}

			FormError d = new FormError();

			d.Details = details;
			d.Error = message;

			d.ShowDialog();
		}

		private static void _LogError(string errorTag, string details, Exception ex)
		{
			string message = ResStringLoader.LoadString(errorTag);

			Log.Error(message + " : " + details, ex);
		}


		public static void Show(Modules module ,string details)
		{
			_Show(module.ToString(), details, false);
		}

		public static void LogAndShow(Modules module , string details)
		{
			_Show(module.ToString(), details, true);
		}

		public static void LogAndShow(Modules module, Exception ex)
		{
			_Show(module.ToString(), ex.ToString(), true);
		}

		public static void LogError(string errorTag, string details, Exception ex)
		{
			_LogError (errorTag, details, ex);
		}

		public static void LogAndShow(string errorTag , string details)
		{		
			_Show(errorTag,details, true);
		}

		public static void LogAndShow(string errorTag)
		{
			_Show (errorTag, "", true);
		}

		public static void LogAndShow(string errorTag , Exception exeption)
		{
			_Show(errorTag, exeption.ToString (), true);
		}

		public static void Show(string errorTag , string details)
		{
			_Show(errorTag, details, false);
		}

		public static void Show(string errorTag , Exception exeption)
		{
			_Show(errorTag,exeption.ToString() , false);
		}
	
		/// <summary>
		/// Returns the number, line and procedure of a SqlException as one string, or null for any
		/// other exception type or a null argument.
		/// </summary>
		public static string FormatSqlException(Exception e)
		{
			System.Data.SqlClient.SqlException sqlException = e as System.Data.SqlClient.SqlException;
			if (sqlException != null)
			{
				return string.Format("SqlException(Number={0}, LineNumber={1}, Procedure='{2}')", sqlException.Number, sqlException.LineNumber, sqlException.Procedure);
			}
			return null;
		}
	}
}
