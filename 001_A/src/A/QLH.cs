/*
 * Handler delegate that takes a single object named exception.
 */
namespace A
{
	internal delegate void QLH(object exception);
}
