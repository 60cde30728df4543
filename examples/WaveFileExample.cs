using System;
using System.Linq;
using SYS.WaveFile;

namespace Examples
{
    /// <summary>WaveFile (SYS.WaveFile): the format of a template, or the template of a format; a native wave file object with no file open.</summary>
    public static class WaveFileExample
    {
        /// <summary>args: [template name | rate bits channels]; with none, every template.</summary>
        public static void Run(string[] args)
        {
            if (args.Length >= 3)
            {
                var format = new WaveFormat { wFormatTag = 1, nSamplesPerSec = int.Parse(args[0]), wBitsPerSample = short.Parse(args[1]), nChannels = short.Parse(args[2]) };
                Console.WriteLine("PCM {0} Hz, {1} bit, {2} channel(s): template {3}", args[0], args[1], args[2], format.WaveTemplate);
            }
            else
            {
                var templates = args.Length > 0 ? new[] { (WaveFormatTemplates)Enum.Parse(typeof(WaveFormatTemplates), args[0]) }
                    : Enum.GetValues(typeof(WaveFormatTemplates)).Cast<WaveFormatTemplates>().ToArray();
                foreach (var template in templates)
                {
                    var format = new WaveFormat { WaveTemplate = template };
                    Console.WriteLine("{0}: tag {1}, {2} Hz, {3} bit, {4} channel(s), block {5}, {6} bytes/s", template, format.wFormatTag,
                        format.nSamplesPerSec, format.wBitsPerSample, format.nChannels, format.nBlockAlign, format.nAvgBytesPerSec);
                }
            }
            using (var file = new WaveFile())
            {
                Console.WriteLine("wave file object: size {0}", file.GetSize());
                try
                {
                    file.ResetFile();
                }
                catch (Exception e)
                {
                    Console.WriteLine("reset: " + e.Message);
                }
                file.Close();
            }
        }
    }
}
