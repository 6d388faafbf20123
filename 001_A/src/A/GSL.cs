using System.Text;
using Pelvedor;

namespace A
{
	/// <summary>
	/// The string and byte helpers of <see cref="BasicExtensions"/> under the names that copies of the
	/// framework in this folder call them by.
	/// </summary>
	internal static class GSL
	{
		internal static string Q(string str, string value)
		{
			return BasicExtensions.OrWhenNullOrEmpty(str, value);
		}

		internal static string Q(string data)
		{
			return BasicExtensions.StripEncodingAttribute(data);
		}

		internal static Encoding Q(byte[] data)
		{
			return BasicExtensions.GuessEncoding(data);
		}

		internal static string Q(int amount, string singular, string plural)
		{
			return BasicExtensions.Display(amount, singular, plural);
		}

		internal static Encoding N(string data)
		{
			return BasicExtensions.GuessEncoding(data);
		}

		internal static byte[] aot(string input)
		{
			return BasicExtensions.StringToByteArray(input);
		}
	}
}
