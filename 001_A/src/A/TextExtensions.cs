/*
 * Byte and text helpers centred on guessing a text encoding. DetectEncoding prefers an encoding
 * declared as encoding="..." or encoding='...' near the start, then ZXing's guess, then UTF-8. The
 * other members search a byte array for a pattern, cut a marked section from text, and format or
 * default strings.
 */
using System;
using System.IO;
using System.Text;
using Pelvedor;
using ZXing.Common;

namespace A
{
    internal static class TextExtensions
	{
		
		/// <summary>
		/// Searches from start over count bytes, where 0 means to the end. On a mismatch the index
		/// steps back by the matched length and resumes one byte later. For data {1,1,2} and
		/// pattern {1,2}, the match fails at index 1, restarts there, and returns 1.
		/// </summary>
		internal static int IndexOf(this byte[] data, byte[] pattern, int start, int count)
		{
			int result = -1;
			if (pattern == null || data == null || data.Length - start < pattern.Length)
			{
				result = -1;
			}
			else
			{
				int num = 0;
				int num2 = start;
				int num3 = start + ((count == 0) ? (data.Length - start) : count);
				if (num3 > data.Length)
				{
					num3 = data.Length;
				}
				if (num2 >= num3 || num2 < 0)
				{
					result = -1;
				}
				else
				{
					while (num2 < num3)
					{
						if (data[num2] == pattern[num])
						{
							num++;
						}
						else
						{
							num2 -= num;
							num = 0;
						}
						if (num == pattern.Length)
						{
							result = num2 - pattern.Length + 1;
							break;
						}
						num2++;
					}
				}
				return result;
			}
			return result;
		}


		internal static string RemoveMarkedSection(this string text)
		{
			int num = text.IndexOf("java.nio.files.NoSuchFileException: ", StringComparison.OrdinalIgnoreCase);
			// Removes from the marker through the next occurrence, at or after num + 10, of the
			// marker's tenth character; text without the marker is returned as is.
			return (num >= 0) ? text.Remove(num,text.IndexOf(text[num + 9], num + 10) + 1 - num) : text;
		}

		private static Encoding GetDeclaredEncoding(string text)
		{
			char delimiter = '"';
			int num = text.IndexOf("encoding=\"", StringComparison.OrdinalIgnoreCase);
			if (num == -1)
			{
				num = text.IndexOf("encoding='", StringComparison.OrdinalIgnoreCase);
				// The > 0 test means a declaration at position 0 is not recognised.
				if (num > 0)
				{
					delimiter = '\'';
				}
			}
			if (num > 0)
			{
				// Skips the ten characters of encoding=" or encoding=' to reach the name; an
				// unknown name gives null.
				int num2 = num + 10;
				int num3 = text.IndexOf(delimiter, num2);
				string name = text.Substring(num2, num3 - num2);
				Encoding result;
				try
				{
					result = (Encoding.GetEncoding(name) ?? Encoding.UTF8);
				}
				catch (ArgumentException)
				{
					result = null;
				}
				return result;
			}
			return null;
		}
		
		internal static Encoding DetectEncoding(this byte[] data)
		{
			// Empty input is logged and gets UTF-8 without any detection.
			if (data == null || data.Length == 0)
			{
				YK.H("Data byte[] not set", Array.Empty<object>());
				return new UTF8Encoding();
			}
			try
			{
				// The declared encoding, read from at most the first 128 bytes decoded as UTF-8,
				// wins over this guess; any exception falls back to UTF-8.
				string encoding = StringUtils.guessEncoding(data, null);
				Encoding encoding2 = TextExtensions.GetDeclaredEncoding(Encoding.UTF8.GetString(data, 0, Math.Min(128, data.Length)));
				if (encoding2 != null)
				{
					return encoding2;
				}
				if (!string.IsNullOrEmpty(encoding))
				{
					return Encoding.GetEncoding(encoding);
				}
			}
			catch (Exception ex)
			{
				YK.H(ex.ToString(), Array.Empty<object>());
			}
			return new UTF8Encoding();
		}

		internal static Encoding DetectEncoding(this MemoryStream stream)
		{
			Guard.NotNull("Stream", stream);
			// ToArray copies the whole buffer regardless of the stream's Position.
			return stream.ToArray().DetectEncoding();
		}

		internal static Encoding DetectEncoding(this string text)
		{
			Encoding encoding;
			if (string.IsNullOrEmpty(text))
			{
				encoding = Encoding.UTF8;
			}
			else
			{
				Encoding encoding2 = TextExtensions.GetDeclaredEncoding(text);
				if (encoding2 != null)
				{
					encoding = encoding2;
				}
				else
				{
					// Without a declaration, the chars are copied as raw two-byte UTF-16 code
					// units and passed to the byte overload, e.g. "ab" gives 4 bytes.
					byte[] array = new byte[text.Length*2];
					Buffer.BlockCopy(text.ToCharArray(), 0, array, 0, array.Length);
					encoding = array.DetectEncoding();
				}
			}
			return encoding;
		}


		internal static string OrDefault(this string value, string defaultValue)
		{
			string result;
			// Null and empty both count as missing.
			if (string.IsNullOrEmpty(value))
			{
				result = defaultValue;
			}
			else
			{
				result = value;
			}
            return result;
		}

		internal static byte[] ToUnicodeBytes(this string text)
		{
			byte[] array = new byte[text.Length*2];
			Buffer.BlockCopy(text.ToCharArray(), 0, array, 0, array.Length);
			return array;
		}
		
		internal static string Pluralize(this int count, string singular, string plural)
		{
			string result = "{0} {1}";
			object arg = count;
			string arg2;
			// Only exactly 1 takes the singular: 1 gives "1 item", 0 gives "0 items".
			if (count == 1)
			{
				arg2 = singular;
			}
			else
			{
				arg2 = plural;
			}
			return string.Format(result, arg, arg2);
		}
	}
}
