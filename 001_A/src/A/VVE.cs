/*
 * Declares presentation operations. R shows an ApplicationItem or any object, each with optional
 * ModalViewOptions. X takes two strings, a string array, an optional int callback and a flag.
 */
using Pelvedor.Services;
using System;

namespace A
{
    internal interface VVE
    {
        void Q ();
        void Y (object H);
        void U (object H, System.Action O);
        void X (string H, string O, string[] I, System.Action<int> D = null, bool V = false);
        void R (Pelvedor.ApplicationItem H);
        void R (Pelvedor.ApplicationItem H, ModalViewOptions O);
        void R (object H);
        void R (object H, ModalViewOptions O);
    }
}
