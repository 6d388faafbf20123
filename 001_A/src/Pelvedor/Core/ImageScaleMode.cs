/*
 * Six image scaling modes; None comes first and so is the default.
 */
namespace Pelvedor.Core
{
	internal enum ImageScaleMode
	{
		None,
		Fit,
		Fill,
		Center,
		Stretch,
		Tile
	}
}
