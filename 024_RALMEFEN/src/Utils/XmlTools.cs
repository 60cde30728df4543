using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;
using System.Xml.Serialization;
using RALMEFEN.Utils.XmlSerialization;

namespace RALMEFEN.Utils
{
	/// <summary>
	/// Provides simple Xml serialization, deserialization routines.
	/// </summary>
	public static class XmlTools
	{
		#region Loggers
		static readonly log4net.ILog Log = Log4netWrapper.GetLogger();
		#endregion

		/// <summary>
		/// Serializes an object into a string XML representation.
		/// </summary>
		/// <param name="data"></param>
		public static string Serialize< T >( T data )
		{
			using ( StringWriter ws = new StringWriter() )
			{
				XmlSerializer xmlSerializer = new XmlSerializer( typeof( T ) );
				xmlSerializer.Serialize( ws, data );
				return ws.ToString();
			}
		}

		/// <summary>
		/// Deserializes an object from an XML string.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="xml"></param>
		/// <returns></returns>
		public static T Deserialize< T >( string xml )
		{
			using ( StringReader sr = new StringReader( xml ) )
			{
				// A null resolver stops external entities and DTDs from being fetched during
				// parsing.
				XmlReader xmlReader = new XmlTextReader( sr ) { XmlResolver = null };
				XmlSerializer xmlSerializer = new XmlSerializer( typeof( T ) );
				return (T)xmlSerializer.Deserialize( xmlReader );
			}
		}

		/// <summary>
		/// Saves transfer class to file.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="data"></param>
		/// <param name="filename"></param>
		public static void Save< T >( T data, string filename )
		{
			try
			{
				using ( TextWriter sw = new StreamWriter( filename ) )
				{
					XmlSerializer xmlSerializer = new XmlSerializer( typeof( T ) );
					xmlSerializer.Serialize( sw, data );
				}
			}
			catch ( Exception e )
			{
				// Failures are logged and passed on to the caller.
				Log.Error( "XmlTools.Save:", e );
				throw;
			}
		}

		/// <summary>
		/// Loads transfer class from file.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		public static T Load< T >( string filename )
		{
			// Returns default(T) when the file is missing or fails to parse; errors are logged,
			// not thrown.
			T result = default(T);
			try
			{
				if ( File.Exists( filename ) )
				{
					using ( FileStream fs = new FileStream( filename, FileMode.Open ) )
					{
						XmlReader xmlReader = new XmlTextReader( fs ) { XmlResolver = null };
						XmlSerializer xmlSerializer = new XmlSerializer( typeof( T ) );
						result = (T)xmlSerializer.Deserialize( xmlReader );
					}
				}
			}
			catch ( Exception e ) 
			{ 
				Log.Debug("XmlTools.Load:", e);
			}
			return result;
		}

		/// <summary>
		/// Reads a structure from a byte array starting at the given index.
		/// </summary>
		public static T StructFromArray< T >( byte[] buffer, int index )
			where T: struct
		{
			if ( buffer == null )
				throw new ArgumentNullException( "buffer" );

			int size = Marshal.SizeOf( typeof(T) );

			// A negative index passes this check and fails later.
			if ( buffer.Length - index < size )
				throw new ArithmeticException( "Buffer to small" );

			// Pinned so the array cannot move while its address is in use.
			GCHandle pinnedPacket = GCHandle.Alloc( buffer, GCHandleType.Pinned );
			try
			{
				IntPtr packetPointer = Marshal.UnsafeAddrOfPinnedArrayElement( buffer, index );

				return (T)Marshal.PtrToStructure( packetPointer, typeof(T) );
			}
			finally
			{
				pinnedPacket.Free();
			}
		}

    }
}
