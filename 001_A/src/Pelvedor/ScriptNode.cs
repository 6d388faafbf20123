using A;
using System;
using System.Xml.Linq;
using Pelvedor.Scripting;

namespace Pelvedor
{
	/// <summary>
	/// Base class of the nodes of an XML defined script.
	/// </summary>
	internal abstract class ScriptNode
	{
		private string _name;

		/// <summary>
		/// Executes the node and reports its result to <paramref name="callback"/>.
		/// </summary>
		/// <param name="scope">The scope.</param>
		/// <param name="callback">The callback receiving the result.</param>
		public abstract void Execute(Scope scope, Action<object> callback);

		public ScriptNode()
		{
		}

		public ScriptNode(XElement element)
		{
			// The name is read from an attribute of the element; an empty string is the default
			// passed in.
			Name = XmlHelper.GetAttribute(element, GFI.H(85855), "", true);
		}

		/// <summary>
		/// Gets or sets the name.
		/// </summary>
		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}
	}
}
