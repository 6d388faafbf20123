using Android.Util;

namespace A
{
	/// <summary>
	/// Pelvedor.Util under the name that copies in this folder call it by: W(long) is BytesSize, the size of an entry or
	/// of a whole extraction as text (KEC, a copy of ZipUtils); W(float, unit) is ConvertValueToDimension (XIQ, a copy
	/// of DWSpinner).
	/// </summary>
	internal static class IPQ
	{
		internal static string W(long value)
		{
			return global::Pelvedor.Util.BytesSize(value);
		}

		internal static float W(float size, ComplexUnitType unit = ComplexUnitType.Dip)
		{
			return global::Pelvedor.Util.ConvertValueToDimension(size, unit);
		}
	}
}
