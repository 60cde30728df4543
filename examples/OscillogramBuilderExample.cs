/*
 * Shows a WAV in an OscillogramBox on a form; a generated stereo WAV is written when no path is
 * given. Signals load in Shown, timed by PerfCounter, and unload on FormClosing. A timer then
 * drives the box: the first tick zooms in, the second moves the view and cursor, and the third
 * closes the form.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using OscillogramBuilder.OscilloBox;
using PcmDataProviders;

namespace Examples
{
    /// <summary>OscillogramBuilder: show the waveform of a WAV in an OscillogramBox (a stereo WAV is written when none is given), with a text label, its build timed by a PerfCounter; zoom in, move the cursor, pan, then close.</summary>
    public static class OscillogramBuilderExample
    {
        public static void Run(string[] args)
        {
            var path = args.Length > 0 ? args[0] : PcmDataProvidersExample.WriteStereoWav(Path.Combine(Path.GetTempPath(), "oscillogrambuilder-example.wav"), 3);
            using (var provider = new WaveFileLibDataProvider(path))
            using (var form = new Form { Text = Path.GetFileName(path), ClientSize = new Size(640, 240) })
            using (var box = new OscillogramBox { Dock = DockStyle.Fill, PhonogramLabelVisible = false })
            using (var timer = new Timer { Interval = 700 })
            {
                form.Controls.Add(box);
                box.OnPositionChangeEnd += (from, to) => Console.WriteLine("cursor moved {0:0.00} s -> {1:0.00} s", from, to);
                // The handler ignores its arguments and reads the view back from the box, so it
                // prints the state after the scroll.
                box.OnOscillgramScrolled += (from, to) => Console.WriteLine("view scrolled, now {0:0.00} s from {1:0.00} s", box.SecondsToShow, box.StartSecond);
                int step = 0;
                timer.Tick += (s, e) =>
                {
                    // step++ advances one case per 700 ms tick; from the third tick on, default
                    // stops the timer before closing the form.
                    switch (step++)
                    {
                        case 0:
                            Console.WriteLine("{0}: {1} channel(s), {2:0.00} s shown of {3:0.00} s, cursor at {4:0.00} s",
                                provider.SourceName, provider.Channels, box.SecondsToShow, box.FullDuration, box.CursorPosInSeconds);
                            box.ChangeScale(4, ZoomKind.StaticCursor);
                            Console.WriteLine("zoomed in: {0:0.00} s from {1:0.00} s", box.SecondsToShow, box.StartSecond);
                            break;
                        case 1:
                            box.ShowOscillogram(0.5, box.SecondsToShow);
                            box.CursorPosInSeconds = 0.8;
                            Console.WriteLine("shown from 0.50 s, cursor at {0:0.00} s", box.CursorPosInSeconds);
                            break;
                        default:
                            timer.Stop();
                            form.Close();
                            break;
                    }
                };
                form.Shown += (s, e) =>
                {
                    // One label across both channels in orange at alpha 96 of 255, carried to the
                    // box inside the phonogram descriptor.
                    var label = new TextLabel(Guid.NewGuid(), "фрагмент", 1.0, 0.5, ChannelsEnum.Both, Color.FromArgb(96, Color.Orange), new TextTags("пример"));
                    var phonogram = new PhonogramDescriptor(provider, 0, new[] { Color.DarkGreen, Color.DarkBlue }, new System.Collections.Generic.List<TextLabel> { label });
                    // The counter brackets only LoadSignals, and its duration is printed as
                    // microseconds.
                    var counter = OscillogramBuilder.PerfCounter.Create();
                    box.LoadSignals(new[] { new PhonogramDescriptorCollection(new[] { phonogram }, Color.White, null, 1) });
                    Console.WriteLine("oscillogram built in {0} µs", counter.GetDuration());
                    // The timer starts only after LoadSignals returns, so no tick runs against an
                    // empty box.
                    timer.Start();
                };
                // UnloadSignals runs on closing, before the using blocks dispose the box and the
                // provider.
                form.FormClosing += (s, e) => box.UnloadSignals();
                Application.Run(form);
            }
        }
    }
}
