/*
 * Where a request parameter goes: header, query, template, body, or local.
 */
namespace Pelvedor.Core
{
	internal enum ParameterLocation
	{
		Header = 0,
		Query = 1,
		Template = 2,
		Body = 3,
		Local = 4,
	}
}
