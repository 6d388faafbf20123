/*
 * Where a parameter is placed: header, query, template, body or local.
 */
namespace A
{
	internal enum ParameterLocation
	{
		Header,
		Query,
		Template,
		Body,
		Local
	}
}
