/*
 * Describes a named, numbered, timestamped text entry with a source and category. Every property
 * is settable, and FromXml returns an IXmlEntry built from an XElement.
 */
using System;
using System.Xml.Linq;

namespace A
{
    internal interface IXmlEntry
    {
        string Name
        {
            get;
            set;
        }

        int Number
        {
            get;
            set;
        }

        string Text
        {
            get;
            set;
        }

        DateTime Timestamp
        {
            get;
            set;
        }

        string Source
        {
            get;
            set;
        }

        string Category
        {
            get;
            set;
        }

        IXmlEntry FromXml(XElement element);
    }
}
