/*
 * Exposes player audio and video settings as property-grid properties, whose attributes give each
 * one a label key, category, default and, for the integers, a track-bar range. Every setter marks
 * the object Modified only when the value actually changes. OnSettingsChanged pulls the audio
 * values from the player, Apply pushes them back before running the base Apply, and Save and Load
 * copy all eleven values to and from a PlayerSettingsImage. The video values are only stored and
 * round-tripped here; none of them are sent to the player by this class. A handler attached in the
 * constructor makes each size property read-only in the grid while its auto-scaling option is on.
 */
using System;
using System.Drawing.Design;
using System.Windows.Forms;
using Forms=System.Windows.Forms;
using System.ComponentModel;
using System.Media;
using System.Drawing.Imaging;
using ErrorsHandling;
using PropertyGridUtils;
using ScrollControlLibrary;
using UserProfile;

namespace PlayerGUI
{
    public class PlayerSettingsObject : PlayerSettings
    {
        /// <summary>
        /// Subscribes the handler to the base OnModified event, so the read-only state of the two
        /// size properties follows the auto-scaling values.
        /// </summary>
        public PlayerSettingsObject(PlayerWrapper playerWrapper) : base(playerWrapper)
        {
            OnModified += new delegateOnModified(this.OnModifiedSettings);
        }

        /// <summary>
        /// Range -10..10 comes only from the attributes; the setter itself stores any int it is
        /// given.
        /// </summary>
        int _Balance;
		[TypeConverter(typeof(PropertyGridUtils.MyInt32TypeConverter))]
		[PropertyGridUtils.DisplayName("PlayerSettingsObjectBalance", 1)]
		[DisplayCategory("PlayerSettingsObjectCategoryAudio")]
        [DefaultValue(0)]
		[DisplayTrackBar(-10, 10)]
		[DisplayValueBounds(-10, 10)]
		public int Balance
        {
            get
            {
                return _Balance;
            }
            set
            {
                // Comparing first means that reassigning the current value leaves Modified
                // untouched, so refreshing from the player does not flag an unchanged setting.
                if (_Balance != value)
                {
                    _Balance = value;
                    Modified = true;
                }
            }
        }

		/// <summary>
		/// Held in units a thousand times smaller than the player's RingSize; see OnSettingsChanged
		/// and Apply for the conversion.
		/// </summary>
		int _Ring = 3;
		[TypeConverter(typeof(PropertyGridUtils.MyInt32TypeConverter))]
		[PropertyGridUtils.DisplayName("PlayerSettingsObjectRing", 2)]
		[DisplayCategory("PlayerSettingsObjectCategoryAudio"), DefaultValue(3)]
		[DisplayTrackBar(2, 60), DisplayValueBounds(2, 60)]
		public int Ring
        {
            get
            {
                return _Ring;
            }
            set
            {
                if (_Ring != value)
                {
                    _Ring = value;
                    Modified = true;
                }
            }
        }

		int _Aru = 30;
        [TypeConverter(typeof(PropertyGridUtils.MyInt32TypeConverter))]
		[PropertyGridUtils.DisplayName("PlayerSettingsObjectAru", 4), DisplayCategory("PlayerSettingsObjectCategoryAudio"), DefaultValue(30)]
		[DisplayTrackBar(1, 96), DisplayValueBounds(1, 96)]
		public int Aru
        {
            get
            {
                return _Aru;
            }
            set
            {
                if (_Aru != value)
                {
                    _Aru = value;
                    Modified = true;
                }
            }
        }

		/// <summary>
		/// Like Ring, kept a thousand times smaller than the player's denoiser depth.
		/// </summary>
		int _DenoiserThreshold = 20;
		[TypeConverter(typeof(PropertyGridUtils.MyInt32TypeConverter)), DefaultValue(20)]
		[DisplayCategory("PlayerSettingsObjectCategoryAudio"), PropertyGridUtils.DisplayName("PlayerSettingsObjectDenoiserThreshold", 6)]
		[DisplayTrackBar(6, 36), DisplayValueBounds(6, 36)]
		public int DenoiserThreshold
        {
            get
            {
                return _DenoiserThreshold;
            }
            set
            {
                if (_DenoiserThreshold != value)
                {
                    _DenoiserThreshold = value;
                    Modified = true;
                }
            }
        }

        /// <summary>
        /// The field starts at the enum's zero value, whatever member that is, while DefaultValue
        /// names ManualFiltering.
        /// </summary>
        PlayerSettingsImage.DenoiserMode _DenMode;
		[PropertyGridUtils.DisplayName("PlayerSettingsObjectDenMode", 7)]
		[DisplayCategory("PlayerSettingsObjectCategoryAudio"), DefaultValue(PlayerSettingsImage.DenoiserMode.ManualFiltering)]
		public PlayerSettingsImage.DenoiserMode DenMode
        {
            get
            {
                return _DenMode;
            }
            set
            {
                if (_DenMode != value)
                {
                    _DenMode = value;
                    Modified = true;
                }
            }
        }

