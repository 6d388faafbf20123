using Pelvedor;

namespace A
{
	/// <summary>
	/// <see cref="BasicExtensions"/> under the names that copies of the framework in this folder call it by: D is
	/// OrWhenNullOrEmpty (two strings), Display (an amount with its singular and plural term) and GuessEncoding of
	/// bytes; C is GuessEncoding of a text.
	/// </summary>
	internal static class TEL
	{
		internal static string D(string str, string value)
		{
			return BasicExtensions.OrWhenNullOrEmpty(str, value);
		}

		internal static string D(int amount, string singular, string plural)
		{
			return BasicExtensions.Display(amount, singular, plural);
		}

		internal static System.Text.Encoding D(byte[] data)
		{
			return BasicExtensions.GuessEncoding(data);
		}

		internal static System.Text.Encoding C(string data)
		{
			return BasicExtensions.GuessEncoding(data);
		}
	}
}
