using System;

namespace A
{
	/// <summary>
	/// Z is SharedUtil.DurationSince under the name that KEC (a copy of ZipUtils) calls it by: the time since the
	/// extraction started, as text.
	/// </summary>
	static partial class MEC
	{
		internal static string Z(DateTime value)
		{
			return global::Pelvedor.SharedUtil.DurationSince(value);
		}
	}
}
