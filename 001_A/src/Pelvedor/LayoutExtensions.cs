/*
 * Finds a background colour and image for a named theme slot by building keys from the name plus
 * "Color" and "Image". It tries them from most to least specific: item id with widget, widget
 * alone, then the global name.
 */
using System;

namespace Pelvedor
{
    static class LayoutExtensions
    {
		internal static void BackgroundTheme(this ApplicationItem item, string name, out string color, out string image)
		{
			if (BackgroundThemeAppItem(item, name, out color, out image))
				return;

			BackgroundThemeGlobal(name, out color, out image);
		}

        internal static bool BackgroundThemeAppItem(this ApplicationItem item, string name, out string color, out string image)
        {
			var colorKey = name + "Color";
			var imageKey = name + "Image";

            // A null widget leaves an empty middle segment in both keys. Outputs from a failed
            // lookup are overwritten by the next attempt.
            if (Theme.PickPairKey(
				$"{item.Id:D}.{item.Widget ?? String.Empty}.{colorKey}",
                $"{item.Id:D}.{item.Widget ?? String.Empty}.{imageKey}",
                out color,
                out image
                ))
                return true;

			if (!string.IsNullOrEmpty(item.Widget) && Theme.PickPairKey(
                $"{item.Widget}.{colorKey}",
                $"{item.Widget}.{imageKey}",
                out color,
                out image
                ))
                return true;

			// Both outputs end up null when neither item-level key pair is found.
			color = image = null;

			return false;
        }

		internal static void BackgroundThemeGlobal(string name, out string color, out string image)
		{
			var colorKey = name + "Color";
			var imageKey = name + "Image";

			if (Theme.PickPairKey(colorKey, imageKey, out color, out image))
				return;

			color = image = null;
		}
    }
}
