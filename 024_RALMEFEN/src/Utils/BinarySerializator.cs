/*
 * Writes primitives, strings, arrays, GUIDs, dates and endpoints into a caller-supplied byte
 * buffer and reads them back, advancing a shared position passed by ref. Integers are big-endian
 * and fixed-width. Strings, arrays and byte blocks carry a 4-byte length prefix where -1 means
 * null. Values must be read in the same order and with the same types as they were written, since
 * no type tags are stored. Only DeserializeString checks bounds; elsewhere a short buffer fails
 * with the runtime's index or argument exceptions. The two struct helpers copy marshalled struct
 * layouts in native byte order.
 */
using System;
using System.Net;
using System.Text;
using System.Runtime.InteropServices;

namespace RALMEFEN.Utils
{
	public class BinarySerializator
	{
		/// <summary>
		/// Layout: 2-byte address length, the raw address bytes (4 for IPv4, 16 for IPv6), then a
		/// 2-byte port. An IPv4 endpoint takes 8 bytes.
		/// </summary>
		public static void Serialize(byte[] buffer, ref int position, IPEndPoint value)
		{
			byte[] address = value.Address.GetAddressBytes();
            short addrlen = (short)address.Length;
            buffer[position++] = (byte)(addrlen >> 8);
            buffer[position++] = (byte)(addrlen);
			Buffer.BlockCopy(address, 0, buffer, position, address.Length);
			position += address.Length;
			buffer[position++] = (byte)(value.Port >> 8);
			buffer[position++] = (byte)(value.Port);
		}
		public static IPEndPoint DeserializeEndPoint(byte[] buffer, ref int position)
		{
			short addrlen = (short)((buffer[position] << 8) | (buffer[position + 1]));
			position += 2;
			var address = new byte[addrlen];
			Buffer.BlockCopy(buffer, position, address, 0, address.Length);
			position += address.Length;
			ushort port = (ushort)((buffer[position] << 8) | (buffer[position + 1]));
			position += 2;
            return new IPEndPoint(new IPAddress(address), port);
		}
		public static void Serialize(byte[] buffer, ref int position, Guid value)
		{
			// Guid.ToByteArray uses the Guid's own 16-byte order, not the big-endian order used
			// for integers; new Guid(byte[]) reverses it exactly.
			byte[] guidBytes = value.ToByteArray();
			Buffer.BlockCopy(guidBytes, 0, buffer, position, guidBytes.Length);
			position += guidBytes.Length;
		}
		public static Guid DeserializeGuid(byte[] buffer, ref int position)
		{
			byte[] dst = new byte[16];
			Buffer.BlockCopy(buffer, position, dst, 0, dst.Length);
			position += dst.Length;
			return new Guid(dst);
		}
		public static void Serialize(byte[] buffer, ref int position, Guid[] value)
		{
			// Null is written as length -1. Otherwise the array takes 4 + 16n bytes, e.g. 36 bytes
			// for two GUIDs.
			if (value == null)	// null reference
			{
				Serialize(buffer, ref position, -1);
				return;
			}
			Serialize(buffer, ref position, value.Length);
			foreach (Guid guid in value)
			{
				Serialize(buffer, ref position, guid);
			}
		}
		public static Guid[] DeserializeGuidArray(byte[] buffer, ref int position)
		{
			int length = DeserializeInt(buffer, ref position);
			// Only -1 maps to null; any other negative length makes the array allocation throw
			// OverflowException.
			if (length == -1)
			{
				return null;
			}
			Guid[] result = new Guid[length];
			for (int i = 0; i < length; i++)
			{
				result[i] = DeserializeGuid(buffer, ref position);
			}
			return result;
		}
		public static void Serialize(byte[] buffer, ref int position, String value)
		{
			// Null and empty stay distinct on the wire: null is -1, and empty is 0 with no payload
			// bytes.
			if (value == null)
			{
				Serialize(buffer, ref position, -1);
				return;
			}
			else if (value == String.Empty)
			{
				Serialize(buffer, ref position, 0);
				return;
			}
			// The prefix counts UTF-8 bytes, not characters. E.g. "é" is one char but writes
			// length 2.
			byte[] strBuffer = Encoding.UTF8.GetBytes(value);
			Serialize(buffer, ref position, strBuffer.Length);
			Buffer.BlockCopy(strBuffer, 0, buffer, position, strBuffer.Length);
			position += strBuffer.Length;
		}

