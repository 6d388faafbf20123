using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using ZXing.Common;
using Regex = System.Text.RegularExpressions.Regex;

namespace Pelvedor
{
	/// <summary>
	/// Helper methods that extend most classes.
	/// </summary>
	internal static class BasicExtensions
	{
		/// <summary>
		/// Returns the index of the byte array specified in value if it is present in the buffer.
		/// </summary>
		/// <param name="buffer">The buffer to search within.</param>
		/// <param name="value">The array of bytes to look for in the buffer.</param>
		/// <param name="startIndex">The index of the buffer to start the search from.</param>
		/// <param name="count">The length of buffer to check, starting from startIndex.  If 0 we will search from startIndex till end of buffer</param>
		/// <returns>The index of the value in buffer, -1 if not found.</returns>
		/// <see cref="http://www.codingnow.com/baoyu/doc/search_arrays.html"/>
		/// <see cref="http://stackoverflow.com/questions/283456/byte-array-pattern-search"/>
		internal static int IndexOf(this byte[] buffer, byte[] value, int startIndex, int count)
		{
			// A count of 0 means search to the end of the buffer, and the end is clamped to the
			// buffer length.
			if (value is null || buffer == null || buffer.Length - startIndex < value.Length)
			{
				return -1;
			}

			int i = 0; //part of array that buffer looks for
			int start = startIndex;
			int end = startIndex + (count == 0 ? buffer.Length - startIndex : count);
			if (end > buffer.Length)
			{
				end = buffer.Length; //make sure we don't read outside of passed buffer
			}

			while (start >= 0 && start < end)
			{
				if (buffer[start] == value[i])
				{
					i++;
				}
				else
				{
					start -= i;
					i = 0;
				}

				if (i == value.Length)
				{
					return start - value.Length + 1; //we had a match on value, return the matched index
				}

				start++;
			}

			return -1;
		}

		/// <summary>
		/// Removes the encoding attribute of xml content.
		/// For example: encoding="iso-8859-15"
		/// </summary>
		/// <param name="data">The data to remove the encoding attribute from.</param>
		/// <see cref="http://stackoverflow.com/a/25216774"/>
		internal static string StripEncodingAttribute(this string data)
		{
			// Removes from "encoding=" through the matching closing quote. The opening quote is
			// the character right after the 9-character "encoding=".
			int encodingStartIndex = data.IndexOf("encoding=", StringComparison.OrdinalIgnoreCase);
			if (encodingStartIndex < 0)
			{
				//no encoding attribute found
				return data;
			}
			var removeOnIndex = data.IndexOf(data[encodingStartIndex + 9], encodingStartIndex + 10);
			return data.Remove(encodingStartIndex, (removeOnIndex + 1 - encodingStartIndex));
		}

		private static System.Text.Encoding CheckForEncodingAttribute(string data)
		{
			char charToLookFor = '"';
			var encodingIndex = data.IndexOf("encoding=\"", StringComparison.OrdinalIgnoreCase);
			if (encodingIndex == -1)
			{
				encodingIndex = data.IndexOf("encoding='", StringComparison.OrdinalIgnoreCase);
				// The test is greater than 0, so an attribute at index 0 is ignored.
				if (encodingIndex > 0)
				{
					charToLookFor = '\'';
				}
			}
			if (encodingIndex > 0)
			{
				// Index + 10 skips the 10 characters of encoding=" or encoding=' to reach the
				// name.
				var startOfEncoding = encodingIndex + 10;
				var endOfEndcoding = data.IndexOf(charToLookFor, startOfEncoding);
				var theEncodingInXML = data.Substring(startOfEncoding, endOfEndcoding - startOfEncoding);
				System.Text.Encoding encoding;
				try
				{
					encoding = System.Text.Encoding.GetEncoding(theEncodingInXML) ?? System.Text.Encoding.UTF8;
				}
				catch (ArgumentException)
				{
					encoding = null;
				}
				return encoding;
			}
			return null;
		}

