/*
 * Describes a record with six settable fields (strings, an int and a DateTime); W takes an
 * XElement and returns a QMO.
 */
using System;
using System.Xml.Linq;

namespace A
{
    internal interface QMO
    {
        string H
        {
            get;
            set;
        }
        int O
        {
            get;
            set;
        }
        string I
        {
            get;
            set;
        }
        DateTime D
        {
            get;
            set;
        }
        string V
        {
            get;
            set;
        }
        string C
        {
            get;
            set;
        }
        QMO W (XElement H);
    }
}
