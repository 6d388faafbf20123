/*
 * Defines a three-value state enum with default numbering: None 0, Unknown 1, Idle 2.
 */
using Android.Content;
using Android.Net;
using Android.Views;
using Android.Views.InputMethods;

namespace Pelvedor
{
    internal enum BasicState
    {
        None,
        Unknown,
        Idle
    }
}
