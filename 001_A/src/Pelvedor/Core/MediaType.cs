/*
 * Media kinds; Unknown is -1, so the zero default is not a named member.
 */
namespace Pelvedor.Core
{
    internal enum MediaType
    {
		Unknown = -1,
        Image = 1,
        Video = 2,
		Audio = 3
    }
}
