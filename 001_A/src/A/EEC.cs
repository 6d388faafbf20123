using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Serialization;
#if __ANDROID__
#else
#endif

namespace A
{
	static class EEC
    {
        static internal string Z(this XElement element, string path)
        {
            return element.Z(path, null);
        }
        static internal string Z(this XElement element, string path, string defaultValue)
        {
            {
                if (element == null) return string.Empty;
                bool found = (path.Split(MGB.Q(495292).ToCharArray(), StringSplitOptions.RemoveEmptyEntries)).All(name => null != (element = element.Element(name)));
                return element == null ? defaultValue : element.Value;
            }
        }
        /// <summary>
        /// safely retrieves an attributes value, returns the default value if the attribute is not found or an empty string if element is null
        /// </summary>
        static internal string Q(this XElement element, string name, string defaultValue = "")
        {
            {
                if (element == null) return string.Empty;
                XAttribute attribute = element.Attribute(name);
                return attribute == null ? defaultValue : attribute.Value;
            }
        }
        static internal string Q<T>(T value)
        {
            {
                var serializer = new XmlSerializer(typeof(T));
                using (StringWriter writer = new StringWriter())
                {
                    serializer.Serialize(writer, value);
                    return writer.ToString();
                }
            }
        }
    }
}
