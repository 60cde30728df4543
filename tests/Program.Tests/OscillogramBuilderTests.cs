using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using OscillogramBuilder;
using OscillogramBuilder.OscilloBox;
using Xunit;

public class OscillogramBuilderTests
{
    /// <summary>Two seconds of interleaved stereo at 8 kHz: a loud tone left, a quiet one right.</summary>
    class StereoTone : IPcmDataProvider
    {
        readonly short[] m_data = new short[2 * 16000];
        int m_pos;
        public StereoTone()
        {
            for (int i = 0; i < 16000; i++)
            {
                m_data[2 * i] = (short)(20000 * Math.Sin(2 * Math.PI * 200 * i / 8000.0));
                m_data[2 * i + 1] = (short)(5000 * Math.Sin(2 * Math.PI * 300 * i / 8000.0));
            }
        }
        public bool InitSuccessfully => true;
        public string ErrorDescription => "";
        public void SetPosition(int _sampleIndex) => m_pos = _sampleIndex;
        public int GetData(short[] _targetBuff, int _startIndex, int _toReadSamples)
        {
            // The count is clamped to what is left, so a read at or past the end returns 0, never
            // a negative count.
            int count = Math.Max(0, Math.Min(_toReadSamples, SamplesPerChannel - m_pos));
            // Positions count stereo frames, so array offsets are doubled for the interleaved
            // buffer.
            Array.Copy(m_data, 2 * m_pos, _targetBuff, 2 * _startIndex, 2 * count);
            m_pos += count;
            return count;
        }
        public byte Channels => 2;
        public int SamplesPerChannel => 16000;
        public int SampleRate => 8000;
        public double Duration => 2.0;
        public string SourceName => "tone";
    }

    class Box : OscillogramBox
    {
        public void Mouse(string what, MouseButtons button, int x, int delta = 0)
        {
            // y = 60 lies inside the left channel's band below the timeline.
            var e = new MouseEventArgs(button, 1, x, 60, delta);
            if (what == "down") OnMouseDown(e);
            else if (what == "move") OnMouseMove(e);
            else if (what == "up") OnMouseUp(e);
            else OnMouseWheel(e);
        }

        public Bitmap Draw()
        {
            var bmp = new Bitmap(ClientSize.Width, ClientSize.Height);
            using (var g = Graphics.FromImage(bmp))
                OnPaint(new PaintEventArgs(g, ClientRectangle));
            return bmp;
        }
    }

    static int CountPixels(Bitmap bmp, Color color, int top, int bottom)
    {
        int n = 0;
        for (int y = top; y < bottom; y++)
            for (int x = 0; x < bmp.Width; x++)
                if (bmp.GetPixel(x, y).ToArgb() == color.ToArgb()) n++;
        return n;
    }

    static void Load(Form form, Box box, params TextLabel[] labels)
    {
        box.Dock = DockStyle.Fill;
        box.PhonogramLabelVisible = false;
        form.ClientSize = new Size(400, 220);
        form.Controls.Add(box);
        form.Show();
        var phonogram = new PhonogramDescriptor(new StereoTone(), 0, new[] { Color.Lime, Color.Blue }, labels.ToList());
        box.LoadSignals(new[] { new PhonogramDescriptorCollection(new[] { phonogram }, Color.White, null, 1) });
        var watch = Stopwatch.StartNew();
        // the reduced copy is built in the background; the box hands zoom back once it is loaded
        while ((!box.EnableZoom || CountPixels(box.Draw(), Color.Lime, 0, 220) == 0) && watch.ElapsedMilliseconds < 20000)
        {
            Application.DoEvents();
            Thread.Sleep(50);
        }
    }

