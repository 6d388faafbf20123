/*
 * Runs the element's text content as script. It overrides Execute without evaluating attributes.
 * The engine is created and parsed on the first call, then reused.
 */
using A;
using System;
using System.Xml.Linq;
using Pelvedor.Scripting;

namespace Pelvedor
{
	/// <summary>
	/// Script node running the script text of its element.
	/// </summary>
	internal sealed class ScriptCodeNode : CompositeScriptNode
	{
		private string _script;
		private ScriptEngine _engine;

		public ScriptCodeNode(XElement element) : base(element)
		{
			_script = element.Value;
		}

		public override void Execute(Scope scope, Action<object> callback)
		{
			// The engine keeps the scope of the first call; later calls with another scope still
			// use it.
			if (_engine == null)
			{
				_engine = new ScriptEngine(scope);
				_engine.ParseScript(_script);
			}

			_engine.ExecuteEvent(GFI.H(480331), GFI.H(480331), null, 0);
			if (callback != null)
			{
				// Reports null whatever the script does.
				callback(null);
			}
		}
	}
}
