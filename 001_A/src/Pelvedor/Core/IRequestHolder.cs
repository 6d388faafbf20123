/*
 * Exposes a settable NetworkRequest for objects that carry one.
 */
namespace Pelvedor.Core
{
	internal interface IRequestHolder
	{
		NetworkRequest Request { get; set; }
	}
}
