/*
 * Enumerates outcomes of a last call: exception, return, or refresh variants.
 */
namespace A
{
	internal enum LastCallResult : int
	{
		Exception,
		ExceptionRefresh,
		Returned,
		RefreshOnly,
		RefreshUi,
	};
}
