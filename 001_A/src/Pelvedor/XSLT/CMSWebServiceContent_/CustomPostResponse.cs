/*
 * A value type holding one BasicAuth string, copied on assignment.
 */
namespace Pelvedor.XSLT.CMSWebServiceContent_
{
	internal struct CustomPostResponse
	{
		internal string BasicAuth { get; set; }
	}
}
