/*
 * Stores string properties as encrypted uppercase hex and shows them in the grid only as
 * asterisks. Encrypt runs the UTF-16 bytes of the text through DES with the static key and IV and
 * writes two hex digits per output byte. Decrypt parses the hex pairs back and reverses the
 * cipher. ConvertFrom encrypts text typed into the grid, and ConvertTo decrypts the stored value
 * only to count its characters. Other classes here call Encrypt and Decrypt directly.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Globalization;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace Configurator
{
	/// <summary>
	/// Конвертор строк с шифрованием
	/// </summary>
	public class EncryptedStringConvertor : TypeConverter
	{
		public override bool CanConvertTo(ITypeDescriptorContext context, // the format context
		                                  Type destinationType)           // the desired type
		{
			if (destinationType == typeof(string))
			{
				return true;
			}
			return base.CanConvertTo(context, destinationType);
		}
		
		public override object ConvertTo
			(ITypeDescriptorContext context, CultureInfo culture, Object value, Type destinationType)
		{
			if (destinationType == typeof(string)) {
				if (value == null)
					return "";
				
				// A decrypted value of four characters is shown as ****, so the display reveals
				// the length but not the text.
				string s = Decrypt(value as string);
				if (s.Length > 0) {
					StringBuilder hs = new StringBuilder(s.Length);
					hs.Insert(0, "*", s.Length);
					return hs.ToString();
				}
				return "";
			}

			return base.ConvertTo(context, culture, value, destinationType);
		}
		
		public override bool CanConvertFrom(ITypeDescriptorContext _context, Type _sourceType)
		{
			if (typeof(string) == _sourceType)
			{
				return true;
			}

			return base.CanConvertFrom(_context, _sourceType);
		}

		private static byte[] key_ = {0x01,0x02,0x03,0x04,0x05,0x06,0x07,0x08};
		private static byte[] iv_  = {0x08,0x07,0x06,0x05,0x04,0x03,0x02,0x01};

		public override object ConvertFrom(ITypeDescriptorContext _context, CultureInfo _culture, Object _value)
		{
			// Encryption runs only when the call comes from a property being edited with a
			// non-null value. Otherwise the base converter handles it.
			if (_context != null && _context.Instance != null && _context.PropertyDescriptor != null && _value != null)
			{
				return Encrypt(_value as string);
			}

			return base.ConvertFrom(_context, _culture, _value);
		}
		
		///<summary>
		/// Encrypt a string
		///</summary>
		public static string Encrypt(string value)
		{
			// Null and empty input give an empty result without touching the cipher.
			if (value == null || value == "")
				return "";
			
			System.Security.Cryptography.DES des = new DESCryptoServiceProvider();
		    
			ICryptoTransform transform = des.CreateEncryptor(key_, iv_);
			MemoryStream stream = new MemoryStream();
			CryptoStream cryptostream = new CryptoStream(stream, transform, CryptoStreamMode.Write);
			// With the provider's default padding, a two-character string gives 4 bytes, padded to
			// one 8-byte block, which is written as 16 hex characters.
			byte[] bytes = System.Text.Encoding.Unicode.GetBytes(value);
			cryptostream.Write(bytes, 0, bytes.Length);
			cryptostream.Close();
			byte[] encrypted_bytes = stream.ToArray();
			StringBuilder builder = new StringBuilder();
			foreach (byte bt in encrypted_bytes)
			{
				builder.AppendFormat("{0:X2}", bt);
			}
			return builder.ToString();
		}
		
		///<summary>
		/// Decrypt a string
		///</summary>
		public static string Decrypt(string value)
		{
			if (value == null || value == "")
				return "";
			
			// Each byte takes two hex characters, so a 16-character value yields 8 bytes for the
			// decryptor.
			byte[] enc_bytes = new byte[value.Length/2];
			for(int i=0; i < value.Length/2; i++)
			{
				string hs = value.Substring(i*2, 2);
				enc_bytes[i] = Byte.Parse(hs, NumberStyles.HexNumber);
			}
			System.Security.Cryptography.DES des = new DESCryptoServiceProvider();
			
			ICryptoTransform transform = des.CreateDecryptor(key_, iv_);
			MemoryStream stream = new MemoryStream();
			CryptoStream cryptostream = new CryptoStream(stream, transform, CryptoStreamMode.Write);
			cryptostream.Write(enc_bytes, 0, enc_bytes.Length);
			// Closing the CryptoStream flushes the final block and strips the padding before the
			// plain bytes are read back.
			cryptostream.Close();
			return Encoding.Unicode.GetString(stream.ToArray());
		}
	}
}
