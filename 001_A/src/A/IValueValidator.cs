/*
 * Contract for checking values for emptiness and for numeric or e-mail form, and for validating
 * text fields and input parameters.
 */
namespace A
{
    using Pelvedor;
    using Pelvedor.DataModel;

    internal interface IValueValidator
    {
        bool IsEmpty(object value);
        bool IsEmpty(string value);
        bool IsNumeric(string value);
        bool IsEmail(string value);
        bool IsValid(Pelvedor.DWTextField field);
        bool IsValid(WSInputParameter parameter);
    }
}
