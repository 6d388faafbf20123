using System;

namespace Pelvedor
{
	static partial class Environment
	{
		/// <summary>
		/// The id written in the text, with or without braces, in any case.
		/// </summary>
		internal static Guid GUID(string value)
		{
			return Guid.Parse(value);
		}
	}
}
