/*
 * Marks an object holding a settable request job with the same id type.
 */
namespace A
{
	internal interface IRequestJobOwner<T>
	{
		IRequestJob<T> Job { get; set; }
	}
}
