/*
 * Form field with data binding, untyped value, validation, required check, error text, and
 * value-change and focus events.
 */
using System;

namespace Pelvedor.Core
{
    internal interface IFormField
    {
        IControlDataBinding DataBinding { get; set; }
        object Value { get; set; }
        bool Validate();
        bool HasValue();
        bool IsRequired();
        string GetErrorMessage();

        event Action ValueChanged;
        event Action GotFocus;
        event Action LostFocus;
    }
}
