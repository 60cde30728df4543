using System;
using System.IO;

namespace RALMEFEN.Utils
{
	/// <summary>
	/// WavFile extentions.
	/// </summary>
	public class WaveUtils
	{
		/// <summary>
		/// Reads chunk from Microsoft RIFF .WAV file.
		/// </summary>
		/// <param name="fileName">.WAV file path.</param>
		/// <param name="chunkName">Chunk name to search.</param>
		/// <returns>Chunk content or null  if chunk not found or object not exists.</returns>
		public static byte[] ReadChunk( string fileName, string chunkName )
		{
			if ( chunkName.Length != 4 )
				throw new ApplicationException( "Wrong chunk name!" );

			if ( !File.Exists( fileName ) )
				return null;

			using ( var fs = new FileStream( fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite ) )
			using ( var br = new BinaryReader( fs ) )
			{
				// Builds the chunk id in little-endian order so it matches what ReadUInt32 returns
				// for the four characters.
				UInt32 wavChunkName = (UInt32) chunkName[ 3 ] << 24 |
				                      (UInt32) chunkName[ 2 ] << 16 |
				                      (UInt32) chunkName[ 1 ] << 8 |
				                      (UInt32) chunkName[ 0 ];

				if ( br.ReadUInt32() != 0x46464952 )
					throw new ApplicationException( "Can't found 'RIFF' chunk!" );
				
				br.ReadUInt32();
				var max = br.BaseStream.Length;
					
				if ( br.ReadUInt64() != 0x20746D6645564157 )
					throw new ApplicationException( "Can't found 'WAVEfmt ' chunk!" );
					
					
				UInt32 fmtSize = br.ReadUInt32();
				// Skips the 16 standard format bytes, then reads cbSize when the fmt chunk has one
				// and skips that many extra bytes.
				br.BaseStream.Seek( 16, SeekOrigin.Current );
				UInt16 r1 = fmtSize >= 18 ? br.ReadUInt16() : (UInt16) 0;
					
				br.BaseStream.Seek( r1, SeekOrigin.Current );

				while ( br.BaseStream.Position < max )
				{
					UInt32 zr = br.ReadUInt32();
					Int32 ov = br.ReadInt32();
						
					if ( zr == wavChunkName )
						return br.ReadBytes( ov );

					// RIFF chunks are padded to even length.
					if ( ( ov % 2 ) > 0 )
						ov++;
					br.BaseStream.Seek( ov, SeekOrigin.Current );
				}
			}
			return null;
		}


	}
}