		PropertyGridUtils.BoolValues _VideoEnable = BoolValues.BoolEnable;
		[PropertyGridUtils.DisplayName("PlayerSettingsObjectVideoEnable", 10)]
		[DisplayCategory("PlayerSettingsObjectCategoryVideo")]
		[VideoSettings(true), DefaultValue(BoolValues.BoolEnable)]
		public PropertyGridUtils.BoolValues VideoEnable
        {
            get
            {
                return _VideoEnable;
            }
            set
            {
                if (_VideoEnable != value)
                {
                    _VideoEnable = value;
                    Modified = true;
                }
            }
        }

		PropertyGridUtils.BoolValues _VideoAutoScaling = BoolValues.BoolEnable;
		[DisplayCategory("PlayerSettingsObjectCategoryVideo")]
		[VideoSettings(true)]
		[PropertyGridUtils.DisplayName("PlayerSettingsObjectVideoAutoScaling", 11)]
		[DefaultValue(BoolValues.BoolEnable)]
		public PropertyGridUtils.BoolValues VideoAutoScaling
        {
            get
            {
                return _VideoAutoScaling;
            }
            set
            {
                if (_VideoAutoScaling != value)
                {
                    _VideoAutoScaling = value;
                    Modified = true;
                }
            }
        }

		int _VideoSize = 100;
		[TypeConverter(typeof(PropertyGridUtils.MyInt32TypeConverter))]
		[VideoSettings(true), DefaultValue(100)]
		[DisplayTrackBar(25, 100), DisplayValueBounds(25, 100)]
		[PropertyGridUtils.DisplayName("PlayerSettingsObjectVideoSize", 12)]
		[DisplayCategory("PlayerSettingsObjectCategoryVideo")]
		public int VideoSize
        {
            get
            {
                return _VideoSize;
            }
            set
            {
                if (_VideoSize != value)
                {
                    _VideoSize = value;
                    Modified = true;
                }
            }
        }

		/// <summary>
		/// The stream properties reuse the video label keys and are told apart only by their
		/// StreamVideo category and their order numbers 13 to 15.
		/// </summary>
		PropertyGridUtils.BoolValues _VideoStreamEnable = BoolValues.BoolEnable;
		[PropertyGridUtils.DisplayName("PlayerSettingsObjectVideoEnable", 13)]
		[VideoSettings(true), DefaultValue(BoolValues.BoolEnable)]
		[DisplayCategory("PlayerSettingsObjectCategoryStreamVideo")]
		public PropertyGridUtils.BoolValues VideoStreamEnable
        {
            get
            {
                return _VideoStreamEnable;
            }
            set
            {
                if (_VideoStreamEnable != value)
                {
                    _VideoStreamEnable = value;
                    Modified = true;
                }
            }
        }

		PropertyGridUtils.BoolValues _VideoStreamAutoScaling = BoolValues.BoolEnable;
		[VideoSettings(true), PropertyGridUtils.DisplayName("PlayerSettingsObjectVideoAutoScaling", 14)]
		[DefaultValue(BoolValues.BoolEnable), DisplayCategory("PlayerSettingsObjectCategoryStreamVideo")]
		public PropertyGridUtils.BoolValues VideoStreamAutoScaling
        {
            get
            {
                return _VideoStreamAutoScaling;
            }
            set
            {
                if (_VideoStreamAutoScaling != value)
                {
                    _VideoStreamAutoScaling = value;
                    Modified = true;
                }
            }
        }

		int _VideoStreamSize = 100;
		[DefaultValue(100), DisplayTrackBar(25, 100), DisplayValueBounds(25, 100)]
		[DisplayCategory("PlayerSettingsObjectCategoryStreamVideo")]
		[VideoSettings(true), TypeConverter(typeof(PropertyGridUtils.MyInt32TypeConverter)), PropertyGridUtils.DisplayName("PlayerSettingsObjectVideoSize", 15)]
		public int VideoStreamSize
        {
            get
            {
                return _VideoStreamSize;
            }
            set
            {
                if (_VideoStreamSize != value)
                {
                    _VideoStreamSize = value;
                    Modified = true;
                }
            }
        }

