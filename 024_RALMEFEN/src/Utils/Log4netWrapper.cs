using System.IO;
using System.Windows.Forms;
using log4net;

namespace RALMEFEN.Utils
{
    /// <summary>
    /// LocalApp logging.
    /// </summary>
    public class Log4netWrapper
    {
        /// <summary>
        /// Exe-file name.
        /// </summary>
        public static string ApplicationName
        {
            // Every caller in a process shares one logger named after the executable. For example,
            // "Agent.EXE" gives "agent".
            get { return Path.GetFileNameWithoutExtension(Application.ExecutablePath).ToLower(); }
        }

        /// <summary>
        /// Gets logger for application.
        /// </summary>
        /// <returns></returns>
        public static ILog GetLogger()
        {
            return LogManager.GetLogger(ApplicationName);
        }
    }
}
