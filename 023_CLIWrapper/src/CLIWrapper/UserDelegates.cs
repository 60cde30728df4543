namespace CLIWrapper
{
	/// <summary>
	/// AGC event.
	/// </summary>
	public delegate void OnAgcEventHandler( int _coefficient );

	/// <summary>
	/// Begin group configuration.
	/// </summary>
	public delegate void OnBegConfEventHandler();

	/// <summary>
	/// Close stream.
	/// </summary>
	public delegate void OnCloseEventHandler();

	/// <summary>
	/// Denoiser event.
	/// </summary>
	public delegate void OnDenoiserEventHandler( int _mode, int _depth );

	/// <summary>
	/// End group configuration.
	/// </summary>
	public delegate void OnEndConfEventHandler();

	/// <summary>
	/// End of file event.
	/// </summary>
	public delegate void OnEndOfFileEventHandler();

	/// <summary>
	/// Gain and balance event.
	/// </summary>
	public delegate void OnGainBalanceEventHandler( int _gain, int _balance );

	/// <summary>
	/// Hi/Lo (+/-) filter event.
	/// </summary>
	public delegate void OnHLFilterEventHandler( double _lowGain, double _highGain );

	/// <summary>
	/// Level meters (indicator) callback.
	/// </summary>
	public delegate void OnLevelChangedEventHandler( int _left, int _right );
	
	/// <summary>
	/// Channels counter.
	/// </summary>
	public delegate void OnMixerChannelsCounterEventHandler( int _channels_counter );
	
	/// <summary>
	/// Per-channel levels array.
	/// </summary>
	public delegate void OnMixerChannelsLevelEventHandler( int[] _level );
	
	/// <summary>
	/// Mixer configuration event.
	/// </summary>
	public delegate void OnMixerEventHandler( int _channel_id, [System.Runtime.InteropServices.MarshalAs( System.Runtime.InteropServices.UnmanagedType.U1 )] bool _mute, [System.Runtime.InteropServices.MarshalAs( System.Runtime.InteropServices.UnmanagedType.U1 )] bool _solo, int _left, int _right );

	/// <summary>
	/// Monitoring event.
	/// </summary>
	public delegate void OnMonitorEventHandler( [System.Runtime.InteropServices.MarshalAs( System.Runtime.InteropServices.UnmanagedType.U1 )] bool _state, int channelID );

	/// <summary>
	/// Processing object event.
	/// </summary>
	public delegate void OnObjectEventHandler( int _object, int _cmd );

	/// <summary>
	/// Data source files event.
	/// </summary>
	public delegate void OnOpenEventHandler( string[] _files );

	/// <summary>
	/// Pause state event.
	/// </summary>
	public delegate void OnPauseEventHandler( int _pos );

	/// <summary>
	/// Play event.
	/// </summary>
	public delegate void OnPlayEventHandler( int _pos );

	/// <summary>
	/// Cuurent position changed event.
	/// </summary>
	public delegate void OnPositionChangeEventHandler( int _pos );

	/// <summary>
	/// Ring event.
	/// </summary>
	public delegate void OnRingEventHandler( [System.Runtime.InteropServices.MarshalAs( System.Runtime.InteropServices.UnmanagedType.U1 )] bool _cmd, int _head, int _tail );

	/// <summary>
	/// Ring size event.
	/// </summary>
	public delegate void OnRingSizeEventHandler( int _ms );

	/// <summary>
	/// File size event.
	/// </summary>
	public delegate void OnSetFileSizeEventHandler( int _ms );

	/// <summary>
	/// Speech search event.
	/// </summary>
	public delegate void OnSpeechSearchEventHandler( int _threshold );

	/// <summary>
	/// Stop state event.
	/// </summary>
	public delegate void OnStopEventHandler( int _pos );

	/// <summary>
	/// Stretcher event.
	/// </summary>
	public delegate void OnStretcherEventHandler( int _speed );
}
