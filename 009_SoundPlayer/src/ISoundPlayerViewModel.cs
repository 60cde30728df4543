/*
 * Declares the kinds of player and the contract that a player view model offers the views. It
 * covers playback control, position and length, segment selection, and ring-mode, step and speed
 * settings, along with events raised as playback state changes. Implementations are disposable,
 * OpenFile reports success as a bool, and LastError exposes a string.
 */
using System;

namespace SoundPlayer
{
    public enum PlayerType
    {
        None,Audio,Video,AudioVideo,Transcriber
    }
}
namespace SoundPlayer
{
    internal interface ISoundPlayerViewModel : IDisposable
    {
        bool IsAgc { get; set; }
        bool IsNoiseReduction { get; set; }
        bool IsRingMode { get; set; }
        double SelectPosition { get; }
        double SelectLength { get; }
        double RingLength { get; set; }
        double StepLength { get; set; }
        double SpeedValue { get; set; }
        double Length { get; }
        double Position { get; set; }
        string LastError { get; }
        void ChangeRingMode();
        void StepBack();
        void SpeedUp();
        void SpeedDown();
        bool OpenFile(string path);
        void Play();
        void SetSegmentation(double[] begin, double[] end, string[] labels, int[] dictor);
        void Pause();
        void Stop();
        event Action<double> PositionChanged;
        event Action PlayerPlaying;
        event Action PlayerStopping;
        event Action PlayerPausing;
        event Action<string> FileOpened;
    }
}
