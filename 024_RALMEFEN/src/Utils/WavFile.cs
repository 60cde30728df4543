// WavFileWriter.cs enables to write wav file format and format tans.
using System;
using System.IO;
using System.Text;

namespace RALMEFEN.Utils
{
	/// <summary>
	/// Summary description for WavFileWriter.
	/// </summary>
	public class WavFileWriter
	{
		#region Properties
		/// <summary>
		/// Sample frequency.
		/// </summary>
		public int SampleRate => m_SampleRate;

		/// <summary>
		/// Quantity of sound channels.
		/// </summary>
		public int ChannelsCount => m_ChannelsCount;

		#endregion

		/// <summary>
		/// Creates wav file.
		/// </summary>
		/// <param name="fileName">Path to file.</param>
		/// <param name="sampleRate">Sample frequency.</param>
		/// <param name="channelsCount">Quantity of sound channels.</param>
		public void Create( string fileName, int sampleRate, int channelsCount )
		{
			Create( fileName, 1, sampleRate, channelsCount );
		}

		/// <summary>
		/// Creates wav file with format tag. Use example:
		/// Create( "test.wav", 7, 22050, 1 ); // 22050 Hz  ADPCM CCITT mono
		/// </summary>
		/// <param name="fileName">Path to file.</param>
		/// <param name="formatTag">Wav file format tag.</param>
		/// <param name="sampleRate">Sample frequency.</param>
		/// <param name="channelsCount">Quantity of sound channels.</param>
		public void Create( string fileName, int formatTag, int sampleRate, int channelsCount )
		{
			m_SampleRate = sampleRate;
			m_ChannelsCount = channelsCount;
			m_Writer = new BinaryWriter( new FileStream( fileName, FileMode.Create, FileAccess.Write, FileShare.Read ) );
			// The RIFF size and the data size start at 0 and are patched by each Write.
			WriteChunk( "RIFF", 0 );
			// "WAVEfmt " joins the WAVE form type with the fmt chunk id; 0x12 is the 18-byte
			// format block that WaveFormatEx writes.
			WriteChunk( "WAVEfmt ", 0x12 );

			WaveFormatEx wf = new WaveFormatEx( formatTag, sampleRate, channelsCount );
			wf.Write( m_Writer );

			WriteChunk( "data", 0 );
			// Points to the size field of the data chunk, the 4 bytes just written.
			m_LenPos = m_Writer.BaseStream.Position - 4;
		}

		/// <summary>
		/// Writes some information to the file.
		/// </summary>
		/// <param name="name">Name of information chunk.</param>
		/// <param name="length">Length of chunk.</param>
		private void WriteChunk( string name, int length )
		{
			byte[] bName = Encoding.ASCII.GetBytes( name );
			m_Writer.Write( bName );
			m_Writer.Write( length );
		}

		/// <summary>
		/// Writes sound data to the file.
		/// </summary>
		/// <param name="audio">Array of bytes for writting to file</param>
		public void Write( byte[] audio )
		{
			m_Writer.Write( audio );
			// After each block both size fields are rewritten, so a file cut short still has a
			// valid header up to the last Write.
			m_Writer.BaseStream.Position = 4;
			// RIFF size excludes the 8-byte RIFF header, but here only 4 is subtracted.
			UInt32 len = (UInt32)( m_Writer.BaseStream.Length - 4 );
			m_Writer.Write( len );
			m_Writer.BaseStream.Position = m_LenPos;
			UInt32 datalen = (UInt32)( m_Writer.BaseStream.Length - m_LenPos - 4 );
			m_Writer.Write( datalen );
			// Returns to the end so the next Write appends.
			m_Writer.Seek( 0, SeekOrigin.End );
		}

		/// <summary>
		/// Flushes buffer to the file.
		/// </summary>
		public void Flush()
		{
			if ( m_Writer != null )
				m_Writer.Flush();
		}

		/// <summary>
		/// Close file.
		/// </summary>
		public void Close()
		{
			if ( m_Writer != null )
			{
				m_Writer.Close();
				m_Writer = null;
			}
		}
		#region Fields
		private BinaryWriter m_Writer;
		private long m_LenPos;
		private int m_SampleRate;
		private int m_ChannelsCount;
		#endregion

	}

	/// <summary>
	/// Summary description for WavFileReader.
	/// </summary>
	public class WavFileReader
	{
		#region Properties
		/// <summary>
		/// Sample frequency.
		/// </summary>
		public int SampleRate => m_SampleRate;

		/// <summary>
		/// Quantity of sound channels.
		/// </summary>
		public int ChannelsCount => m_ChannelsCount;

		/// <summary>
		/// Wav file format tag.
		/// </summary>
		public int FormatTag => m_FormatTag;

		/// <summary>
		/// Sound data length in bytes.
		/// </summary>
		public uint DataLength => m_DataLength;

		#endregion