        /// <summary>
        /// Reads only the audio values from the player; the video properties keep whatever they
        /// hold. Going through the setters marks Modified only for values that differ.
        /// </summary>
        protected override void OnSettingsChanged()
        {
            try
            {
                Balance = _PlayerWrapper.Player.Balance;
                // Integer division truncates, so a RingSize of 3500 gives Ring 3, and writing it
                // back through Apply yields 3000.
                int ring = _PlayerWrapper.Player.RingSize; ;
                Ring = ring / 1000;
                Aru = _PlayerWrapper.Player.GetAgc();
                DenMode = (PlayerSettingsImage.DenoiserMode)_PlayerWrapper.Player.GetDenoiserMode();
                // A depth of 20500 becomes threshold 20 for the same reason.
                DenoiserThreshold = _PlayerWrapper.Player.GetDenoiserDepth() / 1000;
            }
            catch (Exception)
            {
                // Any exception from the player ends up here. Properties assigned before the
                // failing call keep their new values, and the ones after it keep their old values.
                PlayerError.ShowDefaultWavOutDeviceError();
            }
        }

        internal override void Apply()
        {
            try
            {
                _PlayerWrapper.Player.Balance = Balance;
                // Scales the grid value back to player units: Ring 3 becomes RingSize 3000.
                _PlayerWrapper.Player.RingSize = Ring * 1000;
                _PlayerWrapper.Player.SetAgc(Aru);
                // Mode and depth go out in one call, with the threshold scaled the same way, so 20
                // becomes 20000.
                _PlayerWrapper.Player.SetDenoiser((int)DenMode, DenoiserThreshold * 1000);
            }
            catch (Exception)
            {
                PlayerError.ShowDefaultWavOutDeviceError();
            }

            // Placed after the try/catch, so the base Apply still runs when pushing values to the
            // player threw.
            base.Apply();
        }

        /// <summary>
        /// Copies every setting into the image; the enable and auto-scaling values are turned from
        /// BoolValues into plain bools so the image stores bool fields.
        /// </summary>
        public void Save(PlayerSettingsImage image)
        {
            image._Balance = this.Balance;
            image._Ring = this.Ring;
            image._Aru = this.Aru;
            image._DenoiserMode = this.DenMode;
            image._DenoiserThreshold = this.DenoiserThreshold;
            image._VideoEnable = ConvertBool.ToBool(this.VideoEnable);
            image._VideoAutoScaling = ConvertBool.ToBool(this.VideoAutoScaling);
            image._VideoSize = this.VideoSize;
            image._VideoStreamEnable = ConvertBool.ToBool(this.VideoStreamEnable);
            image._VideoStreamAutoScaling = ConvertBool.ToBool(this.VideoStreamAutoScaling);
            image._VideoStreamSize = this.VideoStreamSize;
        }

        /// <summary>
        /// Balance and Ring are written straight into their fields, so loading them never sets
        /// Modified. The remaining values go through their setters, which set Modified whenever the
        /// image differs from the current value.
        /// </summary>
        public void Load(PlayerSettingsImage image)
        {
            _Balance = image._Balance;
            _Ring = image._Ring;
            this.Aru = image._Aru;
            this.DenMode = image._DenoiserMode;
            this.DenoiserThreshold = image._DenoiserThreshold;
            // Reverses the bool conversion done in Save, so a Save followed by a Load leaves each
            // value as it was.
            this.VideoEnable = ConvertBool.ToBoolValues(image._VideoEnable);
            this.VideoAutoScaling = ConvertBool.ToBoolValues(image._VideoAutoScaling);
            this.VideoSize = image._VideoSize;
            this.VideoStreamEnable = ConvertBool.ToBoolValues(image._VideoStreamEnable);
            this.VideoStreamAutoScaling = ConvertBool.ToBoolValues(image._VideoStreamAutoScaling);
            this.VideoStreamSize = image._VideoStreamSize;
        }

        /// <summary>
        /// The early returns make this a no-op when the event reports false or when no Wrapper is
        /// attached yet.
        /// </summary>
        void OnModifiedSettings(bool _enable)
        {
            if (!_enable)
                return;
            if (null == Wrapper)
                return;

            // When ConvertBool.ToBool reports auto scaling on, the manual VideoSize is locked in
            // the grid. Turning auto scaling off unlocks it again.
            if (ConvertBool.ToBool(VideoAutoScaling))
            {
                Wrapper.SetPropertyDescriptorReadOnly("VideoSize", true);
            }
            else
            {
                Wrapper.SetPropertyDescriptorReadOnly("VideoSize", false);
            }

            // The stream size follows its own auto-scaling value, independent of the regular video
            // pair.
            if (ConvertBool.ToBool(VideoStreamAutoScaling))
            {
                Wrapper.SetPropertyDescriptorReadOnly("VideoStreamSize", true);
            }
            else
            {
                Wrapper.SetPropertyDescriptorReadOnly("VideoStreamSize", false);
            }
        }
    }
}
