/*
 * XML shapes for custom properties, a "values" root holding "property" elements that each carry
 * key, value, type and defaultValue attributes. Preserve keeps all members available to the
 * serializer after linking.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Foundation;
using System.Xml.Serialization;
using System.Diagnostics;
 
namespace Pelvedor
{
  [DebuggerDisplay("{Key}={Value}")]
  [XmlRoot("property")]
  [XmlType(AnonymousType=true)]
[Serializable()]
[Preserve (AllMembers = true)]
  public class CustomJSPropertyInfo
  {
    [XmlAttribute("key")]
    public string Key { get; set; }

    [XmlAttribute("value")]
    public string Value { get; set; }

    [XmlAttribute("type")]
    public Guid Type { get; set; }

    [XmlAttribute("defaultValue")]
    public string DefaultValue { get; set; }
  }
      
  [XmlRootAttribute("values", Namespace="", IsNullable=false)]	
[Serializable()]
[Preserve (AllMembers = true)]  
	public class CustomJSPropertiesInfo
	{
	  /// <summary>
	  /// With no wrapper element, the property elements sit directly under the values root.
	  /// </summary>
	  [XmlElement("property")]
	  public List<CustomJSPropertyInfo> Values { get; set; }
	}
}
