/*
 * Reads values out of XElement trees by child path or attribute with fallbacks, and converts
 * objects to and from XML text through XmlSerializer. Q<T> picks the format from the first
 * non-whitespace character and only deserializes XML. When a particular XmlException message
 * appears, it patches the text near the reported position and parses again.
 */
using System;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using System.Linq;
using System.IO;

namespace A {
	static class EZL {
		internal static String Q(this XElement element, String path) {
			return Q(element, path, null);
		}
		/// <summary>
		/// A null element gives String.Empty, not defaultValue. Each segment steps one child down,
		/// and All stops at the first missing child, which returns defaultValue. The final
		/// element's Value joins all its descendant text.
		/// </summary>
		internal static String Q(this XElement element, String path, String defaultValue) {
			if (element == null)
				return String.Empty;
			if (!path.Split(OJK.N(126369).ToCharArray(), StringSplitOptions.RemoveEmptyEntries)
				.All(name => (element = element.Element(name)) != null))
				return defaultValue;
			return element.Value;
		}
		/// <summary>
		/// A null element gives String.Empty; a missing attribute gives defaultValue, which is
		/// empty unless one is passed.
		/// </summary>
		internal static String N(this XElement element, String name, String defaultValue = "") {
			if (element == null)
				return String.Empty;
			XAttribute xattribute = element.Attribute((XName)name);
			if (xattribute == null)
				return defaultValue;
			return xattribute.Value;
		}
		internal static T Q<T>(String text) {
			if (String.IsNullOrEmpty(text))
				return default(T);
			switch (text.FirstOrDefault<Char>(c => !Char.IsWhiteSpace(c))) {
				case '<':
					// Each patch must land at a later position than the one before, so the retry
					// loop cannot keep inserting at the same spot.
					Int32 lastFixPosition = 0;
					Boolean retry;
					do {
						retry = false;
						try {
							using (XmlReader xmlReader = XmlReader.Create(new StringReader(text))) {
								XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
								// CanDeserialize checks whether the root element matches T; a
								// mismatch yields default without throwing.
								return !xmlSerializer.CanDeserialize(xmlReader)
									? default(T)
									: (T)xmlSerializer.Deserialize(xmlReader);
							}
						}
						catch (XmlException ex) {
							if (ex.Message.Contains(OJK.N(126469))) {
								Int32 offset = 0;
								using (StringReader stringReader = new StringReader(text)) {
									if (ex.LineNumber > 1) {
										for (Int32 line = ex.LineNumber; line > 1; --line)
											offset = offset + (1 + (stringReader.ReadLine() ?? string.Empty).Length);
									}
									offset = offset + (ex.LinePosition - 4);
									Int32 position = text.IndexOf(OJK.N(126474), offset);
									if (position > lastFixPosition) {
										lastFixPosition = position;
										text = text.Substring(0, position + 1) + OJK.N(126477) + text.Substring(position + 1);
										retry = true;
									}
								}
							}
							if (!retry)
								YK.QL(OJK.N(126486), ex.LineNumber, ex.LinePosition);
							else
								YK.U(OJK.N(126557), ex.LineNumber, ex.LinePosition, ex.Message);
						}
						catch (Exception ex) {
							YK.U(ex);
							return default(T);
						}
					} while (retry);
					return default(T);
				case '{':
					YK.H(OJK.N(11572), OJK.N(126376));
					return default(T);
				default:
					YK.QL(OJK.N(126376));
					return default(T);
			}
		}
		internal static String N<T>(T value) {
			XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
			using (StringWriter stringWriter = new StringWriter()) {
				xmlSerializer.Serialize(stringWriter, value);
				return stringWriter.ToString();
			}
		}
	}
}
