/*
 * Contract for an NAudio wave source that a player can pan, set per-channel volume on, fold to
 * mono, and track position through.
 */
using System;
using NAudio.Wave;
using PlayerViewModel.Utils;

namespace PlayerViewModel
{
    public interface IPlayerWaveProvider : IWaveProvider
    {
        event Action<double> PositionChanged;

        float LeftVolume { get; set; }

        float RightVolume { get; set; }

        double Balance { get; set; }

        bool StereoToMono { get; set; }
    }
}
