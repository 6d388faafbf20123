/*
 * Declares input validation of values and checks for whether named fields are required or visible
 * and whether fields or parameters are editable.
 */
using Pelvedor.DataModel;
namespace A
{
    interface IInputValidator
    {
        bool Validate(object value);
        bool Validate(string value);
        bool IsRequired(string name);
        bool IsVisible(string name);
        bool IsEditable(NU field);
        bool IsEditable(WSInputParameter parameter);
    }
}
