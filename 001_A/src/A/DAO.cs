/*
 * Data-access contract whose methods return System.Data DataSet objects, chosen through overloads
 * that take strings, a Guid, a ulong and a bool. Only O returns nothing. Two events let
 * subscribers follow transfer progress and progress callbacks.
 */
using System;
using Pelvedor;
using Android.Media;
using Android.Content;
using System.Data;

namespace A
{
    internal interface DAO
    {
        void O(string value);
        /// <summary>
        /// J is overloaded, taking either three strings or a Guid with a string, so the compiler
        /// picks the variant from the argument types.
        /// </summary>
        DataSet J(string first, string second, string third);
        DataSet J(Guid id, string value);
        DataSet V(Guid id, ulong number, bool flag);
        DataSet N(ulong number);
        DataSet C(string value);
        DataSet R(string value, ulong number);
        DataSet D(string value, ulong number);

        event TransferProgressDelegate X;
        event ProgressCallback H;
    }
}
