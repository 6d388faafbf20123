using Android.Util;
using Android.Views;
using Android.Widget;

namespace Pelvedor
{
	/// <summary>
	/// Util's members under the names the copies in A/ call them: D (QAJ) and V (JQU) for the conversions,
	/// H (QAJ) and Z (JQU) for FindValidParent.
	/// </summary>
	static partial class Util
	{
		/// <summary>Design pixels to device pixels (ConvertiPhonePixelsToThisDevicePixels).</summary>
		internal static int D(int pixels)
		{
			return ConvertiPhonePixelsToThisDevicePixels(pixels);
		}

		/// <summary>A size in the unit to pixels (ConvertValueToDimension).</summary>
		internal static float D(float size, ComplexUnitType unittype)
		{
			return ConvertValueToDimension(size, unittype);
		}

		/// <summary>A byte count as text (BytesSize).</summary>
		internal static string D(long value)
		{
			return BytesSize(value);
		}

		/// <summary>An alignment as gravity (AlignmentToGravityFlags).</summary>
		internal static GravityFlags D(DWAlignment alignment, GravityFlags defaultValue)
		{
			return AlignmentToGravityFlags(alignment, defaultValue);
		}

		/// <summary>Alignment and padding set on linear layout parameters (ApplyAlignmentAndPadding).</summary>
		internal static ViewGroup.LayoutParams D(LinearLayout.LayoutParams layoutParams, DWPadding padding, DWAlignment alignment, GravityFlags defaultValue)
		{
			return ApplyAlignmentAndPadding(layoutParams, padding, alignment, defaultValue);
		}

		internal static int V(int pixels)
		{
			return D(pixels);
		}

		internal static float V(float size, ComplexUnitType unittype)
		{
			return D(size, unittype);
		}

		internal static string V(long value)
		{
			return D(value);
		}

		/// <summary>The nearest parent that is no data source nor client-only item (FindValidParent).</summary>
		internal static ApplicationItem H(ApplicationItem currentItem)
		{
			return FindValidParent(currentItem);
		}

		internal static ApplicationItem Z(ApplicationItem currentItem)
		{
			return FindValidParent(currentItem);
		}
	}
}
