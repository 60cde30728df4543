/*
 * Walks through RALMEFEN utilities one after another on the calling thread. It configures LogTool
 * from a log4net console config it writes itself, then writes a one-second WAV inside a LogBlock
 * and reads the header back. Next it takes a SyncRoot lock twice with lock monitoring on and
 * squares three numbers through a JobQueue. Finally it shows the splash and a modal About box that
 * a timer closes, then shuts log4net down.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using RALMEFEN.Controls;
using RALMEFEN.Utils;

namespace Examples
{
    /// <summary>RALMEFEN: log through LogTool with blocks, watch a monitored lock, run jobs through a JobQueue, write and read a WAV, show the splash and the About box.</summary>
    public static class RALMEFENExample
    {
        public static void Run(string[] args)
        {
            var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "ralmefen-example")).FullName;
            var config = Path.Combine(dir, "example.log4net");
            // The root level is DEBUG, so the lock events logged through log.Debug below reach the
            // console.
            File.WriteAllText(config,
                "<log4net><appender name=\"Console\" type=\"log4net.Appender.ConsoleAppender\">" +
                "<layout type=\"log4net.Layout.PatternLayout\"><conversionPattern value=\"%-5level %logger - %message%newline\" /></layout>" +
                "</appender><root><level value=\"DEBUG\" /><appender-ref ref=\"Console\" /></root></log4net>");
            var log = new LogTool("example");
            Console.WriteLine("ConfigureFromFile: " + log.ConfigureFromFile(config, "example"));

            using (var block = LogBlock.Create(log, "WriteWav", "{0}", "tone.wav"))
            {
                var path = Path.Combine(dir, "tone.wav");
                var writer = new WavFileWriter();
                writer.Create(path, 8000, 1);
                // 8000 samples at 2 bytes each, one second at 8000 Hz mono. Sample i goes to bytes
                // 2*i and 2*i+1 in the machine's byte order, with amplitude 8000.
                var audio = new byte[16000];
                for (int i = 0; i < 8000; i++)
                    BitConverter.GetBytes((short)(8000 * Math.Sin(2 * Math.PI * 440 * i / 8000.0))).CopyTo(audio, 2 * i);
                writer.Write(audio);
                writer.Close();
                log.Information("written {0} bytes", new FileInfo(path).Length);

                var reader = new WavFileReader();
                reader.Open(path);
                // The header is read back from the file just closed, and its values are reported
                // as the block's success.
                block.ReportSuccess("{0} Hz, {1} channel(s), {2} data bytes", reader.SampleRate, reader.ChannelsCount, reader.DataLength);
                reader.Close();
            }

            // The handler is set before monitoring is switched on. It is cleared again only after
            // monitoring is off.
            Lock.ProcessLockEvent = e => log.Debug("lock {0} on {1}, depth {2}", e.Event, e.Monitor, e.ReentranceCount);
            Lock.MonitoringEnabled = true;
            var root = new SyncRoot("example");
            // The second Lock is taken while the first is still held on the same thread, so the
            // events show the reentrance depth rising.
            using (root.Lock())
            using (root.Lock()) { }
            Lock.MonitoringEnabled = false;
            Lock.ProcessLockEvent = null;

            var jobs = new JobQueue<int>(100, "example jobs");
            // The count of 3 matches the three jobs enqueued below. Wait returns only after each
            // handler has signalled, so Stop runs with every job done.
            var done = new System.Threading.CountdownEvent(3);
            jobs.OnJobArrived += n =>
            {
                // The worker's thread name and native id can be compared with the native id of the
                // queuing thread printed below.
                Console.WriteLine("job {0}: {0} * {0} = {1} on thread '{2}' (native id {3})", n, n * n,
                    System.Threading.Thread.CurrentThread.Name, ThreadClass.GetCurrentNativeThreadId());
                done.Signal();
            };
            jobs.Start();
            Console.WriteLine("queued from native thread {0}", ThreadClass.GetCurrentNativeThreadId());
            foreach (var n in new[] { 2, 3, 4 })
                jobs.Enqueue(n);
            done.Wait();
            jobs.Stop();

            RALMEFEN.Splash.Splash.Instance.ShowTime = 500;
            using (var splasher = new RALMEFEN.Splash.Splasher(form => form.Text = "RALMEFEN"))
            {
                splasher.SetSplashMessage("Загрузка...");
                splasher.SetVersion("1.0");
                System.Threading.Thread.Sleep(300);
                log.Information("splash shown");
            }
            System.Threading.Thread.Sleep(1000);

            using (var about = new frmAbout())
            using (var timer = new Timer { Interval = 1000 })
            {
                // A blank 200x120 bitmap serves as the product image.
                about.ProductSubName = "Пример";
                about.ProductImage = new Bitmap(200, 120);
                timer.Tick += (s, e) => about.Close();
                // The timer starts only once the dialog is shown, so the box stays up about 1 s.
                // ShowDialog blocks until Tick closes it.
                about.Shown += (s, e) => { log.Information("About box: {0}x{1}, version {2}", about.Width, about.Height, about.VersionText); timer.Start(); };
                about.ShowDialog();
            }
            log4net.LogManager.Shutdown();
        }
    }
}
