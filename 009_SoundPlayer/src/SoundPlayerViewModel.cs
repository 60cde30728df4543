using System;
using System.Threading;
using PlayerTranscoder;
using PlayerViewModel;

namespace SoundPlayer
{
    /// <summary>
    /// The player as the add-in drives it: positions and lengths in milliseconds over the
    /// transcoder player, which works in seconds and which the view binds to as Player.
    /// </summary>
    public class SoundPlayerViewModel : ISoundPlayerViewModel
    {
        public TranscoderPlayerViewModel Player { get; private set; }

        /// <summary>
        /// Created on the UI thread: the modules capture its dispatcher, and the first player
        /// sets up the shared UI context and worker pool that the waveform posts to.
        /// </summary>
        public SoundPlayerViewModel(PlayerType playerType)
        {
            if (!UiContext.Initialized)
                UiContext.Init(SynchronizationContext.Current);
            if (UiThreadPool.Dispatcher == null)
                UiThreadPool.Init();

            Player = new TranscoderPlayerViewModel(playerType == PlayerType.Video ? PlayerConfigType.Video
                : playerType == PlayerType.AudioVideo ? PlayerConfigType.AudoVideo : PlayerConfigType.Audio);
            Player.PositionChanged += PlayerOnPositionChanged;
            Player.StateChanged += PlayerOnStateChanged;
            Player.StopEvent += PlayerOnStop;
        }

        public bool IsAgc
        {
            get { return Player.IsAgc == true; }
            set { Player.IsAgc = value; }
        }

        public bool IsNoiseReduction
        {
            get { return Player.IsNoiseReduction == true; }
            set { Player.IsNoiseReduction = value; }
        }

        /// <summary>
        /// On: loops the last RingLength before the current position (from 0 when closer to the
        /// start), and a playing player plays on in the loop. Off: the whole file again.
        /// </summary>
        public bool IsRingMode
        {
            get { return Player.IsRing == true; }
            set
            {
                if (!value)
                {
                    Player.IsRing = false;
                    return;
                }
                var playing = Player.PlayerState == PlayerState.Playing;
                var end = Player.Position;
                Player.UserRepeat(new Tuple<double?, double?>(Math.Max(0, end - Player.DefaultRingLength), end));
                if (playing)
                    Player.PlayHandler();
            }
        }

        public double SelectPosition
        {
            get { return Player.SelectPosition * 1000; }
        }

        public double SelectLength
        {
            get { return Player.SelectLength * 1000; }
        }

        public double RingLength
        {
            get { return Player.DefaultRingLength * 1000; }
            set { Player.DefaultRingLength = value / 1000; }
        }

        public double StepLength
        {
            get { return Player.StepLength * 1000; }
            set { Player.StepLength = value / 1000; }
        }

        public double SpeedValue
        {
            get { return Player.SpeedValue; }
            set { Player.SetSpeed(value); }
        }

        public double Length
        {
            get { return Player.Duration * 1000; }
        }

        public double Position
        {
            get { return Player.Position * 1000; }
            set { Player.ChangePlayPosition_Handler(value / 1000); }
        }

        public string LastError
        {
            get { return Player.ErrorMessage; }
        }

        public void ChangeRingMode()
        {
            IsRingMode = !IsRingMode;
        }

        public void StepBack()
        {
            Player.StepBackHandler();
        }

        public void SpeedUp()
        {
            Player.SpeedUpHandler();
        }

        public void SpeedDown()
        {
            Player.SpeedDownHandler();
        }

        /// <summary>
        /// Opens the file with its waveform; FileOpened carries the path only when it opened.
        /// </summary>
        public bool OpenFile(string path)
        {
            if (!Player.Init(path, StorageType.FilePath, true))
                return false;
            var handler = FileOpened;
            if (handler != null)
                handler(path);
            return true;
        }

        public void Play()
        {
            Player.PlayHandler();
        }

        public void SetSegmentation(double[] begin, double[] end, string[] labels, int[] dictor)
        {
            Player.SetSegmentation(begin, end, labels, dictor);
        }

        public void Pause()
        {
            Player.PauseHandler();
        }

        public void Stop()
        {
            Player.StopHandler();
        }

        public event Action<double> PositionChanged;
        public event Action PlayerPlaying;
        public event Action PlayerStopping;
        public event Action PlayerPausing;
        public event Action<string> FileOpened;

        private void PlayerOnPositionChanged(double seconds)
        {
            var handler = PositionChanged;
            if (handler != null)
                handler(seconds * 1000);
        }

        /// <summary>
        /// A stop comes either as the Stopped state (the file is closed or replaced) or as the
        /// player's stop event (Stop: paused and back at the start).
        /// </summary>
        private void PlayerOnStateChanged(PlayerState state)
        {
            var handler = state == PlayerState.Playing ? PlayerPlaying
                : state == PlayerState.Paused ? PlayerPausing
                : state == PlayerState.Stopped ? PlayerStopping : null;
            if (handler != null)
                handler();
        }

        private void PlayerOnStop()
        {
            var handler = PlayerStopping;
            if (handler != null)
                handler();
        }

        public void Dispose()
        {
            Player.PositionChanged -= PlayerOnPositionChanged;
            Player.StateChanged -= PlayerOnStateChanged;
            Player.StopEvent -= PlayerOnStop;
            Player.Dispose();
        }
    }
}
