/*
 * Dismissable object that exposes a Dismissed event and an IsDismissed flag.
 */
namespace A
{
    using System;

    internal interface IDismissable
    {
        event EventHandler Dismissed;
        bool IsDismissed { get; }
        void Dismiss();
    }
}
