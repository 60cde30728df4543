/*
 * Decodes and displays one video stream of the shared synced FFmpeg reader. Init registers the
 * stream with a default filter graph sized to the frame and records width, height, duration and
 * the seconds-per-unit factor. PlayHandler starts the base reader thread plus a render thread. The
 * render thread pulls frames, turns each into a frozen Rgb24 BitmapSource and publishes it through
 * Picture, which hands the assignment to the dispatcher captured at construction. An optional
 * signallogram module receives frame sizes and every published frame.
 */
using System;
using System.Linq;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using FFMpegInterop;
using System.Windows.Threading;
using System.Threading;

namespace PlayerViewModel.Moduls
{
    public class BaseVideoModule:StreamModule
    {
        private double _duration;
        private bool _isSingleFrame;
        /// <summary>
        /// Seconds per stream time unit, set in Init and used for duration, positions and
        /// GetPositionByFrame.
        /// </summary>
        private double _videoTimeK;
        readonly Dispatcher _dispatcher;
        private FFilterGraphVideo _defaultVideoGraph = new FFilterGraphVideo();
        public BaseVideoModule()
        {            
            GraphVideo = new FFilterGraphVideo();
            _dispatcher = Dispatcher.CurrentDispatcher;
        }
        protected FFilterGraphVideo GraphVideo { get; set; }

        public double Duration
        {
            get { return _duration; }
            protected set { _duration = value; OnPropertyChanged("Duration"); }
        }

        public int? Width { get; private set; }
        public int? Height { get; private set; }

        public void Init(FFSyncedReader reader, StreamDescription stream)
        {
            try
            {
                BaseInit(reader, stream, stream.VideoDescription.Index);
                if (_defaultVideoGraph != null)
                {
                    _defaultVideoGraph.Dispose();
                }
                _defaultVideoGraph = new FFilterGraphVideo();

                FFilterGraphVideo.PrepareVideoGraph(stream.VideoDescription, _defaultVideoGraph);

                FFilterGraphVideo.ConfigureDefaultVideoGraph(stream.VideoDescription.Width, stream.VideoDescription.Height, _defaultVideoGraph);

                Width = stream.VideoDescription.Width;
                Height = stream.VideoDescription.Height;

                FfmpegReader.AddStreamVideo(stream.VideoDescription.Index, _defaultVideoGraph, false);

                // For example, a 1/25 time base with a duration of 250 units gives 10 s.
                _videoTimeK = (double)stream.VideoDescription.TimeUnit._num / (double)stream.VideoDescription.TimeUnit._den;
                if (stream.VideoDescription.Duration > 0)
                {
                    Duration = stream.VideoDescription.Duration*_videoTimeK;
                }
                // A stream exactly one time unit long is treated as a single frame.
                IsSingleFrame = stream.VideoDescription.Duration == 1;
            }
            catch (Exception exception)
            {
                RaiseOnError(Properties.Resource.PlayerVideoErrorInit + ": ", exception);
            }
        }

        public bool IsSingleFrame
        {
            get
            {
                return _isSingleFrame;
            }
            set
            {
                _isSingleFrame = value;
                OnPropertyChanged("IsSingleFrame");
            }
        }

	    protected ISignallogramModule SignallogramModule
	    {
		    get;
		    private set;
	    }

	    public void SetSignallogramModule(ISignallogramModule signallogramModule)
	    {
		    SignallogramModule = signallogramModule;
		    OnPropertyChanged("SignallogramModule");
	    }

		public override void Cancel()
        {
            // Resets the frame counter and clears the picture asynchronously through the
            // dispatcher. The base call then drops the stream and sets the status to Empty, which
            // makes later PlayHandler calls return at once.
            StopHandler();
            Picture = null;
            base.Cancel();
        }

        public override void Dispose()
        {
            try
            {
                base.Dispose();
                if (_defaultVideoGraph != null)
                {
                    _defaultVideoGraph.Dispose();
                }
                if (GraphVideo != null)
                {
                    GraphVideo.Dispose();
                }
                _defaultVideoGraph = null;
                GraphVideo = null;
            }
            catch (Exception exception)
            {
                RaiseOnError("", exception);
            }

        }

        public override void PlayHandler(CancellationToken token)
        {
            // Only an Initialized module plays, so nothing starts before Init or after Cancel. The
            // render thread is created before the base reader thread and started after it; both
            // are background threads that do not keep the process alive.
            if (Status != StreamStatus.Initialized)
                return;
            VideoRefreshThread = new Thread(() =>
            {
                VideoRenderFunc(StreamIdx, token);
            })
            {
                IsBackground = true
            };

            base.PlayHandler(token);

            VideoRefreshThread.Start();

        }

