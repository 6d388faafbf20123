/*
 * Declares a signature control that raises a change event, reports whether it is empty and can be
 * cleared.
 */
using System;
namespace A
{
    interface ISignatureUIComponent
    {
        event EventHandler SignatureChanged;
        bool IsEmpty {
            get;
        }
        void Clear();
    }
}
