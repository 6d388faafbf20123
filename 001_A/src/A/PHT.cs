using System.Text;
using Pelvedor;

namespace A
{
	/// <summary>
	/// Two of <see cref="BasicExtensions"/> under the names that a copy of the framework in A/ gives
	/// them: G is OrWhenNullOrEmpty (a property's text, else the given fallback) and J is
	/// GuessEncoding for a text about to be written.
	/// </summary>
	internal static class PHT
	{
		internal static string G(string text, string fallback)
		{
			return text.OrWhenNullOrEmpty(fallback);
		}

		internal static Encoding J(string text)
		{
			return text.GuessEncoding();
		}
	}
}
