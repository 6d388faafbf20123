/*
 * Exposes a device id and two string reads, one with and one without a second string; Z returns
 * two ints as out parameters.
 */
using Android.Graphics;
using Android.Views;

namespace A
{
    internal interface TBE
    {
        void V();
        void J(string I,string W);
        string Q(string I);
        string Q(string I, string W);
        string DeviceID { get; }
        string R { get; }
        string D { get; }
        void Z(out int I, out int W);
    }
}
