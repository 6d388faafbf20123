/*
 * Declares two W overloads taking a Guid, strings, a DateTime and an ArgumentStore, one with a CZW
 * that defaults to I. Also declares V, which takes a Guid, and J, which takes a Bundle and a flag.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Pelvedor.Services;
using Com.NineOldAndroids.Animations;
using Java.Lang;
using System;
namespace A
{
    internal interface LSW
    {
        void W(Guid I, string W, string V, DateTime J, string Q, Pelvedor.ArgumentStore R);

        void W(Guid I, string W, DateTime V, string J, Pelvedor.ArgumentStore Q, CZW R = CZW.I);

        void V(Guid I);
        void J(Bundle I, bool W);
    }
}
