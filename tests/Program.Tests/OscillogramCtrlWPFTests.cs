using System;
using System.Collections.Generic;
using OscillogramCtrlWPF;
using OscillogramCtrlWPF.Scale;
using Xunit;

public class OscillogramCtrlWPFTests
{
    [Fact]
    public void RescalerDrawsEachPixelsPeakAndCopiesWhenThereIsRoom()
    {
        var src = new short[1000];
        for (int i = 0; i < src.Length; i++)
            src[i] = (short)(i % 100 == 50 ? i : -i);
        var pixels = new short[4];
        new OscillogramRescaler().RescaleOscillogram(src, 200, 400, pixels);
        // Four pixels over 400 samples from offset 200 take 100 samples each; every pixel keeps
        // its peak, 250, 350, 450 and 550.
        Assert.Equal(new short[] { 250, 350, 450, 550 }, pixels);

        var wide = new short[6] { 9, 9, 9, 9, 9, 9 };
        new OscillogramRescaler().RescaleOscillogram(src, 48, 4, wide);
        // Four samples for six pixels are copied one per pixel, and the unused pixels are zeroed.
        Assert.Equal(new short[] { -48, -49, 50, -51, 0, 0 }, wide);

        var scaller = (ISampleScaller)Activator.CreateInstance(typeof(OscillogramRescaler).Assembly.GetType("OscillogramCtrlWPF.LinearSampleScaller"));
        scaller.Init(50);
        // Full scale maps to the height given to Init.
        Assert.Equal(50, scaller.GetRescaledValue(short.MaxValue), 6);
        // Scaling uses the magnitude, so opposite signs give the same height.
        Assert.Equal(scaller.GetRescaledValue(-1000), scaller.GetRescaledValue(1000));
    }

    [Fact]
    public void ScaleKeepsItsZoomWhenTheLengthGrowsAndTakesAPeersView()
    {
        var scale = new ScaleInfo();
        scale.Init(1000);
        scale.SetOffsetWidth(200);
        scale.SetSampleOffset(400);
        scale.Update(2000);
        // Update keeps the zoom ratio: when the length doubles, the offset and the visible width
        // double too.
        Assert.Equal(new[] { 2000, 800, 400 }, new[] { scale.TotalWidth, scale.OffsetSample, scale.OffsetWidth });

        var peer = new ScaleInfo();
        peer.Init(2000);
        var changes = new List<string>();
        peer.PropertyChanged += (s, e) => changes.Add(e.PropertyName);
        peer.Apply(scale);
        peer.Apply(scale);
        // Only OffsetSample is reported, and a repeated Apply reports nothing.
        Assert.Equal(new[] { "OffsetSample" }, changes);
        Assert.Equal(new[] { 800, 400 }, new[] { peer.OffsetSample, peer.OffsetWidth });

        var empty = new ScaleInfo();
        empty.Update(500);
        // Without Init, Update shows the whole length from offset 0.
        Assert.Equal(new[] { 500, 0, 500 }, new[] { empty.TotalWidth, empty.OffsetSample, empty.OffsetWidth });
    }
}
