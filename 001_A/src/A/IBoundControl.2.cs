/*
 * Contract for a control bound through an IControlDataBinding, with an untyped Value, validation,
 * dirty and empty checks, and value and focus events.
 */
using System;
using Pelvedor;

namespace A
{
    internal interface IBoundControl
    {
        IControlDataBinding Binding { get; set; }
        object Value { get; set; }

        bool Validate();
        bool IsDirty();
        bool IsEmpty();
        string GetErrorMessage();

        event Action ValueChanged;
        event Action GotFocus;
        event Action LostFocus;
    }
}
