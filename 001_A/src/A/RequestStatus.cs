/*
 * Lists a request's lifecycle states; Pending is zero, the default value.
 */
namespace A
{
	internal enum RequestStatus : int
	{
		Pending,
		Running,
		Completed,
		Failed,
		Cancelled,
	}
}