		public static string DeserializeString(byte[] buffer, ref int position)
		{
			int length = DeserializeInt(buffer, ref position);
			if (length == -1)
			{
				return null;
			}
			else if (length == 0)
			{
				return String.Empty;
			}
			// Rejects negative lengths and payloads that would run past the end of the buffer
			// before any bytes are decoded.
			if (length < 0 || position < 0 || position > buffer.Length || length > buffer.Length - position)
			{
				throw new ArgumentOutOfRangeException("length");
			}
			unsafe
			{
				fixed (byte* pbuff = buffer)
				{
					// Decodes length bytes starting at buffer[position] as UTF-8. The fixed
					// statement pins the array while the pointer is used, and the build must allow
					// unsafe code.
					var str_value = new string((sbyte*)pbuff, position, length, System.Text.Encoding.UTF8);
					position += length;
					return str_value;
				}
			}
		}
		public static void Serialize(byte[] buffer, ref int position, String[] value)
		{
			if (value == null)	// null reference
			{
				Serialize(buffer, ref position, -1);
				return;
			}
			Serialize(buffer, ref position, value.Length);
			foreach (string str in value)
			{
				// Each element has its own prefix, so null and empty elements survive the round
				// trip.
				Serialize(buffer, ref position, str);
			}
		}
		public static String[] DeserializeStringArray(byte[] buffer, ref int position)
		{
			int length = DeserializeInt(buffer, ref position);
			if (length == -1)
			{
				return null;
			}
			String[] result = new String[length];
			for (int i = 0; i < length; i++)
			{
				result[i] = DeserializeString(buffer, ref position);
			}
			return result;
		}
		public static void Serialize(byte[] buffer, ref int position, DateTime value)
		{
			// DateTime.ToBinary packs the ticks and the Kind into one long, so FromBinary restores
			// both.
			Serialize(buffer, ref position, value.ToBinary());
		}
		public static DateTime DeserializeDateTime(byte[] buffer, ref int position)
		{
			return DateTime.FromBinary(DeserializeLong(buffer, ref position));
		}
		public static void Serialize(byte[] buffer, ref int position, long value)
		{
			// Most significant byte first, e.g. 0x0102030405060708 is written as 01 02 03 04 05 06
			// 07 08.
			buffer[position++] = (byte)(value >> 56);
			buffer[position++] = (byte)(value >> 48);
			buffer[position++] = (byte)(value >> 40);
			buffer[position++] = (byte)(value >> 32);
			buffer[position++] = (byte)(value >> 24);
			buffer[position++] = (byte)(value >> 16);
			buffer[position++] = (byte)(value >> 8);
			buffer[position++] = (byte)(value);
		}
		public static long DeserializeLong(byte[] buffer, ref int position)
		{
			// Each byte is widened to long before shifting. An int shift would use only the low 5
			// bits of the count, so << 56 would act as << 24.
			long result = (((long)buffer[position]) << 56) |
						  (((long)buffer[position + 1]) << 48) |
						  (((long)buffer[position + 2]) << 40) |
						  (((long)buffer[position + 3]) << 32) |
						  (((long)buffer[position + 4]) << 24) |
						  (((long)buffer[position + 5]) << 16) |
						  (((long)buffer[position + 6]) << 8) |
						  (((long)buffer[position + 7]));
			position += 8;
			return result;
		}
		public static void Serialize(byte[] buffer, ref int position, ulong value)
		{
			buffer[position++] = (byte)(value >> 56);
			buffer[position++] = (byte)(value >> 48);
			buffer[position++] = (byte)(value >> 40);
			buffer[position++] = (byte)(value >> 32);
			buffer[position++] = (byte)(value >> 24);
			buffer[position++] = (byte)(value >> 16);
			buffer[position++] = (byte)(value >> 8);
			buffer[position++] = (byte)(value);
		}
		public static ulong DeserializeULong(byte[] buffer, ref int position)
		{
			ulong result = (((ulong)buffer[position]) << 56) |
						   (((ulong)buffer[position + 1]) << 48) |
						   (((ulong)buffer[position + 2]) << 40) |
						   (((ulong)buffer[position + 3]) << 32) |
						   (((ulong)buffer[position + 4]) << 24) |
						   (((ulong)buffer[position + 5]) << 16) |
						   (((ulong)buffer[position + 6]) << 8) |
						   (((ulong)buffer[position + 7]));
			position += 8;
			return result;
		}
		public static void Serialize(byte[] buffer, ref int position, int value)
		{
			buffer[position++] = (byte)(value >> 24);
			buffer[position++] = (byte)(value >> 16);
			buffer[position++] = (byte)(value >> 8);
			buffer[position++] = (byte)(value);
		}
		public static int DeserializeInt(byte[] buffer, ref int position)
		{
			// The top byte shifted by 24 sets the sign bit, so FF FF FF FF decodes as -1, the null
			// marker.
			int result = (((int)buffer[position]) << 24) |
						 (((int)buffer[position + 1]) << 16) |
						 (((int)buffer[position + 2]) << 8) |
						 (((int)buffer[position + 3]));
			position += 4;
			return result;
		}
		public static void Serialize(byte[] buffer, ref int position, uint value)
		{
			buffer[position++] = (byte)(value >> 24);
			buffer[position++] = (byte)(value >> 16);
			buffer[position++] = (byte)(value >> 8);
			buffer[position++] = (byte)(value);
		}
		public static uint DeserializeUInt(byte[] buffer, ref int position)
		{
			uint result = (((uint)buffer[position]) << 24) |
						  (((uint)buffer[position + 1]) << 16) |
						  (((uint)buffer[position + 2]) << 8) |
						  (((uint)buffer[position + 3]));
			position += 4;
			return result;
		}
		public static void Serialize(byte[] buffer, ref int position, short value)
		{
			buffer[position++] = (byte)(value >> 8);
			buffer[position++] = (byte)(value);
		}
		public static short DeserializeShort(byte[] buffer, ref int position)
		{
			// The bytes are combined as an int and then truncated, e.g. FF FE gives 0xFFFE, which
			// becomes -2 as a short.
			short result = (short)(((short)buffer[position] << 8) |
								    ((short)buffer[position + 1]));
			position += 2;
			return result;
		}
		public static void Serialize(byte[] buffer, ref int position, ushort value)
		{
			buffer[position++] = (byte)(value >> 8);
			buffer[position++] = (byte)(value);
		}
		public static ushort DeserializeUShort(byte[] buffer, ref int position)
		{
			ushort result = (ushort)(((ushort)buffer[position] << 8) |
									  ((ushort)buffer[position + 1]));
			position += 2;
			return result;
		}
		public static void Serialize(byte[] buffer, ref int position, bool value)
		{
			// A bool takes two bytes, 00 01 for true; on reading, any nonzero pair counts as true.
			short data = (short)(value ? 1 : 0);
			buffer[position++] = (byte)(data >> 8);
			buffer[position++] = (byte)(data);
		}
		public static bool DeserializeBool(byte[] buffer, ref int position)
		{
			short data = (short)(((short)buffer[position] << 8) |
								  ((short)buffer[position + 1]));
			position += 2;
			return data == 0 ? false : true;
		}
		public static void Serialize(byte[] buffer, ref int position, byte value)
		{
			buffer[position++] = (byte)(value);
		}
		public static byte DeserializeByte(byte[] buffer, ref int position)
		{
			byte result = ((byte)buffer[position++]);
			return result;
		}
		public static void Serialize(byte[] buffer, ref int position, byte[] data)
		{
			if (data == null)
			{
				Serialize(buffer, ref position, -1);
				return;
			}
			// Same prefix scheme as strings, but DeserializeBytes treats every negative length as
			// null, not just -1.
			Serialize(buffer, ref position, data.Length);
			Buffer.BlockCopy(data, 0, buffer, position, data.Length);
			position += data.Length;
		}