		/// <summary>
		/// Opens wav file for read.
		/// </summary>
		public void Open( string fileName )
		{
			m_Reader = new BinaryReader( File.OpenRead( fileName ) );
			// Reads the ASCII "RIFF" id as a little-endian integer.
			if ( m_Reader.ReadUInt32() != 0x46464952 )
				throw new ApplicationException( "Can't found 'RIFF' chunk!" );

			m_Reader.ReadUInt32();
			if ( m_Reader.ReadUInt64() != 0x20746D6645564157 )
				throw new ApplicationException( "Can't found 'WAVEfmt ' chunk!" );

			WaveFormatEx wf = new WaveFormatEx();
			wf.Read( m_Reader );
			m_FormatTag = wf.wFormatTag;

			// Only the format tags 1, 6 and 7 are accepted.
			if ( m_FormatTag != 1 && m_FormatTag != 6 && m_FormatTag != 7 )
				throw new ApplicationException( $"Wave format {wf.wFormatTag} is unsupported" );

			m_SampleRate = (int)wf.nSamplesPerSec;
			m_ChannelsCount = wf.nChannels;

			// Skips any chunks until "data"; the stream is left at the first sample. A file
			// without "data" ends with EndOfStreamException.
			while ( true )
			{
				UInt32 type = m_Reader.ReadUInt32();
				UInt32 len = m_Reader.ReadUInt32();

				if ( type == 0x61746164 )
				{
					m_DataLength = len;
					return;
				}
				// Odd-length chunks are not padded here, unlike in WaveUtils.ReadChunk.
				m_Reader.BaseStream.Seek( len, SeekOrigin.Current );
			}
		}

		/// <summary>
		/// Reads data from file.
		/// </summary>
		/// <param name="bytes">Bytes for reading.</param>
		/// <returns>Array of bytes.</returns>
		public byte[] Read( int bytes )
		{
			return m_Reader.ReadBytes( bytes );
		}

		/// <summary>
		/// Close file.
		/// </summary>
		public void Close()
		{
			if ( m_Reader != null )
			{
				m_Reader.Close();
				m_Reader = null;
			}
		}

		#region Fields
		private BinaryReader m_Reader;
		private int m_SampleRate;
		private int m_ChannelsCount;
		private int m_FormatTag;
		private UInt32 m_DataLength;
		#endregion

	}

	//--------------------------------------------------------------------------------
	/// <summary>
	/// Honor of wave header.
	/// </summary>
	class WaveFormatEx
	{
		#region Fields
		public UInt16 wFormatTag;      /* format type */
		public UInt16 nChannels;       /* number of channels (i.e. mono, stereo...) */
		public UInt32 nSamplesPerSec;  /* sample rate */
		public UInt32 nAvgBytesPerSec; /* for buffer estimation */
		public UInt16 nBlockAlign;     /* block size of data */
		public UInt16 wBitsPerSample;  /* Number of bits per sample of mono data */
		public UInt16 cbSize;          /* The count in bytes of the extra size */
		#endregion

		/// <summary>
		/// Defines basic values.
		/// </summary>
		public WaveFormatEx()
		{ }

		/// <summary>
		/// Defines wave custom format
		/// </summary>
		/// <param name="formatTag">Wave Format </param>
		/// <param name="sampleRate"></param>
		/// <param name="channelsCount"></param>
		public WaveFormatEx( int formatTag, int sampleRate, int channelsCount )
		{
			wFormatTag = (UInt16)formatTag;
			nChannels = (UInt16)channelsCount;
			nSamplesPerSec = (UInt32)sampleRate;
			if ( formatTag == 1 )
			{
				// Tag 1 is fixed to 16-bit; other tags are fixed to 8-bit.
				nAvgBytesPerSec = (UInt32)( channelsCount * sampleRate * 2 );
				nBlockAlign = (UInt16)( channelsCount * 2 ); wBitsPerSample = 16;
			}
			else
			{
				nAvgBytesPerSec = (UInt32)( channelsCount * sampleRate );
				nBlockAlign = (UInt16)channelsCount; wBitsPerSample = 8;
			}
			cbSize = 0;
		}

		/// <summary>
		/// Writes...
		/// </summary>
		public void Write( BinaryWriter writer )
		{
			writer.Write( wFormatTag );
			writer.Write( nChannels );
			writer.Write( nSamplesPerSec );
			writer.Write( nAvgBytesPerSec );
			writer.Write( nBlockAlign );
			writer.Write( wBitsPerSample );
			writer.Write( cbSize );
		}

		/// <summary>
		/// Reads...
		/// </summary>
		public void Read( BinaryReader reader )
		{
			// The fmt chunk length decides whether cbSize and the extra bytes are present; 16
			// means neither.
			int allSize = (int)reader.ReadUInt32();
			wFormatTag = reader.ReadUInt16();
			nChannels = reader.ReadUInt16();
			nSamplesPerSec = reader.ReadUInt32();
			nAvgBytesPerSec = reader.ReadUInt32();
			nBlockAlign = reader.ReadUInt16();
			wBitsPerSample = reader.ReadUInt16();
			if ( allSize >= 18 )
			{
				cbSize = reader.ReadUInt16();
				reader.ReadBytes( cbSize );
			}
		}
	}//WaveFormatEx
}
