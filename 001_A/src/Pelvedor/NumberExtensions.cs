using System;

namespace Pelvedor
{
	/// <summary>
	/// Numbers: the float that a double stands for, ranges, and iPhone points as pixels of this device.
	/// </summary>
	internal static class NumberExtensions
	{
		/// <summary>The double as the nearest float.</summary>
		internal static float EQFloat(this double value)
		{
			return (float)value;
		}

		/// <summary>True when min &lt;= value &lt;= max.</summary>
		internal static bool IsWithin(this int value, int min, int max)
		{
			return value >= min && value <= max;
		}

		/// <summary>True when min &lt; value &lt; max: the bounds themselves are not between.</summary>
		internal static bool IsBetween(this int value, int min, int max)
		{
			return value > min && value < max;
		}

		/// <summary>A size given in iPhone points, in pixels of this device (AndroidExtensions.Ios).</summary>
		internal static int ConvertiPhonePixelsToThisDevicePixels(this int value)
		{
			return value.Ios();
		}
	}
}