		public static byte[] DeserializeBytes(byte[] buffer, ref int position)
		{
			int length = DeserializeInt(buffer, ref position);
			if (length < 0)
			{
				return null;
			}
			byte[] result = new byte[length];
			Buffer.BlockCopy(buffer, position, result, 0, length);
			position += length;
			return result;
		}

		/// <summary>
		/// Windows-only import of RtlMoveMemory from Kernel32, used to copy size bytes between
		/// unmanaged addresses.
		/// </summary>
		[DllImport("Kernel32.dll", EntryPoint = "RtlMoveMemory")]
		private static extern void CopyMemory(IntPtr dest, IntPtr src, uint size);

		/// <summary>
		/// Marshals the struct into temporary unmanaged memory, then copies Marshal.SizeOf bytes
		/// into the pinned buffer at index. Returns the next free index, e.g. a 12-byte layout
		/// written at index 4 returns 16. Layout and byte order are the marshalled native ones.
		/// </summary>
		public static int ArrayFromStruct<T>(T str, byte[] buffer, int index) where T : struct
		{
			if (buffer == null)
			{
				throw new ArgumentNullException("Buffer can not be null!");
			}
			int length = Marshal.SizeOf(typeof(T));
			if ((buffer.Length - index) < length)
			{
				throw new System.ArithmeticException("Buffer to small");
			}
			IntPtr tempPtr = Marshal.AllocHGlobal(Marshal.SizeOf(str));
			// Pinning keeps the array from moving while its element address is used for the copy.
			GCHandle bufferHandle = GCHandle.Alloc(buffer, GCHandleType.Pinned);
			IntPtr tempPtr1 = Marshal.UnsafeAddrOfPinnedArrayElement(buffer, index);
			try
			{
				// false because the temporary block is freshly allocated and holds no earlier
				// structure to release.
				Marshal.StructureToPtr(str, tempPtr, false);
				CopyMemory(tempPtr1, tempPtr, (uint)length);
			}
			finally
			{
				Marshal.FreeHGlobal(tempPtr);
				bufferHandle.Free();
			}
			return index + length;
		}

		public static T StructFromArray<T>(byte[] buffer, int index) where T : struct
		{
			if (buffer == null)
			{
				throw new ArgumentNullException("Buffer can not be null!");
			}
			int length = Marshal.SizeOf(typeof(T));
			if ((buffer.Length - index) < length)
			{
				throw new System.ArithmeticException("Buffer to small");
			}
			GCHandle tempHandle = GCHandle.Alloc(buffer, GCHandleType.Pinned);
			try
			{
				IntPtr tempPtr = Marshal.UnsafeAddrOfPinnedArrayElement(buffer, index);
				// PtrToStructure copies the bytes out into a new value, so the pin can be released
				// as soon as it returns.
				return (T)Marshal.PtrToStructure(tempPtr, typeof(T));
			}
			finally
			{
				tempHandle.Free();
			}
		}
	}
}
