/*
 * Declares the internal callback delegate types for player case events, each one matching a public
 * handler in CLIWrapper by parameter list except where native data is involved. Unlike the public
 * handlers, the open-file and level callbacks take raw pointers to std structures instead of
 * string[] and int[], so they are declared unsafe. A single state callback carries a state code
 * with a position, where the public side has separate play, pause and stop handlers.
 */
using System.Security.Permissions;
using System.Runtime.InteropServices;

#region Delegates

/// <summary>
/// Receives a pointer to a native file list rather than managed strings.
/// </summary>
internal unsafe delegate void OpenFileCallbackDelegate( std.NativeFileList* _files );
internal               delegate void CloseFileCallbackDelegate();
internal               delegate void EndOfFileCallbackDelegate();
internal               delegate void RingSizeCallbackDelegate( int _ms );
internal               delegate void FileSizeCallbackDelegate( int _ms );
/// <summary>
/// U1 marshals each bool as one byte when the delegate is called across the unmanaged boundary,
/// matching the public ring handler.
/// </summary>
internal               delegate void RingCallbackDelegate( [MarshalAs( UnmanagedType.U1 )] bool _cmd, int _head, int _tail );
internal               delegate void PositionCallbackDelegate( int _ms );
/// <summary>
/// One int state code plus a millisecond position.
/// </summary>
internal               delegate void StateCallbackDelegate( int _state, int _ms );
internal               delegate void ObjectCallbackDelegate( int _object, int _cmd );
internal               delegate void VolumeCallbackDelegate( int _db_left, int _db_right );
/// <summary>
/// Level values arrive as a pointer to a native int range.
/// </summary>
internal unsafe        delegate void LevelIndicatorCallbackDelegate( std.NativeIntRange* _level );
internal               delegate void MonitoringCallbackDelegate( [MarshalAs( UnmanagedType.U1 )] bool _state, int _channel_id );
internal               delegate void ChannelStateCallbackDelegate( int _channel_id, [MarshalAs( UnmanagedType.U1 )] bool _mute, [MarshalAs( UnmanagedType.U1 )] bool _solo, int _left, int _right );
internal               delegate void ChannelsCountCallbackDelegate( int _channels_count );
internal               delegate void GainBalanceCallbackDelegate( int _gain, int _balance );
internal               delegate void BeginGroupConfigCallbackDelegate();
internal               delegate void EndGroupConfigCallbackDelegate();
internal               delegate void SpeechSearchCallbackDelegate( int _threshold );
internal               delegate void AgcCallbackDelegate( int _coefficient );
internal               delegate void StretcherCallbackDelegate( int _speed );
internal               delegate void HLFilterCallbackDelegate( double _lowGain, double _highGain );
internal               delegate void DenoiserCallbackDelegate( int _mode, int _depth );
#endregion
