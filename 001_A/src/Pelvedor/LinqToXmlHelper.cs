/*
 * Extension helpers that read XML text and attributes, falling back to a default when a node is
 * missing, plus an XmlSerializer wrapper that returns an object's serialized text.
 */
using A;
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace Pelvedor
{
    internal static class LinqToXmlHelper
    {
        internal static string Value(this XElement el, string attributeName)
        {
            return Value(el, attributeName, null);
        }

        internal static string Value(this XElement el, string attributeName, string defVal)
        {
            // A null element yields an empty string rather than defVal, here and in Attribute.
            if (null == el) return String.Empty;

            // Each non-empty piece of the path names a child element, walked in order from el. For
            // example, a two-name path returns the second child's text, or defVal as soon as any
            // step is missing.
            var allStructNames = attributeName.Split(XSC.Z(495686).ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

            var isCorrectPath= allStructNames.All(eName => null != (el = el.Element(eName)));

            return null == el ? defVal : el.Value;
        }

        internal static string Attribute(this XElement el, string attrName, string defVal = "")

        {
            if (null == el) return string.Empty;

            var attr = el.Attribute(attrName);
            return attr == null ? defVal : attr.Value;
        }


        internal static string Serialize<T>(T t)
        {
            var serializer = new XmlSerializer(typeof(T));
            using (var wrt = new StringWriter())
            {
                serializer.Serialize(wrt, t);
                return wrt.ToString();
            }
        }
    }
}
