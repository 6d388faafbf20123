/*
 * Loads wallpapers from an application's info and builds a random image.
 */
using Pelvedor;

namespace A
{
	internal interface IWallpaperProvider
	{
		void LoadWallpapers(ApplicationInfo info);
		void BuildRandomImage();
	}
}
