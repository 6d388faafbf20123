using Android.OS;
using Java.Lang;
using Math = System.Math;
using System;
using Android.Provider;
namespace A
{
    /// <summary>
    /// Four-state enum, 0 to 3.
    /// </summary>
    internal enum SAE
    {
        I, W, V, J
    }
}
