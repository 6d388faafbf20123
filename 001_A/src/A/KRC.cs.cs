/*
 * Contract for a list that steps to the item after or before a given one, with a settable current
 * item, a count, a position and a reset.
 */
using System;
namespace A
{
    internal interface INavigableList<T>
    {
        T Next(T current);
        T Previous(T current);
        T Current { get; set; }
        Int32 Count { get; }
        Int32 Position { get; }
        void Reset();
    }
}
