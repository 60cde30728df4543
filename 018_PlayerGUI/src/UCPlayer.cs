/*
 * Builds a Windows Forms player panel tied to one selected PlayerWrapper at a time. Clicks,
 * scrolls and toggles are forwarded as events that carry the control's current values and, for
 * most of them, the selected wrapper's WavOutDevID, or -1 when nothing is selected. The control
 * never changes its own toggles. State comes back through the Invoke* methods, which all pass
 * through OnControlThread. It drops calls for any other device id or made after disposal, and
 * queues the rest onto the UI thread. ApplyNewStateFromComponent and ShowPosition keep the
 * buttons, the caption, the position bar, the time text and the oscillogram cursor in step.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using OscillogramBuilder.OscilloBox;

namespace PlayerGUI
{
    /// <summary>
    /// The player control: title, oscillogram, position, level meters and the player's buttons and
    /// sliders. User commands are raised as events with the device id of the selected player
    /// (PlayerWrapperSelected), whose wrapper acts on them; the player's state comes back through
    /// the Invoke* methods, which may be called on any thread and show only the selected player.
    /// </summary>
    public class UCPlayer : UserControl
    {
        public delegate void OnChecked();
        /// <summary>
        /// The int argument is the device id from PlayerWrapperSelectedIndex, not an index into a
        /// list.
        /// </summary>
        public delegate void delegateOnClickButton(int PlayerWrapperSelectedIndex);
        public delegate void delegateOnPositionMouseUp(int pos, int PlayerWrapperSelectedIndex);
        public delegate void delegateOnRingClick(bool currentRingEnabled, int PlayerWrapperSelectedIndex);
        public delegate void delegateOnVolumeScroll(int pos, int PlayerWrapperSelectedIndex);
        public delegate void delegateOnBalanceSettingChanged(int val);
        public delegate void delegateOnMixerChanged(int cmd);
        public delegate void delegateOnAruChanged(bool enabled);
        public delegate void delegateOnSpeechSearchEnabled(bool enabled, int PlayerWrapperSelectedIndex);
        public delegate void delegateOnStretcherChanged(int k, int PlayerWrapperSelectedIndex);
        public delegate void delegateOnDenoiserEnabled(bool enabled, int PlayerWrapperSelectedIndex);
        public delegate void delegateOnSettingsButtonClicked(int PlayerWrapperSelectedIndex);
        public delegate void delegateOnPropertyClicked(int PlayerWrapperSelectedIndex);
        /// <summary>
        /// Their signatures match InvokePositionChange and InvokeChangeVolumeBalance.
        /// </summary>
        public delegate void delegatePositionChange(int pos, int waveoutdevid);
        public delegate void delegateInvokeChangeVolumeBalance(int volume, int balance, int waveoutdevid);

        public event OnChecked EventOnTrackChecked;
        public event delegateOnClickButton OnStopButtonClick;
        public event delegateOnClickButton OnPositionMouseDown;
        public event delegateOnPositionMouseUp OnPositionMouseUp;
        public event delegateOnClickButton OnCloseButtonClick;
        public event delegateOnRingClick OnRingClick;
        public event delegateOnVolumeScroll OnVolumeScroll;
        public event delegateOnBalanceSettingChanged OnBalanceSettingChanged;
        public event delegateOnMixerChanged OnMixerChanged;
        public event delegateOnAruChanged OnAruChanged;
        public event delegateOnSpeechSearchEnabled OnSpeechSearchEnabled;
        public event delegateOnStretcherChanged OnStretcherChanged;
        public event delegateOnDenoiserEnabled OnDenoiserEnabled;
        public event delegateOnSettingsButtonClicked OnSettingsButtonClicked;
        public event delegateOnPropertyClicked OnPropertyClicked;

        public OscillogramBox oscillogramViewer;

        /// <summary>
        /// Whether the settings dialog shows the video settings too.
        /// </summary>
        public bool _IsShowVideoSettings;

        private readonly Label title = new Label { Dock = DockStyle.Top, Height = 20 };
        private readonly Label time = new Label { AutoSize = true };
        /// <summary>
        /// Maximum starts at 0, so the bar holds only position 0 until InvokeSetFileSize gives the
        /// length. Its unit is milliseconds, as ShowPosition formats it.
        /// </summary>
        private readonly TrackBar position = new TrackBar { Dock = DockStyle.Bottom, TickStyle = TickStyle.None, Maximum = 0 };
        private readonly FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true };
        private readonly Button play = new Button { AutoSize = true };
        private readonly Button stop = new Button { Text = "Стоп", AutoSize = true };
        private readonly Button close = new Button { Text = "Закрыть", AutoSize = true };
        private readonly CheckBox ring = ToggleButton("Кольцо");
        private readonly CheckBox denoiser = ToggleButton("Шумоподавление");
        private readonly CheckBox aru = ToggleButton("АРУ");
        private readonly CheckBox speechSearch = ToggleButton("Поиск речи");
        private readonly TrackBar volume = new TrackBar { Maximum = 100, TickStyle = TickStyle.None, Width = 100 };
        private readonly TrackBar balance = new TrackBar { Minimum = -10, Maximum = 10, TickStyle = TickStyle.None, Width = 80 };
        /// <summary>
        /// Starts at 100. The scroll value is sent unchanged, and values coming back are clamped to
        /// 50..200 by InvokeChangeStretcherK.
        /// </summary>
        private readonly TrackBar stretcher = new TrackBar { Minimum = 50, Maximum = 200, Value = 100, SmallChange = 10, TickStyle = TickStyle.None, Width = 80 };
        /// <summary>
        /// Index 0 is the left meter and index 1 the right one, as InvokeLevelChange and
        /// InvokeMixer use them.
        /// </summary>
        private readonly ProgressBar[] levels = { new ProgressBar { Width = 60 }, new ProgressBar { Width = 60 } };
        private readonly Button settings = new Button { Text = "Настройки", AutoSize = true };
        private readonly Button properties = new Button { Text = "Свойства", AutoSize = true };

        public UCPlayer()
        {
            oscillogramViewer = new OscillogramBox { Dock = DockStyle.Fill };
            buttons.Controls.AddRange(new Control[] { play, stop, close, time, ring, denoiser, aru, speechSearch,
                volume, balance, stretcher, levels[0], levels[1], settings, properties });
            // Docking is laid out from the last-added control back. The title, the button row and
            // the position bar take their edges first, and the Fill oscillogram gets what is left,
            // so reordering this array changes the layout.
            Controls.AddRange(new Control[] { oscillogramViewer, position, buttons, title });
            Size = new Size(760, 260);

            play.Click += (s, e) => PlayOrPause();
            stop.Click += (s, e) => OnStopButtonClick?.Invoke(PlayerWrapperSelectedIndex);
            close.Click += (s, e) => OnCloseButtonClick?.Invoke(PlayerWrapperSelectedIndex);
            position.MouseDown += (s, e) => OnPositionMouseDown?.Invoke(PlayerWrapperSelectedIndex);
            // A seek is reported only on release, with the bar's value in milliseconds; MouseDown
            // raises its own event before it.
            position.MouseUp += (s, e) => OnPositionMouseUp?.Invoke(position.Value, PlayerWrapperSelectedIndex);
            // The toggles pass their current state; the wrapper asks the player for the other one.
            ring.Click += (s, e) => OnRingClick?.Invoke(ring.Checked, PlayerWrapperSelectedIndex);
            denoiser.Click += (s, e) => OnDenoiserEnabled?.Invoke(denoiser.Checked, PlayerWrapperSelectedIndex);
            // Unlike the other toggles, the AGC and balance events carry no device id.
            aru.Click += (s, e) => OnAruChanged?.Invoke(aru.Checked);
            speechSearch.Click += (s, e) => OnSpeechSearchEnabled?.Invoke(speechSearch.Checked, PlayerWrapperSelectedIndex);
            volume.Scroll += (s, e) => OnVolumeScroll?.Invoke(volume.Value, PlayerWrapperSelectedIndex);
            balance.Scroll += (s, e) => OnBalanceSettingChanged?.Invoke(balance.Value);
            stretcher.Scroll += (s, e) => OnStretcherChanged?.Invoke(stretcher.Value, PlayerWrapperSelectedIndex);
            settings.Click += (s, e) => OnSettingsButtonClicked?.Invoke(PlayerWrapperSelectedIndex);
            properties.Click += (s, e) => OnPropertyClicked?.Invoke(PlayerWrapperSelectedIndex);
            SetPlayButtonCaption(true);
            // Starts in the no-file state: file controls disabled, the play caption shown, and the
            // time text reading 00:00 / 00:00.
            ApplyNewStateFromComponent(PlayerWrapper.PlayerFormState.FileNotLoaded, 0, PlayerWrapperSelectedIndex);
        }

        /// <summary>
        /// Appearance.Button draws the check box as a push button that stays pressed while Checked.
        /// </summary>
        private static CheckBox ToggleButton(string text)
        {
            // The state changes only when the player reports it.
            return new CheckBox { Text = text, Appearance = Appearance.Button, AutoCheck = false, AutoSize = true };
        }

        private PlayerWrapper m_PlayerWrapperSelected;

        /// <summary>
        /// The player whose state the control shows and whose device id its events carry; selecting
        /// it makes the player report its state.
        /// </summary>
        public PlayerWrapper PlayerWrapperSelected
        {
            get { return m_PlayerWrapperSelected; }
            set
            {
                // Set before OnPlayerWrapperSelectedChange runs, so any state reported during that
                // call already matches the new device id. A null value makes every Invoke* call
                // that carries a real device id get dropped.
                m_PlayerWrapperSelected = value;
                if (value != null)
                    value.OnPlayerWrapperSelectedChange();
            }
        }

        private int PlayerWrapperSelectedIndex
        {
            get { return m_PlayerWrapperSelected == null ? -1 : m_PlayerWrapperSelected.WavOutDevID; }
        }

        private void PlayOrPause()
        {
            // The field is read once, so the null check and the player calls use the same wrapper.
            PlayerWrapper wrapper = m_PlayerWrapperSelected;
            if (wrapper == null)
                return;
            try
            {
                // Playing or rewinding pauses; any other state, including FileNotLoaded, calls
                // Play.
                if (wrapper.PlayerState == PlayerWrapper.PlayerFormState.FileOpenedPlayed || wrapper.PlayerState == PlayerWrapper.PlayerFormState.FileOpenedRewinding)
                    wrapper.Player.Pause();
                else
                    wrapper.Player.Play();
            }
            catch (Exception)
            {
                // Any exception from Play or Pause is shown as an output device failure, using the
                // default resource tag.
                PlayerError.ShowDefaultWavOutDeviceError();
            }
        }

        /// <summary>
        /// Runs on the control's thread: queued when called from another thread, so the player's
        /// thread never waits for the interface.
        /// </summary>
        private void OnControlThread(int waveoutdevid, Action action)
        {
            // The check runs on the calling thread before queuing and is not repeated when the
            // queued action runs. With device 1 selected, a call for device 3 is dropped; with
            // nothing selected, only -1 passes.
            if (IsDisposed || waveoutdevid != PlayerWrapperSelectedIndex)
                return;
            // BeginInvoke returns without waiting; queued actions run on the UI thread in the
            // order they were queued.
            if (InvokeRequired)
                BeginInvoke(action);
            else
                action();
        }

        /// <summary>
        /// Stops and closes the selected player's file, as its buttons do.
        /// </summary>
        public void StopClose()
        {
            // The stop event is raised before the close event.
            OnStopButtonClick?.Invoke(PlayerWrapperSelectedIndex);
            OnCloseButtonClick?.Invoke(PlayerWrapperSelectedIndex);
        }

        public void SetTitle(string _title, string _dateTime)
        {
            // Trim removes the joining space when either part is empty; ("", "") gives an empty
            // title.
            title.Text = (_title + " " + _dateTime).Trim();
        }

        /// <summary>
        /// True shows the play caption, false the pause caption.
        /// </summary>
        public void SetPlayButtonCaption(bool _play)
        {
            play.Text = _play ? "Играть" : "Пауза";
        }

        internal void InvokeApplyNewStateFromComponent(PlayerWrapper.PlayerFormState playerFormState, int pos, int waveoutdevid)
        {
            OnControlThread(waveoutdevid, () => ApplyNewStateFromComponent(playerFormState, pos, waveoutdevid));
        }

        private void ApplyNewStateFromComponent(PlayerWrapper.PlayerFormState playerFormState, int pos, int waveoutdevid)
        {
            bool loaded = playerFormState != PlayerWrapper.PlayerFormState.FileNotLoaded;
            EnableControls(loaded);
            // The caption shows play in every state except playing and rewinding.
            SetPlayButtonCaption(playerFormState != PlayerWrapper.PlayerFormState.FileOpenedPlayed && playerFormState != PlayerWrapper.PlayerFormState.FileOpenedRewinding);
            if (!loaded)
            {
                // A zero Maximum also pulls the bar's value down to 0, because the bar keeps its
                // value within range.
                position.Maximum = 0;
                SetTitle("", "");
            }
            ShowPosition(pos);
        }

        private void EnableControls(bool enabled)
        {
            // Only these six depend on a loaded file. Volume, balance, stretcher, the denoiser,
            // AGC and speech search toggles, and settings keep their state.
            foreach (Control control in new Control[] { play, stop, close, position, ring, properties })
                control.Enabled = enabled;
        }

        private void ShowPosition(int pos)
        {
            // Clamped first because TrackBar.Value throws outside Minimum..Maximum. For example,
            // pos 90000 with Maximum 60000 shows 60000.
            position.Value = Math.Max(0, Math.Min(pos, position.Maximum));
            // The mm:ss format ignores hours: 3725000 ms (1 h 2 min 5 s) shows as 02:05.
            time.Text = string.Format("{0:mm\\:ss} / {1:mm\\:ss}", TimeSpan.FromMilliseconds(position.Value), TimeSpan.FromMilliseconds(position.Maximum));
            // Milliseconds to seconds: 1500 becomes 1.5.
            oscillogramViewer.CursorPosInSeconds = position.Value / 1000.0;
        }

        public void InvokeLevelChange(int left, int right, int waveoutdevid)
        {
            // dB to the meters: -60 dB and below is empty, 0 dB full.
            OnControlThread(waveoutdevid, () =>
            {
                // Integer arithmetic: -30 dB gives 100 - 50 = 50; -90 gives -50, clamped to 0; +6
                // gives 110, clamped to 100; -1 gives 99, because -100/60 truncates to -1.
                levels[0].Value = Math.Max(0, Math.Min(100, 100 + left * 100 / 60));
                levels[1].Value = Math.Max(0, Math.Min(100, 100 + right * 100 / 60));
            });
        }

        public void InvokeChangeVolumeBalance(int volumeValue, int balanceValue, int waveoutdevid)
        {
            OnControlThread(waveoutdevid, () =>
            {
                // Values outside the bars' ranges are clamped: a balance of 15 shows as 10, and a
                // volume of -5 shows as 0.
                volume.Value = Math.Max(volume.Minimum, Math.Min(volumeValue, volume.Maximum));
                balance.Value = Math.Max(balance.Minimum, Math.Min(balanceValue, balance.Maximum));
            });
        }

        public void InvokePositionChange(int pos, int waveoutdevid)
        {
            OnControlThread(waveoutdevid, () => ShowPosition(pos));
        }

        public void InvokeSetFileSize(int size, int waveoutdevid)
        {
            OnControlThread(waveoutdevid, () =>
            {
                // A negative size becomes 0. LargeChange is a tenth of the size and at least 1:
                // 60000 gives 6000, and 5 gives 1.
                position.Maximum = Math.Max(0, size);
                position.LargeChange = Math.Max(1, size / 10);
                // Re-shows the current value so the time text and cursor reflect the new length
                // and any clamping.
                ShowPosition(position.Value);
            });
        }

        public void InvokeSetRingButtonImage(bool mode, int waveoutdevid)
        {
            // Setting Checked in code does not raise Click, so this does not send OnRingClick
            // back.
            OnControlThread(waveoutdevid, () => ring.Checked = mode);
        }

        public void InvokeEnableControls(bool enabled, int waveoutdevid)
        {
            OnControlThread(waveoutdevid, () => EnableControls(enabled));
        }

        /// <summary>
        /// A processing object switched on or off by the player: 1 denoiser, 2 AGC, 3 speech search.
        /// </summary>
        public void InvokeObjectEnabled(int objIndex, int cmd, int waveoutdevid)
        {
            // Only 1, 2 and 3 are acted on; 0, 4 and other values are ignored. Any nonzero cmd
            // means on.
            if (Enum.IsDefined(typeof(ObjectOrder), objIndex))
                InvokeSetObjectButtonImage((ObjectOrder)objIndex, cmd != 0, waveoutdevid);
        }

        public void InvokeSetObjectButtonImage(ObjectOrder objectCode, bool enabled, int waveoutdevid)
        {
            // The button is chosen before queuing: NOISESUPESSOR maps to the denoiser, SPIRIT to
            // AGC, and any other code to speech search.
            CheckBox button = objectCode == ObjectOrder.NOISESUPESSOR ? denoiser : objectCode == ObjectOrder.SPIRIT ? aru : speechSearch;
            OnControlThread(waveoutdevid, () => button.Checked = enabled);
        }

        public void InvokeChangeStretcherK(int speed, int waveoutdevid)
        {
            // A speed outside 50..200 is clamped: 250 shows as 200.
            OnControlThread(waveoutdevid, () => stretcher.Value = Math.Max(stretcher.Minimum, Math.Min(speed, stretcher.Maximum)));
        }

        /// <summary>
        /// A channel of the mixer: a muted channel's meter is greyed out.
        /// </summary>
        public void InvokeMixer(int channel, bool mute, bool solo, int left, int right, int waveoutdevid)
        {
            // Only channels 0 and 1 have meters, and other channels are ignored; of the arguments,
            // only mute changes the display.
            if (channel >= 0 && channel < levels.Length)
                OnControlThread(waveoutdevid, () => levels[channel].Enabled = !mute);
        }

        public void InvokeEndOfFile(int waveoutdevid)
        {
            OnControlThread(waveoutdevid, () =>
            {
                // At end of file the caption goes back to play and the bar moves to its maximum.
                SetPlayButtonCaption(true);
                ShowPosition(position.Maximum);
            });
        }

        public void ShowProperties(int channels, string format, int rate)
        {
            // Modal over this control's form; the caller waits until the box is closed.
            MessageBox.Show(this, string.Format("Каналов: {0}\nФормат: {1}\nЧастота: {2} Гц", channels, format, rate), "Свойства файла");
        }

        public void SetOscillogramShowTextLabels(bool enabled)
        {
            oscillogramViewer.ShowTextLabelToolTip = enabled;
        }

        public bool GetOscillogramShowTextLabels()
        {
            return oscillogramViewer.ShowTextLabelToolTip;
        }

        /// <summary>
        /// A sound file of a group, starting at an offset within the group.
        /// </summary>
        public class FileDescriptor
        {
            public string FileName { get; set; }
            public int StartOffsetInMs { get; set; }
        }

        /// <summary>
        /// Files played as one group.
        /// </summary>
        public class FilegroupDescriptor
        {
            private readonly string m_Name;
            /// <summary>
            /// Files stay in the order they were added, and duplicates and nulls are accepted.
            /// </summary>
            private readonly List<FileDescriptor> m_Files = new List<FileDescriptor>();

            public FilegroupDescriptor(string name)
            {
                m_Name = name;
            }

            public void AddFile(FileDescriptor file)
            {
                m_Files.Add(file);
            }
        }
    }
}
