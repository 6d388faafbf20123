/*
 * Maps one object to another through H; the proxy properties use this to read values from their
 * source object.
 */
namespace A
{
	internal interface IFA
	{
		object H(object H);
	}
}