        public virtual void StopHandler()
        {
            _currentFrameNumber = 0;
        }

        public virtual void PauseHandler()
        {
            
        }

        public virtual void PlayAfterPauseHandler()
        {
            
        }

        public double GetPositionByFrame(long frameNumber)
        {
            // For example, frame 50 with a 1/25 time base gives 2 s.
            return frameNumber*_videoTimeK;
        }



        protected void napplApplyFilter()
        {

        }

        public Thread VideoRefreshThread { get; private set; }

        long _currentFrameNumber;

        void VideoRenderFunc(int idx, CancellationToken token)
        {
            try
            {
                byte[] buffer = null;
                // Loops until the token is cancelled; an exception ends the loop and is reported
                // through OnError.
                while (!token.IsCancellationRequested)
                {
                    long delay = 0;
                    var frame = FfmpegReader.GetVideoFrame(idx, ref delay);
                    if (frame != null)
                    {
                        // The pixel buffer is allocated from the first frame and reused
                        // afterwards, copying its length from each later frame's first plane.
                        if (buffer == null)
                        {
                            buffer = frame.Data[0].GetBytes();
                        }
                        else
                        {
                            frame.Data[0].GetBytes(buffer, 0, buffer.Length);
                        }
                        // The row stride is the first plane's line size, so rows may be wider than
                        // three bytes per pixel. Freezing below lets the bitmap be used on the
                        // dispatcher thread.
                        var bitmap = BitmapSource.Create(frame.Width, frame.Height, 96, 96, PixelFormats.Rgb24, null, buffer, frame.Linesize[0]);
                        var signallogramModule = SignallogramModule;
                        if (signallogramModule != null)
                        {
                            signallogramModule.OriginalHeight = frame.Height;
                            signallogramModule.OriginalWidth = frame.Width;
                        }

                        _currentFrameNumber = frame.BestEffortTimestamp;
                        bitmap.Freeze();
                        Picture = bitmap;
                        // The reported position is the end of the frame; for example, timestamp 24
                        // at 1/25 gives 1.0 s.
                        RaisPositionChanged((frame.BestEffortTimestamp + 1)*_videoTimeK);
                        frame.Dispose();
                    }
                    // Sleeps for the delay the reader asks for, in milliseconds. With no frame and
                    // no delay it polls again after 10 ms.
                    if (delay > 0)
                    {
                        Thread.Sleep((int)delay);
                    }
                    else if (frame == null)
                    {
                        Thread.Sleep(10);
                    }

                }
            }
            catch (Exception exception)
            {
                RaiseOnError("", exception);
            }
        }

        private BitmapSource CreateBitmapSource(Color color)
        {
            var w = (int) Width;
            var h = (int) Height;
            // Builds a one-bit indexed image whose all-zero pixels take the single palette colour.
            // For example, 640x480 gives a stride of 80 bytes (640 bits) and 38400 bytes in all.
            // Width and Height must already be set, which happens in Init.
            var size = w > h ? w/8 : h/8;
            byte[] pixels = new byte[h*size];
            var colors = new System.Collections.Generic.List<System.Windows.Media.Color> {color};
            var palette = new BitmapPalette(colors);

            var bitmap = BitmapSource.Create(pixelWidth: w, 
                pixelHeight:h,
                dpiX: 96,
                dpiY: 96,
                pixelFormat:PixelFormats.Indexed1,
                palette: palette,
                pixels: pixels,
                stride: size);
            return bitmap;
            
        }

        BitmapSource _blankScreen;
        BitmapSource BlankScreen
        {
            // Created on first use, frozen and then cached.
            get
            {
                if (_blankScreen == null)
                {
                    _blankScreen = CreateBitmapSource(Colors.Black);
                    _blankScreen.Freeze();
                }
                return _blankScreen;
            }
        }



        BitmapSource _picture;
        public BitmapSource Picture
        {
            get { return _picture; }
            protected set
            {
                // The assignment is queued on the captured dispatcher, so the getter can still
                // return the old picture right after a set. The queued action reads
                // _currentFrameNumber when it runs, and it forces a generation-0 collection after
                // each published frame.
                _dispatcher.BeginInvoke((Action) (() =>
                {
                    _picture = value;
                    OnPropertyChanged("Picture");
					if (SignallogramModule != null)
					{
						SignallogramModule.SetFrame(_currentFrameNumber, value);
					}
					GC.Collect(0);
				}));
            }
        }
    }
}
