/*
 * Declares a contract for converting any object value into another object.
 */
namespace A
{
	internal interface IObjectConverter
	{
		object Convert(object value);
	}
}
