/*
 * Interface exposing a settable cache request for type T.
 */
namespace Pelvedor.Scripting
{
	internal interface LMC<T>
	{
		ICacheRequest<T> MK { get; set; }
	}
}
