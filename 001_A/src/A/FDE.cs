/*
 * Three-member enum; its default value is I, which is 0.
 */
using Android.Content;
using Android.Provider;
namespace A
{
	internal enum FDE
	{
		I,
		W,
		V
	}
}
