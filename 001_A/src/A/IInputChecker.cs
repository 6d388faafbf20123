/*
 * Describes input validation for raw objects, strings, input controls and web-service input
 * parameters, with separate format and required-value checks.
 */
using Pelvedor.DataModel;

namespace A
{
    internal interface IInputChecker
    {
        bool Check(object value);
        bool Check(string value);
        bool CheckFormat(string value);
        bool CheckRequired(string value);
        bool CheckInput(Pelvedor.IInputControl input);
        bool CheckInput(WSInputParameter input);
    }
}
