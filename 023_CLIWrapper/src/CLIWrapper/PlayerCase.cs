/*
 * Wraps a native playback engine behind a managed class, reached through Module1 calls on the
 * m_Pcore pointer. Construction allocates a native PlayerEvents block and registers one private
 * method per native event; each of those methods forwards its arguments to a public .NET event.
 * The public methods and properties pass m_Pcore to one Module1 function each. Most of them log a
 * LogHelper warning when that call returns false, and several also report failure. ReleaseNative
 * frees the events block and then the PCORE block. Dispose and the finalizer both run it, and
 * nulling the pointers makes any later run do nothing.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Security;

namespace CLIWrapper
{
    public partial class PlayerCase : IDisposable
    {
        #region Constructors

        /// <summary>
        /// Forwards to the two-argument Init overload, passing 0 as the second argument, and
        /// returns that overload's result unchanged.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool Init(Int32 _waveoutdevid)
        {
            return Init(_waveoutdevid, 0);
        }

        /// <summary>
        /// Creates the native events block and hooks every native event to a managed forwarder. The
        /// constructor calls it once, after both pointers have been set to null.
        /// </summary>
        private unsafe void Init()
        {
            // The block is 45 pointer-sized slots: 360 bytes in a 64-bit process and 180 bytes in
            // a 32-bit one.
            PlayerEvents* mem = (PlayerEvents*)Module1.@new((uint)(45 * sizeof(void*)));
            // success is set to true on both branches, so the finally block frees mem only when
            // PlayerEventsConstruct throws before the assignment completes.
            bool success = false;
            try
            {
                // A null allocation takes the else branch, which stores a null events pointer
                // instead of constructing into it.
                if ((UInt32*)mem != null)
                {
                    this.m_PcoreEvents = Module1.PlayerEventsConstruct(mem);
                    success = true;
                }
                else
                {
                    // The null pointer stored here is the one the registration calls below
                    // receive.
                    this.m_PcoreEvents = (PlayerEvents*)null;
                    success = true;
                }
            }
            finally
            {
                // If we failed init and we own memory, free it.
                if (success == false)
                    Module1.delete(mem);
            }

            // Assign callbacks

            OpenFileCallbackDelegate OnOpenNativeCallbackHandler = new OpenFileCallbackDelegate(OnOpenNativeCallback);
            // Each pair wraps a private forwarder in a delegate and stores it in the events block
            // through the matching setter. When the engine fires that event, the forwarder raises
            // the corresponding public event.
            Module1.PlayerEventsSetOpenFile(m_PcoreEvents, OnOpenNativeCallbackHandler);

            CloseFileCallbackDelegate OnCloseNativeCallbackHandler = new CloseFileCallbackDelegate(OnCloseNativeCallback);
            Module1.PlayerEventsSetCloseFile(m_PcoreEvents, OnCloseNativeCallbackHandler);

            // A single native state callback feeds three public events (OnPlay, OnPause and
            // OnStop), chosen by the state code.
            StateCallbackDelegate OnStateNativeCallbackHandler = new StateCallbackDelegate(OnStateNativeCallback);
            Module1.PlayerEventsSetState(m_PcoreEvents, OnStateNativeCallbackHandler);

            AgcCallbackDelegate OnAgcNativeCallbackHandler = new AgcCallbackDelegate(OnAgcNativeCallback);
            Module1.PlayerEventsSetAgc(m_PcoreEvents, OnAgcNativeCallbackHandler);

            BeginGroupConfigCallbackDelegate OnBegConfNativeCallbackHandler = new BeginGroupConfigCallbackDelegate(OnBegConfNativeCallback);
            Module1.PlayerEventsSetBeginGroupConfig(m_PcoreEvents, OnBegConfNativeCallbackHandler);

            EndGroupConfigCallbackDelegate OnEndConfNativeCallbackHandler = new EndGroupConfigCallbackDelegate(OnEndConfNativeCallback);
            Module1.PlayerEventsSetEndGroupConfig(m_PcoreEvents, OnEndConfNativeCallbackHandler);

            EndOfFileCallbackDelegate OnEndOfFileNativeCallbackHandler = new EndOfFileCallbackDelegate(OnEndOfFileNativeCallback);
            Module1.PlayerEventsSetEndOfFile(m_PcoreEvents, OnEndOfFileNativeCallbackHandler);

            DenoiserCallbackDelegate OnDenoiserNativeCallbackHandler = new DenoiserCallbackDelegate(OnDenoiserNativeCallback);
            Module1.PlayerEventsSetDenoiser(m_PcoreEvents, OnDenoiserNativeCallbackHandler);

            GainBalanceCallbackDelegate OnGainBalanceNativeCallbackHandler = new GainBalanceCallbackDelegate(OnGainBalanceNativeCallback);
            Module1.PlayerEventsSetGainBalance(m_PcoreEvents, OnGainBalanceNativeCallbackHandler);

            HLFilterCallbackDelegate OnHLFilterNativeCallbackHandler = new HLFilterCallbackDelegate(OnHLFilterNativeCallback);
            Module1.PlayerEventsSetHLFilter(m_PcoreEvents, OnHLFilterNativeCallbackHandler);

            // Native channel-state reports surface as the public OnMixer event, with the same five
            // values SetMixer sends.
            ChannelStateCallbackDelegate OnMixerNativeCallbackHandler = new ChannelStateCallbackDelegate(OnMixerNativeCallback);
            Module1.PlayerEventsSetChannelState(m_PcoreEvents, OnMixerNativeCallbackHandler);

            // Per-channel level arrays from the engine reach subscribers through
            // OnMixerChannelsLevel.
            LevelIndicatorCallbackDelegate OnMixerChannelsLevelNativeCallbackHandler = new LevelIndicatorCallbackDelegate(OnMixerChannelsLevelNativeCallback);
            Module1.PlayerEventsSetLevelIndicator(m_PcoreEvents, OnMixerChannelsLevelNativeCallbackHandler);

            ChannelsCountCallbackDelegate OnMixerChannelsCounterNativeCallbackHandler = new ChannelsCountCallbackDelegate(OnMixerChannelsCounterNativeCallback);
            Module1.PlayerEventsSetChannelsCount(m_PcoreEvents, OnMixerChannelsCounterNativeCallbackHandler);

            MonitoringCallbackDelegate OnMonitorNativeCallbackHandler = new MonitoringCallbackDelegate(OnMonitorNativeCallback);
            Module1.PlayerEventsSetMonitoring(m_PcoreEvents, OnMonitorNativeCallbackHandler);

            ObjectCallbackDelegate OnObjectNativeCallbackHandler = new ObjectCallbackDelegate(OnObjectNativeCallback);
            Module1.PlayerEventsSetObject(m_PcoreEvents, OnObjectNativeCallbackHandler);

            PositionCallbackDelegate OnPositionChangeNativeCallbackHandler = new PositionCallbackDelegate(OnPositionChangeNativeCallback);
            Module1.PlayerEventsSetPosition(m_PcoreEvents, OnPositionChangeNativeCallbackHandler);

            RingCallbackDelegate OnRingNativeCallbackHandler = new RingCallbackDelegate(OnRingNativeCallback);
            Module1.PlayerEventsSetRing(m_PcoreEvents, OnRingNativeCallbackHandler);

            RingSizeCallbackDelegate OnRingSizeNativeCallbackHandler = new RingSizeCallbackDelegate(OnRingSizeNativeCallback);
            Module1.PlayerEventsSetRingSize(m_PcoreEvents, OnRingSizeNativeCallbackHandler);

            FileSizeCallbackDelegate OnSetFileSizeNativeCallbackHandler = new FileSizeCallbackDelegate(OnSetFileSizeNativeCallback);
            Module1.PlayerEventsSetFileSize(m_PcoreEvents, OnSetFileSizeNativeCallbackHandler);

            SpeechSearchCallbackDelegate OnSpeechSearchNativeCallbackHandler = new SpeechSearchCallbackDelegate(OnSpeechSearchNativeCallback);
            Module1.PlayerEventsSetSpeechSearch(m_PcoreEvents, OnSpeechSearchNativeCallbackHandler);

            StretcherCallbackDelegate OnStretcherNativeCallbackHandler = new StretcherCallbackDelegate(OnStretcherNativeCallback);
            Module1.PlayerEventsSetStretcher(m_PcoreEvents, OnStretcherNativeCallbackHandler);

            // Native volume reports are raised as OnLevelChanged; the class has no separate volume
            // event.
            VolumeCallbackDelegate OnVolChangedNativeCallbackHandler = new VolumeCallbackDelegate(OnVolumeChangeNativeCallback);
            Module1.PlayerEventsSetVolume(m_PcoreEvents, OnVolChangedNativeCallbackHandler);
        }

        /// <summary>
        /// The constructor leaves this null. ReleaseNative passes it to PcoreDispose, deletes it
        /// when it is non-null, and then nulls it.
        /// </summary>
        private unsafe PCORE* m_Pcore;	/**< A pointer to the PCORE structure. */
        /// <summary>
        /// This is the block allocated in Init(). ReleaseNative destructs, deletes and nulls it.
        /// </summary>
        private unsafe PlayerEvents* m_PcoreEvents;	/**< A pointer to the PlayerEvents structure. */

        /// <summary>
        /// The order is: clear both pointers, initialise LogHelper so warnings can be written, then
        /// build and register the native event callbacks.
        /// </summary>
        public unsafe PlayerCase()
        {
            m_Pcore = (PCORE*)null;
            m_PcoreEvents = (PlayerEvents*)null;

            LogHelper.Init();

            Init();
        }

        #endregion

        #region Destructors

        /// <summary>
        /// Does the same native teardown as Dispose, through ReleaseNative.
        /// </summary>
        private void PrivateDispose()
        {
            ReleaseNative();
        }

        /// <summary>
        /// Teardown order: first PcoreIsDisposed on the core, then the events block is destructed
        /// and freed, and only after that is the core disposed and freed. Each pointer is nulled
        /// after its branch, so a second call finds both null and does nothing.
        /// </summary>
        private unsafe void ReleaseNative()
        {
            // Release PCORE

            PCORE *pc = m_Pcore;
            if (pc != null)
            {
                // The result of PcoreIsDisposed is ignored here; the call only runs when a core
                // pointer exists.
                Module1.PcoreIsDisposed(pc);
            }

            // Release PlayerEvents
            PlayerEvents *pcoreEvents = m_PcoreEvents;
            if (pcoreEvents != null)
            {
                // PlayerEventsDestruct runs first so the block is cleaned up before delete returns
                // its memory.
                Module1.PlayerEventsDestruct(pcoreEvents);
                Module1.delete(pcoreEvents);
            }
            // Nulling the field here means a later ReleaseNative, from Dispose or the finalizer,
            // skips this branch.
            m_PcoreEvents = (PlayerEvents*)null;

            // m_Pcore is read again from the field rather than reusing the earlier local.
            pc = m_Pcore;
            if (pc != null)
            {
                Module1.PcoreDispose(pc);
                Module1.delete(pc);
            }
            m_Pcore = (PCORE*)null;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Calls PcoreReset on the core and returns nothing to the caller.
        /// </summary>
        public unsafe void GetMixer()
        {
            Module1.PcoreReset(m_Pcore);
        }

        /// <summary>
        /// Returns exactly what PcoreIsOpen reports for the core, with no other call and no
        /// logging.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool CloseFile()
        {
            return Module1.PcoreIsOpen(m_Pcore);
        }

        /// <summary>
        /// Runs PcoreRollback, and when it reports false follows with PcoreCommit. The result of
        /// PcoreCommit is ignored.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool Play()
        {
            if (!Module1.PcoreRollback(m_Pcore))
            {
                Module1.PcoreCommit(m_Pcore);
            }

            // The caller always sees true, whatever either native call returned.
            return true;
        }

        /// <summary>
        /// Same pattern as Play, but gated on PcoreIsDisposed: PcoreCommit runs only when that call
        /// returns false. The method always returns true.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool Stop()
        {
            if (!Module1.PcoreIsDisposed(m_Pcore))
            {
                Module1.PcoreCommit(m_Pcore);
            }

            return true;
        }

        /// <summary>
        /// Same pattern as Play with PcoreFlush: PcoreCommit runs when the flush reports false. The
        /// method always returns true.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool Pause()
        {
            if (!Module1.PcoreFlush(m_Pcore))
            {
                Module1.PcoreCommit(m_Pcore);
            }

            return true;
        }

        /// <summary>
        /// Passes the on/off flag and the two bounds to PcoreRing, and calls PcoreCommit when that
        /// returns false. The method always returns true. For example, Ring(true, 5000, 1000) sends
        /// exactly those three values.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool Ring([MarshalAs(UnmanagedType.U1)] Boolean _onoff, Int32 _high, Int32 _low)
        {
            if (!Module1.PcoreRing(m_Pcore, _onoff, _high, _low))
            {
                Module1.PcoreCommit(m_Pcore);
            }

            return true;
        }

        /// <summary>
        /// Uses the parameterless PcoreRing overload with the same commit-on-false handling, and
        /// also always returns true.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool RingOn()
        {
            if (!Module1.PcoreRing(m_Pcore))
            {
                Module1.PcoreCommit(m_Pcore);
            }

            return true;
        }

        /// <summary>
        /// Unlike the transport methods, this one reports failure: a false result from
        /// PcoreTryReplace is logged and returned as false.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool Object(Int32 _obj, Int32 _cmd)
        {
            if (!Module1.PcoreTryReplace(m_Pcore, _obj, _cmd))
            {
                LogHelper.Warn("PlayerCase::Object: Can't set object");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Calls PcoreCommit and only logs when it fails; nothing is returned to the caller.
        /// </summary>
        public unsafe void GetPlayerState()
        {
            if (!Module1.PcoreCommit(m_Pcore))
            {
                LogHelper.Warn("PlayerCase::GetPlayerState: Can't get player state");
            }
        }

        /// <summary>
        /// Logs a warning whenever PcoreIsEmpty returns false; no value is returned either way.
        /// </summary>
        public unsafe void GetStateObjects()
        {
            if (!Module1.PcoreIsEmpty(m_Pcore))
            {
                LogHelper.Warn("PlayerCase::GetStateObjects: Can't get state objects");
            }
        }

        /// <summary>
        /// Hands the coefficient to PcoreTryRemove and returns false, after logging, when that call
        /// fails.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool SetAgc(Int32 _coefficient)
        {
            if (!Module1.PcoreTryRemove(m_Pcore, _coefficient))
            {
                LogHelper.Warn("PlayerCase::SetAgc: Can't set agc");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Both mode and depth go to PcoreTryRange in one call; a false result is logged and
        /// returned.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool SetDenoiser(Int32 _mode, Int32 _depth)
        {
            if (!Module1.PcoreTryRange(m_Pcore, _mode, _depth))
            {
                LogHelper.Warn("PlayerCase::SetDenoiser: Can't set denoiser");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Sends one channel's mute, solo, left and right settings in a single call. The native
        /// result is not checked, so failures are neither logged nor reported.
        /// </summary>
        public unsafe void SetMixer(Int32 _channelId, [MarshalAs(UnmanagedType.U1)] bool _mute, [MarshalAs(UnmanagedType.U1)] bool _solo, Int32 _left, Int32 _right)
        {
            Module1.PcoreAssignFlags(m_Pcore, _channelId, _mute, _solo, _left, _right);
        }

        /// <summary>
        /// A nonzero value takes the open branch and zero takes the close branch. For example, 3
        /// leads to PcoreTruncate(core, 3), while 0 leads to PcoreClearAll. Either native failure
        /// is logged and returned as false.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool SetMonitoring(Int32 _val)
        {
            if (_val != 0)
            {
                // The result of this PcoreIsOpen call is discarded; the outcome depends only on
                // PcoreTruncate.
                Module1.PcoreIsOpen(m_Pcore);
                if (!Module1.PcoreTruncate(m_Pcore, _val))
                {
                    LogHelper.Warn("PlayerCase::SetMonitoring: Can't open monitoring");
                    return false;
                }
            }
            else
            {
                // The zero case passes no value to the engine, only the core pointer.
                if (!Module1.PcoreClearAll(m_Pcore))
                {
                    LogHelper.Warn("PlayerCase::SetMonitoring: Can't close monitoring");
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Forwards the threshold to PcoreTrySeek and returns false, with a warning, if it fails.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool SetSpeechSearch(Int32 _threshold)
        {
            if (!Module1.PcoreTrySeek(m_Pcore, _threshold))
            {
                LogHelper.Warn("PlayerCase::SetSpeechSearch: Can't set speech search");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Forwards the speed to PcoreTryAdvance and returns false, with a warning, if it fails.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool SetStretcher(Int32 _speed)
        {
            if (!Module1.PcoreTryAdvance(m_Pcore, _speed))
            {
                LogHelper.Warn("PlayerCase::SetStretcher: Can't set stretcher");
                return false;
            }

            return true;
        }

        #endregion

        /// <summary>
        /// The engine also reports the current balance through OnGainBalance.
        /// </summary>
        public unsafe Int32 Balance
        {
            // The getter hands the engine the address of a local that starts at 0. If
            // PcoreReadIntPtr fails, a warning is logged and whatever the local then holds is
            // returned, which is 0 unless the call wrote to it first.
            get
            {
                int value = 0;
                if (!Module1.PcoreReadIntPtr(m_Pcore, &value))
                {
                    LogHelper.Warn("PlayerCase::GetBalance: Can't get balance");
                }
                return value;
            }
            // The setter writes through PcoreSetFlag; a failure is only logged, so the caller
            // cannot tell whether the value took effect.
            set
            {
                if (!Module1.PcoreSetFlag(m_Pcore, value))
                {
                    LogHelper.Warn("PlayerCase::SetBalance: Can't set balance");
                }
            }
        }

        /// <summary>
        /// Makes the same PcoreSetFlag call and logs the same warning as the Balance setter.
        /// </summary>
        private unsafe void SetBalance(Int32 _val)
        {
            if (!Module1.PcoreSetFlag(m_Pcore, _val))
            {
                LogHelper.Warn("PlayerCase::SetBalance: Can't set balance");
            }
        }

        /// <summary>
        /// Reads come from PcoreQueryIntPtr into a zero-initialised local. A failed read logs and
        /// returns that local.
        /// </summary>
        public unsafe Int32 CurrentPos
        {
            get
            {
                int value = 0;
                if (!Module1.PcoreQueryIntPtr(m_Pcore, &value))
                {
                    LogHelper.Warn("PlayerCase::GetCurrentPos: Can't get pos");
                }
                return value;
            }
            set
            {
                // && short-circuits, so when PcoreIsReady is false PcoreApplyInt is never called
                // and no warning is written; the new position is dropped silently.
                if (Module1.PcoreIsReady(m_Pcore) && !Module1.PcoreApplyInt(m_Pcore, value))
                {
                    LogHelper.Warn("PlayerCase::SetCurrentPos: Can't set pos");
                }
            }
        }

        /// <summary>
        /// Applies the same readiness gate and PcoreApplyInt call as the CurrentPos setter.
        /// </summary>
        private unsafe void SetCurrentPos(Int32 _val)
        {
            if (Module1.PcoreIsReady(m_Pcore) && !Module1.PcoreApplyInt(m_Pcore, _val))
            {
                LogHelper.Warn("PlayerCase::SetCurrentPos: Can't set pos");
            }
        }

        /// <summary>
        /// Write-only, with the same readiness gate as CurrentPos. When the core is not ready the
        /// value is ignored without a warning; otherwise PcoreCheckInt receives it.
        /// </summary>
        public unsafe Int32 StopPos
        {
            set
            {
                if (Module1.PcoreIsReady(m_Pcore) && !Module1.PcoreCheckInt(m_Pcore, value))
                {
                    LogHelper.Warn("PlayerCase::SetStopPos: Can't set stop pos");
                }
            }
        }

        /// <summary>
        /// Applies the same readiness gate and PcoreCheckInt call as the StopPos setter.
        /// </summary>
        private unsafe void SetStopPos(Int32 _val)
        {
            if (Module1.PcoreIsReady(m_Pcore) && !Module1.PcoreCheckInt(m_Pcore, _val))
            {
                LogHelper.Warn("PlayerCase::SetStopPos: Can't set stop pos");
            }
        }

        /// <summary>
        /// Write-only and not gated on readiness; each assignment goes straight to PcoreTestInt,
        /// and a failure is only logged.
        /// </summary>
        public unsafe Int32 Gain
        {
            set
            {
                if (!Module1.PcoreTestInt(m_Pcore, value))
                {
                    LogHelper.Warn("PlayerCase::SetGain: Can't set gain");
                }
            }
        }

        /// <summary>
        /// Makes the same PcoreTestInt call as the Gain setter.
        /// </summary>
        private unsafe void SetGain(Int32 _val)
        {
            if (!Module1.PcoreTestInt(m_Pcore, _val))
            {
                LogHelper.Warn("PlayerCase::SetGain: Can't set gain");
            }
        }

        /// <summary>
        /// Reads go through PcoreLoadIntPtr into a local that starts at 0, so a failed read
        /// normally yields 0 after the warning.
        /// </summary>
        public unsafe Int32 RingSize
        {
            get
            {
                int value = 0;
                if (!Module1.PcoreLoadIntPtr(m_Pcore, &value))
                {
                    LogHelper.Warn("PlayerCase::GetRingSize: Can't get ring size");
                }
                return value;
            }
            // Writes go through PcoreSetInt. The engine's own size reports arrive separately
            // through the OnRingSize event.
            set
            {
                if (!Module1.PcoreSetInt(m_Pcore, value))
                {
                    LogHelper.Warn("PlayerCase::SetRingSize: Can't set ring size");
                }
            }
        }

        /// <summary>
        /// Makes the same PcoreSetInt call as the RingSize setter.
        /// </summary>
        private unsafe void SetRingSize(Int32 _val)
        {
            if (!Module1.PcoreSetInt(m_Pcore, _val))
            {
                LogHelper.Warn("PlayerCase::SetRingSize: Can't set ring size");
            }
        }

        /// <summary>
        /// Write-only; each value goes to PcoreCompareDouble, and a false result is logged. Current
        /// filter gains are reported back through OnHLFilter.
        /// </summary>
        public unsafe Double HighFreqGain
        {
            set
            {
                if (!Module1.PcoreCompareDouble(m_Pcore, value))
                {
                    LogHelper.Warn("PlayerCase::SetHighFreqGain: Can't set hight freq gain");
                }
            }
        }

        /// <summary>
        /// Makes the same PcoreCompareDouble call as the HighFreqGain setter.
        /// </summary>
        private unsafe void SetHighFreqGain(Double _val)
        {
            if (!Module1.PcoreCompareDouble(m_Pcore, _val))
            {
                LogHelper.Warn("PlayerCase::SetHighFreqGain: Can't set hight freq gain");
            }
        }

        /// <summary>
        /// Write-only; each value goes to PcoreAssignDouble, and a false result is only logged.
        /// </summary>
        public unsafe Double LowFreqGain
        {
            set
            {
                if (!Module1.PcoreAssignDouble(m_Pcore, value))
                {
                    LogHelper.Warn("PlayerCase::SetLowFreqGain: Can't set low freq gain");
                }
            }
        }

        /// <summary>
        /// Every read calls GetFileFormat afresh; nothing is cached in this class.
        /// </summary>
        public string FileFormat { get { return GetFileFormat(); } }

        /// <summary>
        /// Makes the same PcoreAssignDouble call as the LowFreqGain setter.
        /// </summary>
        private unsafe void SetLowFreqGain(Double _val)
        {
            if (!Module1.PcoreAssignDouble(m_Pcore, _val))
            {
                LogHelper.Warn("PlayerCase::SetLowFreqGain: Can't set low freq gain");
            }
        }

        public event OnAgcEventHandler OnAgc;

        /// <summary>
        /// Copies the delegate to a local before the null check, so a handler removed on another
        /// thread between the check and the call cannot cause a null invocation. The other raise_
        /// methods below follow the same pattern.
        /// </summary>
        protected void raise_OnAgc(Int32 value0)
        {
            OnAgcEventHandler e = OnAgc;
            if (e != null)
                e(value0);
        }

        public event OnBegConfEventHandler OnBegConf;

        protected void raise_OnBegConf()
        {
            OnBegConfEventHandler e = OnBegConf;
            if (e != null)
                e();
        }

        public event OnCloseEventHandler OnCloseFile;

        protected void raise_OnCloseFile()
        {
            OnCloseEventHandler e = OnCloseFile;
            if (e != null)
                e();
        }

        public event OnDenoiserEventHandler OnDenoiser;

        protected void raise_OnDenoiser(Int32 value0, Int32 value1)
        {
            OnDenoiserEventHandler e = OnDenoiser;
            if (e != null)
                e(value0, value1);
        }

        public event OnEndConfEventHandler OnEndConf;

        protected void raise_OnEndConf()
        {
            OnEndConfEventHandler e = OnEndConf;
            if (e != null)
                e();
        }

        public event OnEndOfFileEventHandler OnEndOfFile;

        protected void raise_OnEndOfFile()
        {
            OnEndOfFileEventHandler e = OnEndOfFile;
            if (e != null)
                e();
        }

        public event OnGainBalanceEventHandler OnGainBalance;

        protected void raise_OnGainBalance(Int32 value0, Int32 value1)
        {
            OnGainBalanceEventHandler e = OnGainBalance;
            if (e != null)
                e(value0, value1);
        }

        public event OnHLFilterEventHandler OnHLFilter;

        protected void raise_OnHLFilter(double value0, double value1)
        {
            OnHLFilterEventHandler e = OnHLFilter;
            if (e != null)
                e(value0, value1);
        }

        public event OnLevelChangedEventHandler OnLevelChanged;

        protected void raise_OnLevelChanged(Int32 value0, Int32 value1)
        {
            OnLevelChangedEventHandler e = OnLevelChanged;
            if (e != null)
                e(value0, value1);
        }

        public event OnMixerEventHandler OnMixer;

        /// <summary>
        /// The two bool parameters are marshalled as single bytes, matching how the mixer callback
        /// declares its mute and solo arguments.
        /// </summary>
        protected void raise_OnMixer(Int32 value0, [MarshalAs(UnmanagedType.U1)] bool value1,
                            [MarshalAs(UnmanagedType.U1)] bool value2, Int32 value3, Int32 value4)
        {
            OnMixerEventHandler e = OnMixer;
            if (e != null)
                e(value0, value1, value2, value3, value4);
        }

        public event OnMixerChannelsCounterEventHandler OnMixerChannelsCounter;

        protected void raise_OnMixerChannelsCounter(Int32 value0)
        {
            OnMixerChannelsCounterEventHandler e = OnMixerChannelsCounter;
            if (e != null)
                e(value0);
        }

        public event OnMixerChannelsLevelEventHandler OnMixerChannelsLevel;

        /// <summary>
        /// The array is passed to subscribers as it is, with no copy, so every handler sees the
        /// same instance.
        /// </summary>
        protected void raise_OnMixerChannelsLevel(Int32[] value0)
        {
            OnMixerChannelsLevelEventHandler e = OnMixerChannelsLevel;
            if (e != null)
                e(value0);
        }

        public event OnMonitorEventHandler OnMonitor;

        protected void raise_OnMonitor([MarshalAs(UnmanagedType.U1)] bool value0, Int32 value1)
        {
            OnMonitorEventHandler e = OnMonitor;
            if (e != null)
                e(value0, value1);
        }

        public event OnObjectEventHandler OnObject;

        protected void raise_OnObject(Int32 value0, Int32 value1)
        {
            OnObjectEventHandler e = OnObject;
            if (e != null)
                e(value0, value1);
        }

        public event OnOpenEventHandler OnOpenFile;

        /// <summary>
        /// Subscribers receive the string array exactly as given, including a null array.
        /// </summary>
        protected void raise_OnOpenFile(String[] value0)
        {
            OnOpenEventHandler e = OnOpenFile;
            if (e != null)
                e(value0);
        }

        public event OnPauseEventHandler OnPause;

        protected void raise_OnPause(Int32 value0)
        {
            OnPauseEventHandler e = OnPause;
            if (e != null)
                e(value0);
        }

        public event OnPlayEventHandler OnPlay;

        protected void raise_OnPlay(Int32 value0)
        {
            OnPlayEventHandler e = OnPlay;
            if (e != null)
                e(value0);
        }

        public event OnPositionChangeEventHandler OnPositionChange;

        protected void raise_OnPositionChange(Int32 value0)
        {
            OnPositionChangeEventHandler e = OnPositionChange;
            if (e != null)
                e(value0);
        }

        public event OnRingEventHandler OnRing;

        protected void raise_OnRing([MarshalAs(UnmanagedType.U1)] bool value0, Int32 value1,
                                    Int32 value2)
        {
            OnRingEventHandler e = OnRing;
            if (e != null)
                e(value0, value1, value2);
        }

        public event OnRingSizeEventHandler OnRingSize;

        protected void raise_OnRingSize(Int32 value0)
        {
            OnRingSizeEventHandler e = OnRingSize;
            if (e != null)
                e(value0);
        }

        public event OnSetFileSizeEventHandler OnSetFileSize;

        protected void raise_OnSetFileSize(Int32 value0)
        {
            OnSetFileSizeEventHandler e = OnSetFileSize;
            if (e != null)
                e(value0);
        }

        public event OnSpeechSearchEventHandler OnSpeechSearch;

        protected void raise_OnSpeechSearch(Int32 value0)
        {
            OnSpeechSearchEventHandler e = OnSpeechSearch;
            if (e != null)
                e(value0);
        }

        public event OnStopEventHandler OnStop;

        protected void raise_OnStop(Int32 value0)
        {
            OnStopEventHandler e = OnStop;
            if (e != null)
                e(value0);
        }

        public event OnStretcherEventHandler OnStretcher;

        protected void raise_OnStretcher(Int32 value0)
        {
            OnStretcherEventHandler e = OnStretcher;
            if (e != null)
                e(value0);
        }

        #region Private methods

        /// <summary>
        /// The native forwarders below read the event field into a local before testing it, just as
        /// the raise_ methods do, and then pass the native arguments through unchanged.
        /// </summary>
        private void OnCloseNativeCallback()
        {
            OnCloseEventHandler handler = OnCloseFile;
            if (handler != null)
            {
                handler();
            }
        }

        /// <summary>
        /// Maps the engine's state code to one of three events and passes the millisecond value
        /// through. For example, (2, 1500) raises OnPause(1500). Codes other than 0, 1 and 2 raise
        /// nothing.
        /// </summary>
        private void OnStateNativeCallback(Int32 _state, Int32 _ms)
        {
            if (_state == 1)
            {
                OnPlayEventHandler handler = OnPlay;
                if (handler != null)
                {
                    handler(_ms);
                }
            }
            else if (_state == 2)
            {
                OnPauseEventHandler handler = OnPause;
                if (handler != null)
                {
                    handler(_ms);
                }
            }
            else if (_state == 0)
            {
                OnStopEventHandler handler = OnStop;
                if (handler != null)
                {
                    handler(_ms);
                }
            }
        }

        private void OnAgcNativeCallback(Int32 _coefficient)
        {
            OnAgcEventHandler handler = OnAgc;
            if (handler != null)
            {
                handler(_coefficient);
            }
        }

        private void OnBegConfNativeCallback()
        {
            OnBegConfEventHandler handler = OnBegConf;
            if (handler != null)
            {
                handler();
            }
        }

        private void OnEndConfNativeCallback()
        {
            OnEndConfEventHandler handler = OnEndConf;
            if (handler != null)
            {
                handler();
            }
        }

        private void OnEndOfFileNativeCallback()
        {
            OnEndOfFileEventHandler handler = OnEndOfFile;
            if (handler != null)
            {
                handler();
            }
        }

        private void OnDenoiserNativeCallback(Int32 _mode, Int32 _depth)
        {
            OnDenoiserEventHandler handler = OnDenoiser;
            if (handler != null)
            {
                handler(_mode, _depth);
            }
        }

        private void OnGainBalanceNativeCallback(Int32 _gain, Int32 _balance)
        {
            OnGainBalanceEventHandler handler = OnGainBalance;
            if (handler != null)
            {
                handler(_gain, _balance);
            }
        }

        /// <summary>
        /// The low gain comes first and the high gain second, in that order, on OnHLFilter.
        /// </summary>
        private void OnHLFilterNativeCallback(Double _lowGain, Double _highGain)
        {
            OnHLFilterEventHandler handler = OnHLFilter;
            if (handler != null)
            {
                handler(_lowGain, _highGain);
            }
        }

        /// <summary>
        /// Channel id, mute, solo and the two channel values are forwarded in the order the engine
        /// supplies them.
        /// </summary>
        private void OnMixerNativeCallback(Int32 _channel_id, [MarshalAs(UnmanagedType.U1)] Boolean _mute, [MarshalAs(UnmanagedType.U1)] Boolean _solo, Int32 _left, Int32 _right)
        {
            OnMixerEventHandler handler = OnMixer;
            if (handler != null)
            {
                handler(_channel_id, _mute, _solo, _left, _right);
            }
        }

        private void OnMixerChannelsCounterNativeCallback(Int32 _channels_counter)
        {
            OnMixerChannelsCounterEventHandler handler = OnMixerChannelsCounter;
            if (handler != null)
            {
                handler(_channels_counter);
            }
        }

        private void OnMonitorNativeCallback([MarshalAs(UnmanagedType.U1)] Boolean _state, Int32 channelID)
        {
            OnMonitorEventHandler handler = OnMonitor;
            if (handler != null)
            {
                handler(_state, channelID);
            }
        }

        private void OnObjectNativeCallback(Int32 _object, Int32 _cmd)
        {
            OnObjectEventHandler handler = OnObject;
            if (handler != null)
            {
                handler(_object, _cmd);
            }
        }

        private void OnPositionChangeNativeCallback(Int32 _pos)
        {
            OnPositionChangeEventHandler handler = OnPositionChange;
            if (handler != null)
            {
                handler(_pos);
            }
        }

        /// <summary>
        /// The flag and the two positions go to OnRing in the same order as the Ring method's
        /// on/off flag, high and low arguments.
        /// </summary>
        private void OnRingNativeCallback([MarshalAs(UnmanagedType.U1)] Boolean _cmd, Int32 _head, Int32 _tail)
        {
            OnRingEventHandler handler = OnRing;
            if (handler != null)
            {
                handler(_cmd, _head, _tail);
            }
        }

        private void OnRingSizeNativeCallback(Int32 _ms)
        {
            OnRingSizeEventHandler handler = OnRingSize;
            if (handler != null)
            {
                handler(_ms);
            }
        }

        private void OnSetFileSizeNativeCallback(Int32 _ms)
        {
            OnSetFileSizeEventHandler handler = OnSetFileSize;
            if (handler != null)
            {
                handler(_ms);
            }
        }

        private void OnSpeechSearchNativeCallback(Int32 _threshold)
        {
            OnSpeechSearchEventHandler handler = OnSpeechSearch;
            if (handler != null)
            {
                handler(_threshold);
            }
        }

        private void OnStretcherNativeCallback(Int32 _speed)
        {
            OnStretcherEventHandler handler = OnStretcher;
            if (handler != null)
            {
                handler(_speed);
            }
        }

        /// <summary>
        /// The left and right values from the volume callback are raised as OnLevelChanged(left,
        /// right).
        /// </summary>
        private void OnVolumeChangeNativeCallback(Int32 _left, Int32 _right)
        {
            OnLevelChangedEventHandler handler = OnLevelChanged;
            if (handler != null)
            {
                handler(_left, _right);
            }
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Both branches call ReleaseNative, so the native blocks are freed whether this is reached
        /// from Dispose or from the finalizer.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool t)
        {
            if (t == true)
            {
                ReleaseNative();
            }
            else
            {
                ReleaseNative();
            }
        }

        /// <summary>
        /// Frees the native blocks now, then tells the runtime to skip the finalizer, so teardown
        /// does not run a second time during garbage collection.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Runs only when Dispose was never called. It still frees both native blocks through
        /// Dispose(false).
        /// </summary>
        ~PlayerCase()
        {
            Dispose(false);
        }

        #endregion

    }


}
