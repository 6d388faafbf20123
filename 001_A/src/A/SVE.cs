/*
 * Exposes a device ID and two more read-only strings, plus V overloads mapping one or two strings
 * to a string, and N returning two ints via out.
 */
using Pelvedor.Services;
using Java.Lang;
using Java.Net;

namespace A
{
    internal interface SVE
    {
        void I ();
        void D (string H, string O);
        string V (string H);
        string V (string H, string O);
        string DeviceID
        {
            get;
        }
        string C
        {
            get;
        }
        string W
        {
            get;
        }
        void N (out int H, out int O);
    }
}
