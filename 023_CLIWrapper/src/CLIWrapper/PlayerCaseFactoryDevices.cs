using System;

namespace CLIWrapper
{
	/// <summary>
	/// The half of PlayerCaseFactory that selects the default device and creates the channels.
	/// </summary>
	public partial class PlayerCaseFactory
	{
		/// <summary>
		/// Makes the device the one a negative device ID stands for, once its capabilities can be
		/// read.
		/// </summary>
		private unsafe void SetWaveMapperDevice( int _waveoutdevid )
		{
			tagWAVEOUTCAPSW caps;
			if ( Module1.waveOutGetDevCapsW( (uint)_waveoutdevid, &caps, (uint)sizeof( tagWAVEOUTCAPSW ) ) != 0 )
			{
				LogHelper.Error( "PlayerCaseFactory::SetWaveMapperDevice: Can't get caps of device with id=" + _waveoutdevid.ToString() );
				return;
			}
			m_DefaultDeviceID = _waveoutdevid;
			// The device name is the 32-character field after the ids and the driver version.
			LogHelper.Info( "PlayerCaseFactory::SetWaveMapperDevice: " + new string( (char*)( (byte*)&caps + 8 ) ) );
		}

		/// <summary>
		/// Creates instance of player case and initialize callback functions.
		/// </summary>
		private PlayerCase CreatePlayerCase( int _waveoutdevid, short _notifyPeriod )
		{
			PlayerCase pCase = new PlayerCase();
			if ( !pCase.Init( _waveoutdevid, _notifyPeriod ) )
			{
				LogHelper.Error( "PlayerCaseFactory::CreatePlayerCase: Can't init player case for device with id=" + _waveoutdevid.ToString() );
				pCase.Dispose();
				return null;
			}
			return pCase;
		}
	}
}
