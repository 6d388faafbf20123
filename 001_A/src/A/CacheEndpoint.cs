/*
 * Names three cache targets: data, images, or both together.
 */
namespace A
{
	internal enum CacheEndpoint : int
	{
		Data,
		Images,
		All,
	}
}