    [Fact]
    public void DrawsBothChannelsAndReportsCursorDragZoomAndPan()
    {
        using (var form = new Form())
        using (var box = new Box())
        {
            Load(form, box);
            var bmp = box.Draw();
            // timeline on top (20 px), left channel in the upper half of the rest, right in the lower
            Assert.True(CountPixels(bmp, Color.Lime, 20, 120) > 100);
            Assert.Equal(0, CountPixels(bmp, Color.Lime, 120, 220));
            Assert.True(CountPixels(bmp, Color.Blue, 120, 220) > 100);
            Assert.Equal(0, CountPixels(bmp, Color.Blue, 20, 120));

            var events = new List<Tuple<string, double, double>>();
            box.OnPositionChangeBegin += (a, b) => events.Add(Tuple.Create("begin", a, b));
            box.OnPositionChange += (a, b) => events.Add(Tuple.Create("move", a, b));
            box.OnPositionChangeEnd += (a, b) => events.Add(Tuple.Create("end", a, b));
            // The cursor starts in the middle of the 2-second signal.
            Assert.Equal(1.0, box.CursorPosInSeconds);
            box.Mouse("down", MouseButtons.Left, 203);
            box.Mouse("move", MouseButtons.Left, 303);
            box.Mouse("up", MouseButtons.Left, 300);
            // With 400 px showing 2 s, the 100 px drag moves the cursor 0.5 s, from 1.0 to 1.5.
            // End is reported twice: first with the drag's start value, then with the final one.
            Assert.Equal(new[] { Tuple.Create("begin", 1.0, 0.0), Tuple.Create("move", 1.0, 1.5), Tuple.Create("end", 1.0, 1.5), Tuple.Create("end", 1.5, 1.5) }, events);
            Assert.Equal(1.5, box.CursorPosInSeconds);

            box.Mouse("move", MouseButtons.None, 100);
            // One wheel notch zooms in by 1.1: 2.0 / 1.1 ≈ 1.818 s shown. Pointing at x = 100, a
            // quarter of the width, shifts the start by a quarter of the lost 0.182 s, about 0.045
            // s.
            box.Mouse("wheel", MouseButtons.None, 100, 120);
            Assert.Equal(2.0 / 1.1, box.SecondsToShow, 6);
            Assert.Equal((2.0 - 2.0 / 1.1) * 0.25, box.StartSecond, 6);

            double scrolledFrom = -1, scrolledTo = -1;
            box.OnOscillgramScrolled += (a, b) => { scrolledFrom = a; scrolledTo = b; };
            double start = box.StartSecond;
            // A right-button drag pans the view, and the new start never goes below 0.
            box.Mouse("down", MouseButtons.Right, 200);
            box.Mouse("move", MouseButtons.Right, 220);
            box.Mouse("up", MouseButtons.Right, 220);
            Assert.True(scrolledTo > scrolledFrom);
            Assert.Equal(Math.Max(0, start - (scrolledTo - scrolledFrom)), box.StartSecond, 6);
            box.UnloadSignals();
        }
    }

    [Fact]
    public void TextLabelsAreDrawnSelectedAndDeleted()
    {
        var id = Guid.NewGuid();
        var label = new TextLabel(id, "метка", 0.5, 0.5, ChannelsEnum.Both, Color.Red, new TextTags("тег"));
        using (var form = new Form())
        using (var box = new Box())
        {
            Load(form, box, label);
            box.HideCursor = true;
            Assert.True(CountPixels(box.Draw(), Color.Red, 20, 220) > 0);
            // The pair is the label's start and end: 0.5 + 0.5 = 1.0.
            Assert.Equal(new[] { new KeyValuePair<double, double>(0.5, 1.0) }, box.GetLabelsPairs(new[] { id }));

            var selected = new List<Guid>();
            box.LabelSelected += selected.Add;
            box.CursorPosInSeconds = 0.75;
            box.CursorPosInSeconds = 1.5;
            // Moving the cursor into the label selects it once; moving out does not report it
            // again.
            Assert.Equal(new[] { id }, selected);

            box.DeleteLabel(id);
            Assert.Empty(box.GetLabelsPairs(new[] { id }));
            Assert.Equal(0, CountPixels(box.Draw(), Color.Red, 20, 220));
            box.UnloadSignals();
        }
    }

    [Fact]
    public void PerfCounterMeasuresMicroseconds()
    {
        var counter = PerfCounter.Create();
        Thread.Sleep(50);
        // GetDuration counts microseconds, so a 50 ms sleep gives at least 50000.
        Assert.True(counter.GetDuration() >= 50000);
    }
}
