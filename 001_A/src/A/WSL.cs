using System;
using System.Collections.Generic;
using System.Text;
using Pelvedor;

namespace A
{
	/// <summary>
	/// <see cref="GlobalExtensions"/> under the name that copies of the framework in this folder give all its members
	/// (the files whose hidden strings are OJK's; the arguments tell which): Q is GetHashCodeSafe,
	/// AppendLine and Randomize. A text passed alone is hashed, as the copies do
	/// (Q(OJK.N(...)) goes into HashHelper.CombineHash), not shuffled as a sequence of characters.
	/// </summary>
	internal static class WSL
	{
		internal static int Q(string instance)
		{
			return GlobalExtensions.GetHashCodeSafe(instance);
		}

		internal static IEnumerable<T> Q<T>(IEnumerable<T> target)
		{
			return GlobalExtensions.Randomize(target);
		}
	}
}
