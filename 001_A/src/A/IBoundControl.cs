/*
 * Describes a data-bound control with an untyped value, validation, read-only and has-value
 * checks, display text, and change, validation and clear events.
 */
using System;

namespace A
{
    internal interface IBoundControl
    {
        global::Pelvedor.IControlDataBinding Binding { get; set; }
        object Value { get; set; }

        event Action ValueChanged;
        event Action Validated;
        event Action Cleared;

        bool Validate();
        bool HasValue();
        bool IsReadOnly();

        string GetDisplayText();
    }
}
