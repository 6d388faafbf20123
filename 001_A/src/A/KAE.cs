/*
 * Two-member enum; its default value is I, which is 0.
 */
using System.Security.Cryptography;
using Android.Graphics;
namespace A
{
    internal enum KAE
    {
        I, W
    }
}
