using System;
using OscilloBuilder;
using Xunit;

public class OscilloBuilderTests
{
    [Fact]
    public void ReducesEachChannelToPeaksAndHalvesWhenFull()
    {
        var builder = new OscilloBuilder.OscillogramBuilder();
        builder.Init(2);
        // Twice the cap, so each reduced point is the larger of two neighbouring samples.
        var left = new short[BuildOscilloData.MaxReducedSamples * 2];
        var right = new short[left.Length];
        for (int i = 0; i < left.Length; i++)
        {
            left[i] = (short)(i % 7 * 100);
            right[i] = (short)-left[i];
        }
        builder.AppendData(new[] { left, right });
        // Appending a different number of channels than Init was given throws.
        Assert.Throws<Exception>(() => builder.AppendData(new[] { left }));
        var data = builder.OscilloDatum[0];
        Assert.Equal(left.Length, data.OriginalSamplesCount);
        var points = data.GetData();
        Assert.Equal(BuildOscilloData.MaxReducedSamples, points.Length);
        for (int k = 0; k < points.Length; k++)
            Assert.Equal(Math.Max(left[2 * k], left[2 * k + 1]), points[k]);
        Assert.Equal(Math.Max(right[0], right[1]), builder.OscilloDatum[1].GetData()[0]);

        // When full, the points are merged in pairs, so Max/2 points each cover 4 samples. The 4
        // new samples then make one more point, max(1,2,3,4) = 4.
        builder.AppendData(new[] { new short[] { 1, 2, 3, 4 }, new short[4] });
        points = data.GetData();
        Assert.Equal(BuildOscilloData.MaxReducedSamples / 2 + 1, points.Length);
        Assert.Equal(Math.Max(Math.Max(left[0], left[1]), Math.Max(left[2], left[3])), points[0]);
        Assert.Equal(4, points[points.Length - 1]);
    }
}
