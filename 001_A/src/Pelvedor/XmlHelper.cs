namespace Pelvedor
{
	using System;
	using System.Linq;
	using System.Xml.Serialization;
	using System.Xml;
	using System.IO;
	using System.Xml.Linq;

	internal static class XmlHelper
	{
		internal static string GetValue(this XElement parent, string elementName)
		{
			return GetValue(parent, elementName, null);
		}

		/// <summary>
		///  Get a xml subnode value
		/// </summary>
		/// <param name="parent">containing element</param>
		/// <param name="elementName">subnode name</param>
		/// <returns>the value of the element or null</returns>
		internal static string GetValue(this XElement parent, string elementName, string defaultValue)
		{
			// A null parent returns an empty string, not defaultValue.
			if (parent == null) return string.Empty;
			// Walks a path such as "a/b.c" one child element at a time. All stops at the first
			// missing part and leaves parent null.
			elementName.Split("/.\\".ToCharArray(), StringSplitOptions.RemoveEmptyEntries)
				.All(part => (parent = parent.Element(part)) != null);
			if (parent == null) return defaultValue;
			return parent.Value;
		}

		/// <summary>
		///  Get a xml subnode attribute values
		/// </summary>
		/// <param name="input">element</param>
		/// <param name="attributeName">attribute name</param>
		/// <param name="defaultValue">default value if missing</param>
		/// <returns></returns>
		internal static string GetAttributeValues(this XElement input, string attributeName, string defaultValue = "")
		{
			if (input == null)
				return string.Empty;

			var att = input.Attribute(attributeName);
			if (att == null) return defaultValue;

			return att.Value;
		}

		/// <summary>
		/// The value of an attribute, or defaultValue when the element does not have it. A missing
		/// attribute that is not optional is logged as a fault of the xml.
		/// </summary>
		internal static string GetAttributeValue(this XElement input, string attributeName, string defaultValue = null, bool optional = true)
		{
			var att = input == null ? null : input.Attribute(attributeName);
			if (att != null)
				return att.Value;

			if (!optional)
				Log.Warning("Attribute '{0}' is missing on element '{1}'.", attributeName, input == null ? null : input.Name.LocalName);
			return defaultValue;
		}

		/// <summary>
		/// GetAttributeValue under the name other versions of the framework call it by.
		/// </summary>
		internal static string GetAttribute(XElement input, string attributeName, string defaultValue = null, bool optional = true)
		{
			return GetAttributeValue(input, attributeName, defaultValue, optional);
		}

		internal static T Deserialze<T>(string input)
		{
			if (string.IsNullOrEmpty(input))
				return default(T);

			// Only input whose first non-whitespace character is '<' is parsed. JSON and other
			// text return default(T) without throwing.
			switch (input.FirstOrDefault(x => !char.IsWhiteSpace(x)))
			{
				case '<': break; // Is xml, continue
				case '{':
					Log.InfoWithCategory("Data", "Tried to deserialize non-xml in the XML parser");
					return default(T);
				default:
					Log.Info("Tried to deserialize non-xml in the XML parser");
					return default(T);
			}

			bool doAgain = false;
			int pointer = 0;

			// Fix for xml data with invalid & (escape) sequences, NOTE! This may cause data loss! See below..
			do
			{
				doAgain = false;
				try
				{
					XmlReader reader = null;
					using (reader = XmlReader.Create(new StringReader(input)))
					{
						var deserializer = new XmlSerializer(typeof(T));
						if (deserializer.CanDeserialize(reader))
							return (T)deserializer.Deserialize(reader);
						return default(T);
					}
				}
				catch (XmlException xe)
				{
					if (xe.Message.Contains("32"))
					{
						int offset = 0;
						using (var str = new StringReader(input))
						for (int i = 1; xe.LineNumber > 1 && i < xe.LineNumber; i++)
							offset += 1 + (str.ReadLine() ?? string.Empty).Length;

						// Builds a character offset from the exception's 1-based line and
						// position. Each earlier line adds its length plus one newline, and the
						// result is backed off by 4 so the search starts a little before the
						// reported spot.
						offset += xe.LinePosition - 4; // use Backoff
						var ampPos = input.IndexOf("&", offset);
						// Repairs only an '&' that lies past the last one repaired, so every retry
						// moves forward and the loop ends.
						if (ampPos > pointer)
						{
							pointer = ampPos; // NOTE! Move pointer ahead so we don't endup in an endless loop!
							// Turns the bare '&' into "&amp;" and parses the whole string again.
							input = input.Substring(0, ampPos + 1) + "amp;" + input.Substring(ampPos + 1);
							doAgain = true;
						}
					}

					if (doAgain)
					{
						Log.Info("Fixed & encoding: line:{0}, pos:{1}", xe.LineNumber, xe.LinePosition);
					}
					else
					{
						Log.Warning("XmlException:[line:{0} char:{1}] {2}", xe.LineNumber, xe.LinePosition, xe.Message);
					}
				}
				catch (Exception exc)
				{
					Log.Warning(exc);
					return default(T);
				}
			} while (doAgain);

			return default(T);
		}

		internal static string Serialize<T>(T input)
		{
			var xmlSerializer = new XmlSerializer(typeof(T));
			using (var buffer = new StringWriter())
			{
				xmlSerializer.Serialize(buffer, input);
				return buffer.ToString();
			}
		}
	}
}
