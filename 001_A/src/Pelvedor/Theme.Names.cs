using Android.Graphics;
using Pelvedor.Components.Animation.Transition;
using Size = System.Drawing.Size;

namespace Pelvedor
{
	/// <summary>The theme's members under the names the copies in A/ call them (XM).</summary>
	static partial class Theme
	{
		/// <summary>The body text colour (BodyColor).</summary>
		internal static Color H
		{
			get { return BodyColor; }
		}

		/// <summary>Whether title images scroll as parallax (HasGlobalParallax).</summary>
		internal static bool V
		{
			get { return HasGlobalParallax; }
		}

		/// <summary>Pixels to dip (ConvertToDip).</summary>
		internal static float U(float value)
		{
			return ConvertToDip(value);
		}

		/// <summary>The app's font scaling (ConvertFontSize).</summary>
		internal static float LL(float size, bool useExactSize)
		{
			return ConvertFontSize(size, useExactSize);
		}

		/// <summary>Design pixels to device pixels (ConvertDimension).</summary>
		internal static int Z(float value)
		{
			return ConvertDimension(value);
		}

		/// <summary>Design pixels to device pixels (ConvertDimension).</summary>
		internal static int G(int value)
		{
			return ConvertDimension(value);
		}

		/// <summary>The detail page transition of an item (DetailTransition).</summary>
		internal static TransitionEffect Z(ApplicationItem item, string key)
		{
			return DetailTransition(item, key);
		}

		/// <summary>Loads a theme's xml (Load).</summary>
		internal static void G(string xml, bool append = false, string prefix = "")
		{
			Load(xml, append, prefix);
		}

		/// <summary>Makes the item's own theme values current (SetCurrentAppItem).</summary>
		internal static void G(ApplicationItem appItem)
		{
			SetCurrentAppItem(appItem);
		}

		/// <summary>The window's size in pixels (GetWindowDimensions).</summary>
		internal static Size agl()
		{
			return GetWindowDimensions();
		}

		/// <summary>The transition number set for a key on an item (Transition).</summary>
		internal static int agr(string key, ApplicationItem item)
		{
			return Transition(key, item);
		}
	}
}
