/*
 * Four HTTP request methods; Get is zero and so is the default.
 */
namespace Pelvedor.Core
{
	internal enum RequestMethod
	{
		Get = 0,
		Post = 1,
		Put = 2,
		Delete = 3
	}
}
