using Pelvedor.DataModel;

namespace A
{
    internal interface IValidator
    {
        /// <summary>
        /// Overloads cover untyped values, strings, form fields and service input parameters.
        /// </summary>
        bool IsEmpty(object value);
        bool IsEmpty(string value);
        bool IsValidEmail(string value);
        bool IsValidUrl(string value);
        bool IsValid(Pelvedor.IInputControl field);
        bool IsValid(WSInputParameter parameter);
    }
}
