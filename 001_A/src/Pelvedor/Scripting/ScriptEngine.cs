using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Pelvedor.Scripting.Expressions;
using Pelvedor.Scripting.Internals;
using Pelvedor.Scripting.Statements;

namespace Pelvedor.Scripting
{
	/// <summary>
	/// Runs the script of a screen or item. ParseScript reads the handlers ("screen.init => ...");
	/// ExecuteEvent runs the handler of an object's event. Variables added to the engine (such as
	/// "screen") live in the engine's own scope (WsScope: it also names the app's web services and
	/// runs their handlers), under the scope it was made with, which gives the controls, widgets and
	/// the app's libraries. A script without handlers is run as a whole by
	/// an event whose object and event names are the same ("start", "start").
	/// </summary>
	public class ScriptEngine
	{
		private Scope scope;
		private Dictionary<string, List<Statement>> handlers = new Dictionary<string, List<Statement>>(StringComparer.OrdinalIgnoreCase);
		private List<Statement> statements = new List<Statement>();

		public ScriptEngine()
			: this(null)
		{
		}

		public ScriptEngine(Scope scope)
		{
			this.scope = new WsScope(this, scope, AppData.Services.IApplicationService.CurrentApplication);
		}

		/// <summary>The engine's own scope.</summary>
		public Scope Scope
		{
			get { return scope; }
		}

		/// <summary>
		/// Checks that the script reads; throws a FormatException saying where it does not.
		/// </summary>
		public static void Parse(string script)
		{
			new ScriptParser(script).ParseScript(null);
		}

		/// <summary>
		/// Reads a script that is a single expression, such as "screen.selecteditem.title".
		/// </summary>
		public static Expression ParseExpression(string expression)
		{
			return new ScriptParser(expression).ParseExpression();
		}

		/// <summary>
		/// Reads the script; its handlers are added to those read before, and its function
		/// declarations are made in the engine's scope.
		/// </summary>
		public void ParseScript(string script)
		{
			var parsed = new ScriptParser(script).ParseScript(scope);
			foreach (var handler in parsed.Handlers)
			{
				List<Statement> list;
				if (!handlers.TryGetValue(handler.Key, out list))
					handlers[handler.Key] = list = new List<Statement>();
				list.AddRange(handler.Value);
			}
			foreach (var statement in parsed.Statements)
			{
				if (statement is FunctionStatement)
					Block.Execute(statement, scope, e => { });
				else
					statements.Add(statement);
			}
		}

		/// <summary>
		/// Makes the value known to the script under the name.
		/// </summary>
		public void AddVariable(string name, object value)
		{
			scope.DefineVariable(name, value);
		}

		/// <summary>
		/// Whether the script handles the event of the object.
		/// </summary>
		public bool HasEvent(string name, string eventName)
		{
			return FindHandler(name, eventName) != null;
		}

		public void ExecuteEvent(string name, string eventName)
		{
			ExecuteEvent(name, eventName, null, 0);
		}

		public void ExecuteEvent(string name, string eventName, Action callback)
		{
			ExecuteEvent(name, eventName, callback, 0);
		}

		/// <summary>
		/// Runs the handler of the object's event (a null name: the event of any object) and then
		/// the callback; the callback also runs when there is no handler or the handler failed.
		/// With a delay (milliseconds) the handler runs that much later.
		/// </summary>
		public void ExecuteEvent(string name, string eventName, Action callback, int delay)
		{
			if (delay > 0)
			{
				Task.Delay(delay).ContinueWith(t => ExecuteEvent(name, eventName, callback, 0));
				return;
			}

			var handler = FindHandler(name, eventName);
			if (handler == null || scope == null)
			{
				if (callback != null)
					callback();
				return;
			}

			try
			{
				Block.Run(handler, new Scope(scope), e =>
				{
					if (callback != null)
						callback();
				});
			}
			catch (Exception ex)
			{
				Log.Warning("[Script] {0}.{1} failed: {2}", name, eventName, ex.Message);
				if (callback != null)
					callback();
			}
		}

		List<Statement> FindHandler(string name, string eventName)
		{
			List<Statement> handler;
			if (name == null)
			{
				var suffix = "." + eventName;
				foreach (var pair in handlers)
					if (pair.Key.EndsWith(suffix, StringComparison.OrdinalIgnoreCase))
						return pair.Value;
				return null;
			}
			if (handlers.TryGetValue(ScriptParser.HandlerKey(name, eventName), out handler))
				return handler;
			if (handlers.Count == 0 && statements.Count > 0 && string.Equals(name, eventName, StringComparison.OrdinalIgnoreCase))
				return statements;
			return null;
		}

		/// <summary>
		/// Detaches the engine from its scopes; it runs nothing after this. The scopes made for
		/// the screen (subclasses) are unwired; plain scopes above them, such as the app's, are
		/// shared and stay.
		/// </summary>
		public void DoUnwireEvents()
		{
			var current = scope;
			while (current != null)
			{
				if (current == scope || current.GetType() != typeof(Scope))
					current.DoUnwireEvents();
				current = current.Parent;
			}
			scope = null;
			handlers.Clear();
			statements.Clear();
		}
	}
}
