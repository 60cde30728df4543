/*
 * Static logging front end for the activation classes. Each reporting method first hands the
 * unformatted format string and arguments to any AddTextToLog subscribers, then writes the same
 * text through one log4net logger at a matching level. Threshold converts between the three-value
 * LogLevel enum and the threshold of the log4net repository.
 */
using System;
using System.Diagnostics;
using log4net.Core;

using log4net.Appender;
using log4net;
using log4net.Repository.Hierarchy;
namespace EMSWrapper
{
   public class Logger
   {
       /// <summary>
       /// Subscribers get the raw format string and argument array, not formatted text, and are
       /// called before the file logger.
       /// </summary>
       public delegate void AddTextToLogEvent(string _format, params object[] _args);
       public static event AddTextToLogEvent AddTextToLog = null;
       private static readonly log4net.ILog m_fileLogger = log4net.LogManager.GetLogger
                                                               (typeof(Logger));
       public enum LogLevel { 
         Debug, Info, Error
      }

      /// <summary>
      /// Maps each LogLevel to the log4net level of the same name; any other value becomes Info.
      /// </summary>
      public static log4net.Core.Level GetLog4NetLevel(LogLevel _logLevel) {

         switch(_logLevel){
            case LogLevel.Debug : return log4net.Core.Level.Debug;
            case LogLevel.Error : return log4net.Core.Level.Error;
            case LogLevel.Info  : return log4net.Core.Level.Info;
            default:
               return log4net.Core.Level.Info;
         }
      }
      /// <summary>
      /// Reverse mapping; log4net levels without a LogLevel counterpart, such as Warn or Fatal,
      /// read as Info.
      /// </summary>
      public static LogLevel GetLogLevel(log4net.Core.Level _level)
      {
         if (_level == log4net.Core.Level.Debug)
         {
            return LogLevel.Debug;
         }
         if (_level == log4net.Core.Level.Info)
         {
            return LogLevel.Info;
         }
         if (_level == log4net.Core.Level.Error)
         {
            return LogLevel.Error;
         }
         return LogLevel.Info;
      }
      // Log Level
      public static LogLevel Threshold
      {
         get
         {
            // Reads and writes the threshold of the whole repository the logger belongs to, so it
            // filters every logger there, not only this one.
            return GetLogLevel(m_fileLogger.Logger.Repository.Threshold);
         }
         set
         {
            m_fileLogger.Logger.Repository.Threshold = GetLog4NetLevel(value);
         }
      }

      public static void Open(String _cfgLog)
      {
      }

      public static bool IsOpen
      {
         get {
            // Only checks that the static logger instance exists.
            return m_fileLogger != null;
         }
      }

      public static void Close()
      {
      }
      // report items
      public static void Fatal(String _format, params Object[] _args)
      {
         if (Logger.AddTextToLog != null)
         {
            Logger.AddTextToLog(_format, _args);
         }
         if (IsOpen)
            m_fileLogger.FatalFormat(_format, _args);

      }
      public static void Debug(String _format, params Object[] _args)
      {
         if (Logger.AddTextToLog != null)
         {
            Logger.AddTextToLog(_format, _args);
         }
         if(IsOpen)
            m_fileLogger.DebugFormat(_format, _args);
      }
      /// <summary>
      /// Writes at log4net's Error level; Fatal, Debug, Info and Warning use the levels matching
      /// their names.
      /// </summary>
      public static void Exception(String _format, params Object[] _args)
      {
         if (Logger.AddTextToLog != null)
         {
            Logger.AddTextToLog(_format, _args);
         }
         if (IsOpen)
            m_fileLogger.ErrorFormat(_format, _args);
      }
      public static void Info(String _format, params Object[] _args)
      {
         if (Logger.AddTextToLog != null)
         {
            Logger.AddTextToLog(_format, _args);
         }
         if (IsOpen)
            m_fileLogger.InfoFormat(_format, _args);
      }
      public static void Warning(String _format, params Object[] _args)
      {
         if (Logger.AddTextToLog != null)
         {
            Logger.AddTextToLog(_format, _args);
         }
         if (IsOpen)
            m_fileLogger.WarnFormat(_format, _args);
      }

   }
}
