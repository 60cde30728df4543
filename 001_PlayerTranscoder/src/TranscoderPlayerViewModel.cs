/*
 * Extends the base player with an oscillogram module tied to the audio module and a signallogram
 * module tied to the video module. Whenever the base replaces the audio or video module, the
 * matching companion module is recreated. For the oscillogram, its events are rewired so error,
 * duration and build-finished notifications come only from the current instance. Init resolves the
 * source by StorageType, checks that a local file exists, runs the base initialisation, carries
 * the AGC and noise-reduction flags across it, and can start building the oscillogram. AGC level
 * and noise-reduction gain are saved to application settings and pushed into the current audio
 * module.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Media;
using FFMpegInterop;
using log4net;
using PlayerTranscoder.OscillogramModule;
using PlayerTranscoder.SignallogramModule;
using PlayerTranscoder.TranscoderAudio;
using PlayerViewModel;
using PlayerViewModel.Moduls;
using PlayerViewModel.Properties;

namespace PlayerTranscoder
{
    public class TranscoderPlayerViewModel : BasePlayerViewModel
    {
        protected Guid TranscoderGuid;

        protected override BaseAudioModule CreateAudioViewModel()
        {
            return new TranscoderAudioViewModel();
        }

        /// <summary>
        /// Each audio module replacement also creates a fresh oscillogram module.
        /// </summary>
        protected override void ReInitAudioViewModel(BaseAudioModule audioModule)
        {
            base.ReInitAudioViewModel(audioModule);
            ReInitOscillogramModule(CreateOscillogramModule());
        }

        protected virtual BaseOscillogramModule CreateOscillogramModule()
        {
            return new BaseOscillogramModule();
        }

        /// <summary>
        /// The old module is unsubscribed before the swap so its late events no longer reach this
        /// view model; a null argument leaves no module attached.
        /// </summary>
        protected virtual void ReInitOscillogramModule(BaseOscillogramModule baseOscillogramModule)
        {
            if (OscillogramModule != null)
            {
                OscillogramModule.OnError -= ModuleOnError;
                OscillogramModule.OnDurationChange -= Module_OnDurationChange;
                OscillogramModule.BuildingFinished -= OscillogramModuleOnBuildingFinished;
            }

            OscillogramModule = baseOscillogramModule;

            if (OscillogramModule != null)
            {
                OscillogramModule.OnError += ModuleOnError;
                OscillogramModule.OnDurationChange += Module_OnDurationChange;
                OscillogramModule.BuildingFinished += OscillogramModuleOnBuildingFinished;
            }

            OnPropertyChanged("OscillogramModule");

        }

        /// <summary>
        /// Once the oscillogram is built, the audio property text is refreshed, and the selection
        /// is reset only when IsRing is false.
        /// </summary>
        private void OscillogramModuleOnBuildingFinished()
        {
            OnPropertyChanged("AudioPropertyString");

            if (IsRing == false)
                ResetSelection();
        }

        /// <summary>
        /// Each set saves settings immediately. It only affects playback when the current audio
        /// module is a TranscoderAudioViewModel.
        /// </summary>
        public double AgcLevel
        {
            get { return Properties.Settings.Default.AgcLevel; }
            set
            {
                Properties.Settings.Default.AgcLevel = value;
                Properties.Settings.Default.Save();

                if (AudioModule is TranscoderAudioViewModel)
                    (AudioModule as TranscoderAudioViewModel).SetAgcLevel(value);
                OnPropertyChanged("AgcLevel");
            }
        }

        /// <summary>
        /// The gain is stored as a double but passed to the audio module truncated: 3.7 is applied
        /// as 3.
        /// </summary>
        public double NoiseReductionGain
        {
            get { return Properties.Settings.Default.NoiseReductionGain; }
            set
            {
                Properties.Settings.Default.NoiseReductionGain = value;
                Properties.Settings.Default.Save();

                if (AudioModule is TranscoderAudioViewModel)
                    (AudioModule as TranscoderAudioViewModel).SetNoiseReductionGain((int) value);

                OnPropertyChanged("NoiseReductionGain");
            }
        }


        /// <summary>
        /// Duration only grows. With Duration at 120, a report of 90 is logged and ignored, while
        /// 150 replaces it.
        /// </summary>
        private void Module_OnDurationChange(double dur)
        {
            if (Duration > dur)
            {
                Logger.Warn("PlayerModule: Try to setup duration less then current");
                return; // Проверка неактуальной длительности
            }

            Duration = dur; //Необходимо для работы таймлайна
        }

        private BaseOscillogramModule _oscillogramModule;
        public BaseOscillogramModule OscillogramModule
        {
            get { return _oscillogramModule; }
            private set
            {
                _oscillogramModule = value;
                OnPropertyChanged("OscillogramModule");
            }
        }

        /// <summary>
        /// The new module is handed to the video module only when one exists; otherwise it is just
        /// stored and announced.
        /// </summary>
        protected virtual void ReInitSignallogramModule(TranscoderSignallogramModule signallogramModule)
        {
            SignallogramModule = signallogramModule;
            if (VideoModule != null)
            {
                VideoModule.SetSignallogramModule(SignallogramModule);
            }

            OnPropertyChanged("SignallogramModule");
        }

        protected virtual TranscoderSignallogramModule CreateSignallogramModule()
        {
            return new TranscoderSignallogramModule();
        }

        public TranscoderSignallogramModule SignallogramModule { get; private set; }

        /// <summary>
        /// Each video module replacement creates a new signallogram module after the base has
        /// installed the video module, so VideoModule is current when it is attached.
        /// </summary>
        protected override void ReInitVideoViewModel(BaseVideoModule videoModule)
        {
            base.ReInitVideoViewModel(videoModule);
            ReInitSignallogramModule(CreateSignallogramModule());
            OnPropertyChanged("VideoModule");
        }

        public TranscoderPlayerViewModel(PlayerConfigType playerConfigType = PlayerConfigType.Audio)
            : base(playerConfigType) 
        { }

        /// <summary>
        /// Source resolution runs before the existence check. When a FilePath target is missing,
        /// ErrorMessage is set and false is returned without calling base.Init.
        /// </summary>
        public bool Init(string url, StorageType type = StorageType.FilePath, bool localOscilloBuilder = false)
        {
            var ffurl = GetUrlByStorageType(url, type);
            var mimetype = GetMimeTypeByStorageType(url, type);

            // The flags are read from the current audio module before base.Init and written back
            // afterwards. That way they apply to whichever audio module is current once
            // initialisation ends, whatever the result.
            var save_isAgc = IsAgc;
            var save_isNoiseReduction = IsNoiseReduction;

            if(!CheckIfFileExistsByType(url, type))
            {
                ErrorMessage = Resource.PlayerErrorOpen + ": " + Resource.FFMpegExternalError;
                return false;
            }

            var res = base.Init(ffurl, mimetype);

            IsAgc = save_isAgc;
            IsNoiseReduction = save_isNoiseReduction;

            // The oscillogram is built here only on request. It gets the audio description only
            // when the audio module reports Initialized, and null otherwise.
            if(localOscilloBuilder)
            {
                AudioStreamDescription audioDesc = AudioModule != null && AudioModule.Status == StreamStatus.Initialized
                                                       ? AudioModule.AudioStreamDescription
                                                       : null;

                OscillogramModule.Init(ffurl, mimetype, CancelSource.Token, audioDesc);
            }

            return res;
        }

        /// <summary>
        /// The four arrays are treated as parallel and walked up to begin.Length. Each dictor value
        /// picks a colour: 0 blue, 1 green, 2 yellow, 3 dark violet, 4 pink, and any other value,
        /// such as 7 or -1, black.
        /// </summary>
        public void SetSegmentation(double[] begin, double[] end, string[] labels, int[] dictor)
        {
            var labels_data = new List<LabelData>();
            for(int i = 0; i < begin.Length; i++)
            {
                Color clr;
                switch(dictor[i])
                {
                    case 0:
                        clr = Colors.Blue;
                        break;
                    case 1:
                        clr = Colors.Green;
                        break;
                    case 2:
                        clr = Colors.Yellow;
                        break;
                    case 3:
                        clr = Colors.DarkViolet;
                        break;
                    case 4:
                        clr = Colors.Pink;
                        break;
                    default:
                        clr = Colors.Black;
                        break;
                }
                
                var label_data = new LabelData(begin[i], end[i], clr, labels[i]);
                labels_data.Add(label_data);
            }

            var data = new SegmentationData(labels_data);

            // Existing segmentations are cleared first, then the same segmentation object is
            // assigned to channels 0 through 99.
            OscillogramModule.ClearSegmentations();
            for(int ch = 0; ch < 100; ch++)
                OscillogramModule.SetSegmentation(ch, data);
        }

        /// <summary>
        /// The extension is null for every type except FilePath, where it is empty. With the
        /// branches as written, the table lookup is therefore skipped and an empty string is
        /// returned.
        /// </summary>
        public static string GetMimeTypeByStorageType(string url, StorageType type)
        {
            string mime;
            FormatTranslationsItem item;

            {
                string extension = null;
                switch (type)
                {
                    case StorageType.FilePath:
                        extension = string.Empty;
                        break;
                }

                if (extension != null)
                    extension = extension.Trim('.');

                mime = "";
                if (!string.IsNullOrEmpty(extension))
                {
                    var table = FormatTranslations.GetTranslationTable();
                    item = table.FirstOrDefault(i => i.FormatName.Equals(extension, StringComparison.InvariantCultureIgnoreCase));
                    if (item != null)
                        mime = item._mime;
                }
            }

            return mime;
        }

        /// <summary>
        /// Only FilePath is checked on disk; every other storage type is reported as present.
        /// </summary>
        public static bool CheckIfFileExistsByType(string url, StorageType type)
        {
            switch(type)
            {
                case StorageType.FilePath:
                    return File.Exists(url);
            }
            return true;
        }

        /// <summary>
        /// Loading also counts as incomplete while the oscillogram is still building; a
        /// BuildingOscillo of null or false both count as done.
        /// </summary>
        protected override bool IsLoaded
        {
            get { return base.IsLoaded && OscillogramModule.BuildingOscillo != true; }
        }

        /// <summary>
        /// Never returns null. The result is false when the audio module is not a
        /// TranscoderAudioViewModel or its flag is null or false. The setter does nothing to the
        /// module in that case but still raises the change.
        /// </summary>
        public bool? IsAgc
        {
            get { return AudioModule is TranscoderAudioViewModel && (AudioModule as TranscoderAudioViewModel).IsAgc == true; }
            set
            {
                if (AudioModule is TranscoderAudioViewModel)
                    (AudioModule as TranscoderAudioViewModel).IsAgc = value;

                OnPropertyChanged("IsAgc");
            }
        }

        public bool? IsNoiseReduction
        {
            get { return AudioModule is TranscoderAudioViewModel && (AudioModule as TranscoderAudioViewModel).IsNoiseReduction == true; }
            set
            {
                if (AudioModule is TranscoderAudioViewModel)
                    (AudioModule as TranscoderAudioViewModel).IsNoiseReduction = value;

                OnPropertyChanged("IsNoiseReduction");
            }
        }

        /// <summary>
        /// Every storage type currently yields the URL unchanged.
        /// </summary>
        public static string GetUrlByStorageType(string url, StorageType type)
        {
            switch (type)
            {
                case StorageType.FilePath:
                    {
                        return url;
                    }
            }

            return url;
        }

        /// <summary>
        /// The base cancels first, then each companion module is cancelled if present.
        /// </summary>
        public override void Cancel()
        {
            base.Cancel();

            if (OscillogramModule != null)
            {
                OscillogramModule.Cancel();
            }

            if (SignallogramModule != null)
            {
                SignallogramModule.Cancel();
            }
        }

        /// <summary>
        /// Unlike ReInitOscillogramModule, this subscribes to the new module without a null check,
        /// so the argument must not be null.
        /// </summary>
        protected virtual void SetOscillogramModule(BaseOscillogramModule oscillogramViewModel)
        {
            //Отписка от старой
            if (OscillogramModule != null)
            {
                OscillogramModule.OnError -= ModuleOnError;
                OscillogramModule.OnDurationChange -= Module_OnDurationChange;
                OscillogramModule.BuildingFinished -= OscillogramModuleOnBuildingFinished;
            }
            OscillogramModule = oscillogramViewModel;

            OscillogramModule.OnError += ModuleOnError;
            OscillogramModule.OnDurationChange += Module_OnDurationChange;
            OscillogramModule.BuildingFinished += OscillogramModuleOnBuildingFinished;
        }

        private bool _isDisposed;

        public bool IsDisposed
        {
            get { return _isDisposed; }
            set
            {
                _isDisposed = value;
                OnPropertyChanged("IsDisposed");
            }
        }

        /// <summary>
        /// The disposed flag is raised before any teardown. The oscillogram is unsubscribed before
        /// being disposed so it cannot call back into this instance during disposal.
        /// </summary>
        public override void Dispose()
        {
            IsDisposed = true;

            if (OscillogramModule != null)
            {
                OscillogramModule.OnError -= ModuleOnError;
                OscillogramModule.OnDurationChange -= Module_OnDurationChange;
                OscillogramModule.BuildingFinished -= OscillogramModuleOnBuildingFinished;
                OscillogramModule.Dispose();
            }

            Logger.Debug("Transcoder viewmodel dispose");

            base.Dispose();
        }

        /// <summary>
        /// Calls base.Init directly with a fixed pseudo-URL and empty MIME, so the existence check,
        /// the flag carry-over and the oscillogram build are all skipped.
        /// </summary>
        public void InitRealTimeLineMonitoring()
        {
            var ffurl = "userdef:realtime:";
            base.Init(ffurl, string.Empty);
        }
    }
}