		/// <summary>
		/// Guesses the encoding of the string specified.
		/// Looks for the encoding="" attribute in string provided and gets the encoding, otherwise utilizes the ZXing StringUtils.guessEncoding to figure out the encoding.
		/// </summary>
		/// <param name="data">The data to guess the encoding on.</param>
		/// <returns>The encoding of the provided string.</returns>
		internal static System.Text.Encoding GuessEncoding(this byte[] data)
		{
			// Null or empty input returns UTF8, and any failure during the guess also falls back
			// to UTF8.
			if (data == null || data.Length == 0)
			{
				Log.Debug("Can't guess the encoding for an empty byte array, returning UTF8 as a default.");
				return new System.Text.UTF8Encoding(); //default to UTF8 otherwise System.ArgumentException: Cannot access a disposed object. Object name: 'HeaderStream'."
			}
			try
			{
				string name = StringUtils.guessEncoding(data, null);
				// Only the first 128 bytes are read for an XML prologue, and a declared encoding
				// overrides the ZXing guess.
				var headEncoding = CheckForEncodingAttribute(System.Text.Encoding.UTF8.GetString(data, 0, Math.Min(128, data.Length)));
				if (headEncoding != null)
				{
					//if we have a encoding attribute in xml prologue, use it as encoding instead.
					return headEncoding;
				}
				if (!string.IsNullOrEmpty(name))
				{
					return System.Text.Encoding.GetEncoding(name);
				}
			}
			catch (Exception exception)
			{
				Log.Debug(exception.ToString());
			}
			return new System.Text.UTF8Encoding(); //default to UTF8 otherwise System.ArgumentException: Cannot access a disposed object. Object name: 'HeaderStream'."
		}

		/// <summary>
		/// Guesses the encoding of the stream provided.
		/// Current method uses the ZXing StringUtils.guessEncoding method and returns the encoding specified by the method.
		/// </summary>
		/// <param name="data">The data to guess the encoding on.</param>
		/// <returns>The encoding of the stream.</returns>
		internal static System.Text.Encoding GuessEncoding(this MemoryStream data)
		{
			Arg.NotNull("data", data);
			return data.ToArray().GuessEncoding();
		}

		/// <summary>
		/// Tries to guess encoding of a string.
		/// </summary>
		/// <param name="data">The data to guess the encoding on.</param>
		/// <returns>The encoding of the stream.</returns>
		internal static System.Text.Encoding GuessEncoding(this string data)
		{
			if (string.IsNullOrEmpty(data))
			{
				return System.Text.Encoding.UTF8; //will mean we cant send an empty stream with the zxing encoding trying to find the correct encoding.
			}
			var foundEncoding = CheckForEncodingAttribute(data);
			if (foundEncoding != null)
			{
				return foundEncoding;
			}
			// The string's UTF-16 code units are copied into a byte array at 2 bytes per char. For
			// example, "ab" becomes 4 bytes.
			var dataBytes = new byte[data.Length * 2];
			Buffer.BlockCopy(data.ToCharArray(), 0, dataBytes, 0, dataBytes.Length);
			return dataBytes.GuessEncoding();
		}

		/// <summary>
		/// Extension method used to replace the string content if it is empty
		/// Useful when loading a property from a model of a string that the user misformatted and you'd
		/// like to default the back to a default value.
		/// </summary>
		internal static string OrWhenNullOrEmpty(this string str, string value)
		{
			return string.IsNullOrEmpty(str) ? value : str;
		}

		/// <summary>
		/// Returns a byte array from a string.
		/// http://stackoverflow.com/a/729922
		/// </summary>
		/// <param name="input">The input string.</param>
		/// <returns>Bytearray from a string</returns>
		internal static byte[] StringToByteArray(this string input)
		{
			// Produces raw UTF-16 little-endian style memory bytes, 2 per char, with no encoding
			// conversion.
			byte[] dataBytes = new byte[input.Length * 2];
			Buffer.BlockCopy(input.ToCharArray(), 0, dataBytes, 0, dataBytes.Length);
			return dataBytes;
		}

		/// <summary>
		/// Returns a value translated into singular or plural based on the amount.
		/// </summary>
		/// <param name="amount">The amount usefu to check against.</param>
		/// <param name="singular">The singular term.</param>
		/// <param name="plural">The plural term.</param>
		/// <returns>The amount with its translated singular or plural term.</returns>
		internal static string Display(this int amount, string singular, string plural)
		{
			// Only exactly 1 uses the singular, so 0 and -1 use the plural. For example, 1 gives
			// "1 item" and 3 gives "3 items".
			return string.Format("{0} {1}", amount, amount == 1 ? singular : plural);
		}
	}
}
