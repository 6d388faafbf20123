/*
 * Declares settable strings, an int and a DateTime, plus D, which takes an XElement and returns a
 * QEW.
 */
using Android.Content;
using System;
using System.Xml.Linq;
namespace A
{
    internal interface QEW
    {
        String I { get; set; }
        int W { get; set; }
        String V { get; set; }
        DateTime J { get; set; }
        String Q { get; set; }
        String R { get; set; }
        QEW D(XElement I);
    }
}
