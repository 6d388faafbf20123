/*
 * Contract for an activatable object with an IsActive flag, an Activate call and a Changed event.
 */
using System;
namespace A
{
    internal interface IActivatable
    {
        event EventHandler Changed;
        Boolean IsActive { get; }
        void Activate();
    }
}
