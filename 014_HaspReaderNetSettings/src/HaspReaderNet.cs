/*
 * Wraps a native key reader in managed objects: ReaderFactory gets a native reader pointer from
 * NativeModule and wraps it either in a Reader subclass chosen by application id or in
 * GenericReader with a data size. Reader keeps that pointer in m_nativeReader and releases it
 * through Dispose. An explicit Dispose goes through Destroy, which releases the pointer and
 * suppresses finalization, while the finalizer path only releases the pointer. FileServerReader
 * closes its session before this base cleanup runs. The settings classes derive from BaseSettings
 * and hold per-application values, either as plain properties or as bit flags over one byte.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Security;

// Métadonnées de l'assemblage

[assembly: TargetFramework(".NETFramework,Version=v4.0", FrameworkDisplayName = ".NET Framework 4")]
[assembly: AssemblyVersion("3.0.97.12529")]
namespace HaspReaderNet.Settings
{
	public abstract class BaseSettings
	{
		/// <summary>
		/// The base version returns null, and only GenericSettings shown here overrides it, so
		/// callers must expect null.
		/// </summary>
		public virtual byte[] GetData()
		{
			return null;
		}

		public BaseSettings()
		{
		}
	}
}

namespace HaspReaderNet
{
	internal abstract partial class Reader : IReader
	{
		/// <summary>
		/// The pointer is stored without a null check, and from here on this object is responsible
		/// for releasing it through ReleaseNative.
		/// </summary>
		public unsafe Reader(HaspReader.IReader* _reader)
		{
			this.m_nativeReader = _reader;
		}

		private void Destroy()
		{
			this.ReleaseNative();
			// After the native side is released there is nothing left for a finalizer to do, so
			// finalization is suppressed here as well as in the public Dispose.
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Returns null unless a subclass overrides it, and AtlasReader's override also returns
		/// null.
		/// </summary>
		public virtual HaspReaderNet.Settings.BaseSettings GetSettings()
		{
			return null;
		}

		public virtual HaspReaderNet.Settings.BaseSettings GetSettingsRW()
		{
			return null;
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// A true value comes from an explicit Dispose and takes the Destroy path. A false
			// value only calls ReleaseNative, because finalization is already under way.
			if (disposing)
			{
				this.Destroy();
				return;
			}
			this.ReleaseNative();
		}

		public void Dispose()
		{
			// Subclass overrides run first, so their own cleanup, such as FileServerReader closing
			// its session, happens before the native release.
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected unsafe HaspReader.IReader* m_nativeReader;
	}

	public class ReaderFactory
	{
		/// <summary>
		/// With the constructor private, readers can only be obtained through the static Create
		/// methods.
		/// </summary>
		private unsafe ReaderFactory()
		{
		}

		/// <summary>
		///   ѕолучени¤ объекта <see cref="P:HaspReaderNet.Reader" /> с featureId, appId и mode.</summary>
		/// <param name="_featureId">Идентификатор функции в ключе.</param>
		/// <param name="_appId">Идентификатор приложению для работы с ключом.</param>
		/// <param name="_mode">Режим доступа к ключу.</param>
		/// <param name="_dataSize"> азмер расшир¤емой области ключа (L Gen).</param>
		/// <returns>Объект ключа.</returns>
		public static unsafe IReader Create(uint _featureId, int _appId, Mode _mode, int _dataSize)
		{
			// The Mode value is converted to the native enumeration by its numeric value.
			HaspReader.IReader* reader = NativeModule.CreateReader(_featureId, _appId, (HaspReader.Constants.Mode)_mode);
			return new GenericReader(reader, _dataSize);
		}

		/// <summary>
		/// Получени¤ объекта <see cref="P:HaspReaderNet.Reader" /> с appId
		/// и mode.</summary>
		/// <param name="_appId">Идентификатор приложению
		/// для работы с ключом.</param>
		/// <param name="_mode">Режим доступа к ключу.</param>
		/// <returns>Объект ключа.</returns>
		public static unsafe IReader Create(AppID _appId, Mode _mode)
		{
			HaspReader.IReader* reader = NativeModule.CreateReader((int)_appId, (HaspReader.Constants.Mode)_mode);
			// A null pointer skips the switch and ends in the exception, as does an AppID value
			// with no case. For example, a null reader for TrawlX still produces the message "No
			// readers implemented for application with id=TrawlX".
			if (reader != null)
			{
				switch (_appId)
				{
					case AppID.TrawlX:
						return new TrawlXReader(reader);
					case AppID.SLII:
						return new SLIIReader(reader);
					case AppID.FileServer:
						return new FileServerReader(reader);
					case AppID.TrawlLab:
						return new TrawlLabReader(reader);
					case AppID.Defectolog:
						return new DefectologReader(reader);
					case AppID.Atlas:
						return new AtlasReader(reader);
					case AppID.VoiceGridSDK:
						return new VoiceGridSDKReader(reader);
				}
			}
			throw new ApplicationException(string.Format("No readers implemented for application with id={0}", _appId));
		}
	}
}

namespace HaspReaderNet.Settings
{
	public class TrawlXSettings : BaseSettings
	{
		public ushort TotalProfiles
		{
			get
			{
				return this.m_totalProfiles;
			}
			set
			{
				this.m_totalProfiles = value;
			}
		}

		public ushort TotalThreads
		{
			get
			{
				return this.m_totalThreads;
			}
			set
			{
				this.m_totalThreads = value;
			}
		}

		public ushort TotalEtalons
		{
			get
			{
				return this.m_totalEtalons;
			}
			set
			{
				this.m_totalEtalons = value;
			}
		}

		public ushort TotalSpor
		{
			get
			{
				return this.m_totalSpor;
			}
			set
			{
				this.m_totalSpor = value;
			}
		}

		private ushort m_totalProfiles;

		private ushort m_totalThreads;

		private ushort m_totalEtalons;

		private ushort m_totalSpor;
	}

	public class TrawlLabSettings : BaseSettings
	{
		public ushort TotalLibs
		{
			get
			{
				return this.m_totalLibs;
			}
			set
			{
				this.m_totalLibs = value;
			}
		}

		public ushort TotalThreads
		{
			get
			{
				return this.m_totalThreads;
			}
			set
			{
				this.m_totalThreads = value;
			}
		}

		public ushort TotalSamplesPerLib
		{
			get
			{
				return this.m_totalSamplesPerLib;
			}
			set
			{
				this.m_totalSamplesPerLib = value;
			}
		}

		private ushort m_totalLibs;

		private ushort m_totalThreads;

		private ushort m_totalSamplesPerLib;
	}

	public class SLIISettings : BaseSettings
	{
		public byte Extention
		{
			get
			{
				// The cast keeps the bit pattern, so a stored value of -1 reads as 255.
				return (byte)this.m_Extentions;
			}
		}

		public bool EnterpriseEdition
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				// Bit 0 of the extension byte.
				return ((byte)this.m_Extentions & 1) > 0;
			}
		}

		public bool AdvancedCallCenter
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				// Bit 1, shifted down before the test. For example, a value of 3 gives (3 & 2) =
				// 2, shifted to 1, which returns true.
				return ((byte)this.m_Extentions & 2) >> 1 > 0;
			}
		}

		private sbyte m_Extentions;
	}

	public class FileServerSettings : BaseSettings
	{
		public byte Extention
		{
			get
			{
				return (byte)this.m_Extentions;
			}
		}

		public bool EnterpriseEdition
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return ((byte)this.m_Extentions & 1) > 0;
			}
		}

		public bool AdvancedCallCenter
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return ((byte)this.m_Extentions & 2) >> 1 > 0;
			}
		}

		private sbyte m_Extentions;
	}
}

namespace HaspReaderNet
{
	internal partial class FileServerReader : Reader
	{
		private void EndSession()
		{
			this.CloseSession();
		}

		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				// The finally block makes base.Dispose(true) release the native pointer even if
				// closing the session throws, and any exception then propagates to the caller.
				try
				{
					this.EndSession();
				}
				finally
				{
					base.Dispose(true);
				}
				return;
			}
			// The finalizer path does not close the session and only releases the native pointer.
			base.Dispose(false);
		}
	}
}

namespace HaspReaderNet.Settings
{
	public class VoiceGridSDKSettings : BaseSettings
	{
		public ushort TotalBaseSize
		{
			get
			{
				return this.m_totalBaseSize;
			}
			set
			{
				this.m_totalBaseSize = value;
			}
		}

		public ushort TotalThreads
		{
			get
			{
				return this.m_totalThreads;
			}
			set
			{
				this.m_totalThreads = value;
			}
		}

		private ushort m_totalBaseSize;

		private ushort m_totalThreads;
	}

	public class DefectologSettingsRW : BaseSettings
	{
		public string Path
		{
			get
			{
				return this.m_path;
			}
			set
			{
				this.m_path = value;
			}
		}

		private string m_path;
	}
}

namespace HaspReaderNet
{
	internal partial class AtlasReader : Reader
	{
		public override HaspReaderNet.Settings.BaseSettings GetSettings()
		{
			return null;
		}
	}
}

namespace HaspReaderNet.Settings
{
	public class GenericSettings : BaseSettings
	{
		/// <summary>
		/// Returns the stored array itself rather than a copy, so changes a caller makes to it are
		/// seen by this settings object.
		/// </summary>
		public override byte[] GetData()
		{
			return this.m_Data;
		}

		private byte[] m_Data;
	}
}
