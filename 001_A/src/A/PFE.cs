/*
 * Holds a single internal string constant for use within this assembly.
 */
using Android.Graphics;
using Com.Nostra13.Universalimageloader.Core;
using Com.Nostra13.Universalimageloader.Core.Display;
namespace A
{
    internal static class PFE{internal const string I="__url";}
}
