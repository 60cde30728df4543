using System;
using System.Security.Permissions;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;


namespace CLIWrapper
{
	/// <summary>
	/// Implements dynamic creation of player case audio data input channels.
	/// </summary>
	public partial class PlayerCaseFactory : IDisposable
	{
		// Members
		int m_WaveOutDevNum;
		/// <summary>
		/// Device index used when a caller passes a negative ID; 0 unless set by code in another
		/// part of this class.
		/// </summary>
		int m_DefaultDeviceID;



		/// <summary>
		/// Creates new instance of PlayerCaseFactore class.
		/// </summary>
		public PlayerCaseFactory()
		{
			LogHelper.Init();

			// waveOutGetNumDevs returns 0 when no playback device exists; the count bounds every
			// later device ID.
			uint dev_num = Module1.waveOutGetNumDevs();
			m_WaveOutDevNum = (int)dev_num;

			// With no devices the factory stays usable, but every OpenWaveOutInstance call fails
			// the range check and returns null.
			if (dev_num == 0)
			{
				LogHelper.Error("PlayerCaseFactory::.ctor: Number of wave out device = 0");
			}
			else
			{
				// Set auto-detection mode
				m_DefaultDeviceID = 0;

				// Init wave mapper
				SetWaveMapperDevice( 0 );
			}
		}

		/// <summary>
		/// The finalizer passes false so only unmanaged cleanup may run; managed objects may
		/// already be finalized.
		/// </summary>
		~PlayerCaseFactory()
		{
			Dispose(false);
		}


#region IDisposable Members

		/// <summary>
		/// Releases all unplanned resources.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose( [MarshalAs( UnmanagedType.U1 )] bool disposing )
		{
		}

		/// <summary>
		/// Releses all managed resources within this class.
		/// </summary>
		public void Dispose()
		{
			Dispose( true );
			// After explicit disposal the finalizer is redundant, so it is suppressed.
			GC.SuppressFinalize( this );
		}

#endregion

		/// <SUMMARY>
		/// Creates new audio data input channel by device ID such as from WaveOut device.
		/// </SUMMARY>
		/// 
		/// <PARAM name="_waveoutdevid">
		///		device ID (index in list)
		/// </PARAM>
		/// 
		/// <PARAM name="_notifyPeriod">
		///		Player case notification intarval
		/// </PARAM>
		public PlayerCase OpenWaveOutInstance(int _waveoutdevid, Int16 _notifyPeriod)
		{
			int wod = _waveoutdevid;
			// Any negative ID selects the default device, so -1 acts as "default".
			if ( wod < 0 )
			{
				wod = m_DefaultDeviceID;
			}

			// Create WaveOut-device channel
			if ( wod > m_WaveOutDevNum - 1 )
			{
				int wod1 = wod;
				// Out-of-range IDs are logged and reported as null, never thrown; callers must
				// check for null.
				LogHelper.Error( "PlayerCaseFactory::OpenWaveOutInstance: Can't find device with id=" + wod1.ToString() );
				return null;
			}

			PlayerCase pCase;

			// Zero or negative periods are passed on as 0.
			if ( _notifyPeriod > 0 )
			{
				pCase = CreatePlayerCase( wod, _notifyPeriod );
			}
			else
			{
				pCase = CreatePlayerCase( wod, (short)0 );
			}

			if ( pCase == null )
			{
				return null;
			}
			return pCase;
		}

		/// <SUMMARY>
		/// Creates new audio data input channel by device ID such as from WaveOut device.
		/// </SUMMARY>
		/// 
		/// <PARAM name="_waveoutdevid">
		///		device ID (index in list)
		/// </PARAM>
		public PlayerCase OpenWaveOutInstance(int _waveoutdevid)
		{
			int wod = _waveoutdevid;
			if ( wod < 0 )
			{
				wod = m_DefaultDeviceID;
			}

			// Create WaveOut-device channel
			if ( wod > m_WaveOutDevNum - 1 )
			{
				int wod1 = wod;
				LogHelper.Error( "PlayerCaseFactory::OpenWaveOutInstance: Can't find device with id=" + wod1.ToString() );
				return null;
			}

			PlayerCase pCase = CreatePlayerCase( wod, (short)0 );

			if ( pCase == null ) 
			{
				return null;
			}
			return pCase;
		}

		/// <SUMMARY>
		/// Returns number of all wave out devices.
		///	</SUMMARY>
		public int GetWaveOutDevNum()
		{
			return m_WaveOutDevNum;
		}

		/// <SUMMARY>
		/// Returns ID of default device for wave out.
		/// </SUMMARY>
		public int GetDefaultDevNum()
		{
			return m_DefaultDeviceID;
		}

		/// <summary>
		/// Creates instance of player case and initialize callback functions.
		/// </summary>
		/// <param name="_waveoutdevid">Wave out device ID</param>
		private PlayerCase CreatePlayerCase(int _waveoutdevid)
		{
			// Same as a zero notify period in the public overloads.
			return CreatePlayerCase( _waveoutdevid, (short)0 );
		}
	};
}
