namespace Pelvedor
{
	/// <summary>SystemInfo's members under the names the copies in A/ call them (VET).</summary>
	internal static partial class SystemInfo
	{
		/// <summary>A stored setting (LoadSetting).</summary>
		internal static string NJ(string name)
		{
			return LoadSetting(name);
		}

		/// <summary>Stores a setting (SaveSetting).</summary>
		internal static void NJ(string name, string value)
		{
			SaveSetting(name, value);
		}

		/// <summary>A stored setting, or the default (LoadSetting).</summary>
		internal static string MJ(string name, string defaultValue)
		{
			return LoadSetting(name, defaultValue);
		}

		/// <summary>The screen's height in pixels (ScreenHeight).</summary>
		internal static int KJ
		{
			get { return ScreenHeight; }
		}
	}
}
