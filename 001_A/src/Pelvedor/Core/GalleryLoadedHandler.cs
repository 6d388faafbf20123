/*
 * Parameterless callback type; IGalleryViewModel declares its Loaded event with it.
 */
namespace Pelvedor.Core
{
	internal delegate void GalleryLoadedHandler();
}
