/*
 * Contract for something that can be activated, exposing its state and raising Activated.
 */
using System;
namespace A
{
    interface IActivatable
    {
        event EventHandler Activated;
        bool IsActive { get; }
        void Activate();
    }
}
