/*
 * Release metadata with name, integer version, date, URL and checksum, built from an XElement by
 * Parse.
 */
using System;
using System.Xml.Linq;

namespace Pelvedor.Core
{
	internal interface IReleaseInfo
	{
		string Name { get; set; }
		int Version { get; set; }
		string Description { get; set; }
		DateTime Date { get; set; }
		string Url { get; set; }
		string Checksum { get; set; }
		IReleaseInfo Parse(XElement element);
	}
}
