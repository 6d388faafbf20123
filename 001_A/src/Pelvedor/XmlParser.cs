/*
 * Builds an XElement tree from an XML string by hand, using a reader and a stack of open elements,
 * so that malformed input still yields the part read before the error. Colons in element and
 * attribute names become underscores, so "media:content" becomes an element named "media_content".
 * Completed elements are recorded in closing order, and the last one recorded, the outermost
 * closed, is the result. Empty or whitespace input gives null.
 */
namespace Pelvedor
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using System.Text;
	using System.Xml;
	using System.Xml.Linq;

	internal class XmlParser
	{
		public XmlParser()
		{
		}

		internal delegate void OnParseComplete(XElement result);

		internal delegate void OnParseError(Exception exception, XElement element);

		/// <summary>
		/// parse xml tag to string
		/// </summary>
		/// <param name="xml"></param>
		/// <returns></returns>
		internal static XElement Parse(string xml)
		{
			return XmlParser.Parse(xml, null);
		}

		internal static XElement Parse(string xml, OnParseError onError)
		{
			if (string.IsNullOrWhiteSpace(xml))
				return null;

			var parents = new List<XElement>();
			var parent = new Stack<XElement>();

			using (XmlTextReader reader
				= new XmlTextReader(new MemoryStream(Encoding.UTF8.GetBytes(xml))))
			{
				// With no resolver, external resources such as DTDs are not fetched.
				reader.XmlResolver = null;
				bool done = false;
				while (!done)
				{
					try
					{
						reader.WhitespaceHandling = WhitespaceHandling.None;
						while (reader.Read())
						{
							try
							{
								// Self-closing elements produce no EndElement, so they are
								// attached to the open parent and recorded as complete right away.
								if (reader.IsEmptyElement)
								{
									var elEmpty = new XElement(XName.Get(reader.Name.Replace(':', '_')));
									if (reader.HasAttributes)
									{
										while (reader.MoveToNextAttribute())
										{
											elEmpty.SetAttributeValue(
												XName.Get(reader.Name.Replace(':', '_')),
												reader.Value);
										}
									}
									if (parent.Count > 0)
										parent.Peek().Add(elEmpty);
									parents.Add(elEmpty);
									continue;
								}
								switch (reader.NodeType)
								{
								case XmlNodeType.Attribute:
									if (parent.Count > 0)
									{
										// Add attribute to the end tag..
										parent.Peek().SetAttributeValue(
											XName.Get(reader.Name.Replace(':', '_')),
											reader.Value);
									}
									break;
								case XmlNodeType.Element:
									var el = new XElement(XName.Get(reader.Name.Replace(':', '_')));
									parent.Push(el);
									if (reader.HasAttributes)
									{
										while (reader.MoveToNextAttribute())
										{
											parent.Peek().SetAttributeValue(
												XName.Get(reader.Name.Replace(':', '_')),
												reader.Value);
										}
									}
									break;
								case XmlNodeType.EndElement:
									// Closing pops the element, adds it to the new top of the
									// stack if there is one, and records it, so the root is
									// recorded last.
									var elEnd = parent.Pop();
									if (parent.Count > 0)
										parent.Peek().Add(elEnd);
									parents.Add(elEnd);
									break;
								case XmlNodeType.Text:
									parent.Peek().Add(reader.Value);
									break;
								case XmlNodeType.CDATA:
									parent.Peek().Add(reader.Value);
									break;
								}
							}
							catch (XmlException xe)
							{
								// A fault on one node is logged, and reading continues with the
								// next node.
								Log.Warning("xml parse error: " + xe.Message);
							}
						}
						done = true;
						return parents.Last();
					}
					catch (XmlException xe)
					{
						// On a reader error, the open elements are closed from the innermost
						// outward, each one added to its parent. onError receives the innermost
						// element, or null if none was open, and the outermost becomes the last
						// entry returned.
						Log.Debug("error in xml:\n{0}", xe);
                        if (parent.Count > 0)
						{
							var root = parent.Pop();
							if (onError != null) onError(xe, root);
							if (parent.Count > 0)
								parent.Peek().Add(root);
							parents.Add(root);

							while (parent.Count > 0)
							{
								var el = parent.Pop();
								if (parent.Count > 0)
									parent.Peek().Add(el);
								parents.Add(el);
							}
						}
						else
						{
							if (onError != null) onError(xe, null);
						}
						done = true;
					}
				}
			}

			if (parents.Count > 0)
				return parents.Last();
			else
				return null;
		}
	}
}
