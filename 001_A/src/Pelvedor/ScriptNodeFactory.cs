using System;
using System.Xml.Linq;

namespace Pelvedor
{
	/// <summary>
	/// Makes the node of an element of an XML defined script, by the element's name (ignoring case) as the logic
	/// engine's parsers name them: "script" runs the script text of the element, "event" runs its child elements
	/// one after the other. These nodes have no other kinds, so any other element gives null.
	/// </summary>
	internal static class ScriptNodeFactory
	{
		internal static ScriptNode Create(XElement element)
		{
			if (element == null)
			{
				return null;
			}

			var name = element.Name.LocalName;
			if (string.Equals(name, "script", StringComparison.OrdinalIgnoreCase))
			{
				return new ScriptCodeNode(element);
			}

			if (string.Equals(name, "event", StringComparison.OrdinalIgnoreCase))
			{
				return new BlockNode(element);
			}

			return null;
		}
	}
}
