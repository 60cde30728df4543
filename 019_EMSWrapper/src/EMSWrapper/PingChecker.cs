/*
 * Estimates how reachable the activation host is by running the system ping command and counting
 * replies. GetPingRatioForEMS takes the host from the pingHost app setting, falling back to a
 * built-in default, and sends four echo requests; PingRatio returns the number of TTL occurrences
 * in the output divided by the number of requests.
 */
using System;
using System.Text;
using System.Diagnostics;
using System.Configuration;

namespace EMSWrapper
{
    public class PingChecker
    {
        public static double GetPingRatioForEMS()
        {
            string url = System.Configuration.ConfigurationManager.AppSettings["pingHost"];
            url = url != null ? url : @"activation.example";
            return PingRatio(url, 4);
        }

        public static double PingRatio (string IpAddr, int nPingAttempts)
        {
            StringBuilder outputBuilder=new StringBuilder();

            // Text that is not a valid host name or IP address gives 0.0 without starting a
            // process.
            if (Uri.CheckHostName(IpAddr) == UriHostNameType.Unknown)
            {
                return 0.0;
            }

            // Redirect standard output so we can read it.
            ProcessStartInfo myPSI = new ProcessStartInfo();
            myPSI.CreateNoWindow = true;
            myPSI.RedirectStandardOutput = true;
            myPSI.RedirectStandardInput = true;
            myPSI.UseShellExecute = false;
            // -n sets the echo count, as in the Windows ping command.
            myPSI.Arguments = "-n " + nPingAttempts.ToString() + " "+ IpAddr;
            myPSI.FileName = @"ping";

            Process procPing = new Process();
            procPing.StartInfo = myPSI;
            procPing.EnableRaisingEvents = true;
            // Lines are appended without separators; only TTL occurrences are counted afterwards,
            // so line breaks are not needed.
            procPing.OutputDataReceived += new DataReceivedEventHandler((sender,args) =>
            {outputBuilder.Append(args.Data);});
            procPing.Start();
            procPing.BeginOutputReadLine();
            // Waits for ping to end, then stops asynchronous reading before the collected text is
            // used.
            procPing.WaitForExit();
            procPing.CancelOutputRead();
            String strPingText = outputBuilder.ToString();

            int startposExample = 0;
            int count = 0;
            while (true)
            {
                // Each successful reply line contains TTL once; the search then resumes three
                // characters later, past the match.
                startposExample = strPingText.IndexOf("TTL", startposExample);
                if (startposExample < 0)
                {
                    // Not found
                    break;
                }
                // Found
                startposExample += 3;
                count++;
            }
            // Example: 4 attempts with 3 TTL lines give 0.75; a timed-out request adds nothing.
            return (double)count / (double)nPingAttempts;
        }
    }
}
