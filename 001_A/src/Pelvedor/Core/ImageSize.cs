/*
 * Three sizes numbered from 1, so a default of zero matches no member.
 */
namespace Pelvedor.Core
{
	internal enum ImageSize
	{
		Small = 1,
		Medium = 2,
		Large = 3
	}
}
