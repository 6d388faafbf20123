namespace MitaDex
{
	/// <summary>The value readers under the names the copies in A/ call them (GAN).</summary>
	internal static partial class Global
	{
		internal static bool N(object value)
		{
			return DBBool(value);
		}

		internal static string jvr(object value)
		{
			return DBString(value);
		}

		internal static int jvq(object value)
		{
			return DBInt(value);
		}

		internal static double jvy(object value)
		{
			return DBDouble(value);
		}

		internal static double? jvx(object value)
		{
			return DBDoubleNull(value);
		}
	}
}
