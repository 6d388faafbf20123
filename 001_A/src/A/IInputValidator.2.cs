/*
 * Declares a validator for objects, strings, URLs and numbers, with CanHandle overloads for QR and
 * WSInputParameter values.
 */
using Pelvedor.DataModel;

namespace A
{
	internal interface IInputValidator
	{
		bool IsValid(object value);

		bool IsValid(string value);

		bool IsUrl(string value);

		bool IsNumber(string value);

		bool CanHandle(QR code);

		bool CanHandle(WSInputParameter parameter);
	}
}
