/*
 * Parses XML text leniently into an XElement tree, rebuilding elements on a stack from
 * XmlTextReader nodes. Every ':' in element and attribute names becomes '_', so prefixes end up in
 * the local name and no namespaces are kept. Each element is added to a list when it completes,
 * children before parents, so the last item is the outermost element, and that is what callers
 * receive.
 */
using A;
using System;
using System.Xml;
using System.Xml.Linq;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Linq;

namespace A {
	class VZL {
		internal delegate void HZL(XElement result);
		/// <summary>
		/// Receives the fatal exception and the innermost element that was open, or null when none
		/// was open.
		/// </summary>
		internal delegate void UZL(Exception exception, XElement element);
		internal static XElement Q(String xml) {
			return VZL.Q(xml, null);
		}
		internal static XElement Q(String xml, VZL.UZL onError) {
			if (String.IsNullOrWhiteSpace(xml))
				return null;
			List<XElement> xelementList = new List<XElement>();
			Stack<XElement> xelementStack = new Stack<XElement>();
			using (XmlTextReader xmlTextReader = new XmlTextReader(new MemoryStream(Encoding.UTF8.GetBytes(xml)))) {
				// With no resolver set, external DTDs and entities are not fetched.
				xmlTextReader.XmlResolver = null;
				Boolean flag = false;
				while (!flag) {
					try {
						// Whitespace comes back as Whitespace or SignificantWhitespace nodes,
						// which the switch does not handle, so it is dropped.
						xmlTextReader.WhitespaceHandling = WhitespaceHandling.All;
						while (xmlTextReader.Read()) {
							try {
								// Self-closing elements are attached and recorded at once and
								// never pushed, since no EndElement follows them.
								if (xmlTextReader.IsEmptyElement) {
									XElement xElement = new XElement(XName.Get(xmlTextReader.Name.Replace(':', '_')));
									if (xmlTextReader.HasAttributes) {
										while (xmlTextReader.MoveToNextAttribute())
											xElement.SetAttributeValue(XName.Get(xmlTextReader.Name.Replace(':', '_')), xmlTextReader.Value);
									}
									if (xelementStack.Count > 0)
										xelementStack.Peek().Add(xElement);
									xelementList.Add(xElement);
								} else {
									switch (xmlTextReader.NodeType) {
										case XmlNodeType.Attribute:
											if (xelementStack.Count > 0) {
												xelementStack.Peek().SetAttributeValue(XName.Get(xmlTextReader.Name.Replace(':', '_')), xmlTextReader.Value);
												break;
											}
											break;
										case XmlNodeType.Element:
											XElement xElement1 = new XElement(XName.Get(xmlTextReader.Name.Replace(':', '_')));
											xelementStack.Push(xElement1);
											if (xmlTextReader.HasAttributes) {
												while (xmlTextReader.MoveToNextAttribute())
													xelementStack.Peek().SetAttributeValue(XName.Get(xmlTextReader.Name.Replace(':', '_')), xmlTextReader.Value);
											}
											break;
										// For <a><b/></a> the list becomes [b, a], and a is
										// returned.
										case XmlNodeType.EndElement:
											XElement xElement2 = xelementStack.Pop();
											if (xelementStack.Count > 0)
												xelementStack.Peek().Add(xElement2);
											xelementList.Add(xElement2);
											break;
										case XmlNodeType.Text:
											// Text is appended to the element's content, so mixed
											// content keeps every run.
											xelementStack.Peek().Add(xmlTextReader.Value);
											break;
										// CDATA is added as ordinary text, so the section markers
										// are not kept on output.
										case XmlNodeType.CDATA:
											xelementStack.Peek().Add(xmlTextReader.Value);
											break;
									}
								}
							}
							catch (XmlException ex) {
								// An error while handling one node is logged, and reading
								// continues with the next node.
								YK.U(OJK.N(126630) + ex.Message);
							}
						}
						flag = true;
						return xelementList.Last<XElement>();
					}
					catch (XmlException ex1) {
						YK.H(OJK.N(126665), ex1);
						// On a fatal error the innermost open element goes to onError, then it and
						// the remaining open elements are closed into their parents so the partial
						// tree survives.
						if (xelementStack.Count > 0) {
							XElement xElement = xelementStack.Pop();
							if (onError != null)
								onError(ex1, xElement);
							if (xelementStack.Count > 0)
								xelementStack.Peek().Add(xElement);
							xelementList.Add(xElement);
							while (xelementStack.Count > 0) {
								XElement xElement1 = xelementStack.Pop();
								if (xelementStack.Count > 0)
									xelementStack.Peek().Add(xElement1);
								xelementList.Add(xElement1);
							}
						} else if (onError != null)
							onError(ex1, null);
						flag = true;
					}
				}
			}
			return xelementList.Count <= 0 ? null : xelementList.Last<XElement>();
		}
	}
}
