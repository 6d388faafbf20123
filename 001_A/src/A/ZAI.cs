/*
 * Event arguments carrying a value before and after a change as settable Old and New.
 */
using System;

namespace A
{
    internal sealed class ZAI<T> : EventArgs
    {
        T oldValue;
        T newValue;

        public ZAI() { }

        public T Old { get { return oldValue; } set { oldValue = value; } }
        public T New { get { return newValue; } set { newValue = value; } }
    }
}
