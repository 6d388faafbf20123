/*
 * Named, numbered, dated item with code and value fields, which FromXml builds from an XElement.
 */
namespace A {
    using System;
    using System.Xml.Linq;
    interface IXmlItem {
        string Name { get; set; }
        int Number { get; set; }
        string Description { get; set; }
        DateTime Date { get; set; }
        string Code { get; set; }
        string Value { get; set; }
        IXmlItem FromXml(XElement element);
    }
}
