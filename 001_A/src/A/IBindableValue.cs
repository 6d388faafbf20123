/*
 * Contract for a value paired with a data binding and an OnDispose notification.
 */
using System;

namespace A
{
    internal interface IBindableValue
    {
        Pelvedor.IControlDataBinding Binding { get; set; }
        object Value { get; set; }
        event Action OnDispose;
    }
}
