/*
 * Tests for the add-in-facing sound player view model. Constructing it brings up the UI context
 * and thread pool. Positions set on the inner player in seconds reach the model and its
 * PositionChanged event in milliseconds. Ring mode selects the ring length ending at the current
 * position, cut at the file start, and turning it off clears the repeat end.
 */
using System.Collections.Generic;
using PlayerTranscoder;
using SoundPlayer;
using Xunit;

public class SoundPlayerTests
{
    [Fact]
    public void AddInSeesPositionsInMillisecondsOnceTheUiPoolIsUp()
    {
        var player = new SoundPlayerViewModel(PlayerType.Transcriber);
        Assert.True(UiContext.Initialized);
        Assert.NotNull(UiThreadPool.Dispatcher);

        var reported = new List<double>();
        player.PositionChanged += reported.Add;
        // the position the player's modules report (seconds)
        player.Player.Position = 2.5;
        // 2.5 s on the inner player is reported once as 2500 ms.
        Assert.Equal(new[] { 2500.0 }, reported);
        Assert.Equal(2500, player.Position);
        // A ring length of 10000 ms, a 10 s ring, is the default.
        Assert.Equal(10000, player.RingLength);
        player.Dispose();
    }

    [Fact]
    public void RingLoopsTheRingLengthBeforeThePositionAndOffFreesTheWholeFile()
    {
        var player = new SoundPlayerViewModel(PlayerType.Transcriber);
        player.Player.Position = 25;
        player.IsRingMode = true;
        Assert.True(player.IsRingMode);
        // At 25 s the ring runs from 25000 − 10000 = 15000 ms for 10000 ms.
        Assert.Equal(new[] { 15000.0, 10000.0 }, new[] { player.SelectPosition, player.SelectLength });

        player.Player.Position = 4;
        player.ChangeRingMode();
        Assert.False(player.IsRingMode);
        player.ChangeRingMode();
        // At 4 s a 10 s ring would start before 0, so it starts at 0 and is 4000 ms long.
        Assert.Equal(new[] { 0.0, 4000.0 }, new[] { player.SelectPosition, player.SelectLength });

        player.IsRingMode = false;
        Assert.False(player.IsRingMode);
        // Turning the ring off leaves a repeat range that starts at 0 and has no end.
        Assert.Equal(new double?[] { 0, null }, new[] { player.Player.RepeatPosition.Item1, player.Player.RepeatPosition.Item2 });
        player.Dispose();
    }
}
