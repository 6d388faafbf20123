using System;
using System.Globalization;

namespace Pelvedor
{
	/// <summary>
	/// Writes a byte count for the log in the largest unit that keeps it at least one (B, KB, MB, GB, TB),
	/// with one decimal above bytes; a negative count (memory freed) keeps its sign.
	/// </summary>
	static class ByteFormatter
	{
		static readonly string[] Units = { "B", "KB", "MB", "GB", "TB" };

		public static string Format(long bytes)
		{
			double size = Math.Abs((double)bytes);
			int unit = 0;
			while (size >= 1024 && unit < Units.Length - 1)
			{
				size /= 1024;
				unit++;
			}
			if (bytes < 0)
			{
				size = -size;
			}
			return unit == 0
				? string.Format(CultureInfo.InvariantCulture, "{0} {1}", bytes, Units[0])
				: string.Format(CultureInfo.InvariantCulture, "{0:0.0} {1}", size, Units[unit]);
		}
	}
}
