/*
 * Classes derived from IVA that decide what runs next from a results dictionary or the current
 * screen, then hand the callback on to the chosen action. BVA and QVA branch on the "Success"
 * entry in results. ZVA branches on the screen's Validate. YVA and XVA turn a list of parameter
 * names into values for a receiver delegate and then run a GVA continuation. TVA runs an embedded
 * script. PBA shows a dialog and runs the action of the button the user picks.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace A
{
	using System.Xml.Linq;
	using Pelvedor.Scripting;
	using Pelvedor.Scripting.Internals;

	sealed class BVA : IVA
	{
		private RFA successAction, failureAction;

		public BVA(System.Xml.Linq.XElement element) : base(element)
		{
			successAction = this.AA(element, "success");
			failureAction = this.AA(element, "failure");
		}

		public override void JA(Scope scope, Action<object> callback, Dictionary<string, object> results)
		{
			object   value;
			if (results.TryGetValue("Success", out value))
			{
				// If results has no "Success" key, nothing runs and the callback is never called.
				// The callback is only passed to the chosen action.
				if (global::MitaDex.Global.DBBool(value)) { if (successAction != null) successAction.PA(scope, callback); }
				else if (failureAction != null) failureAction.PA(scope, callback);
			}
		}
	}

	sealed class TVA : IVA
	{
		private   string   script;

		private   ScriptEngine   engine = null;

		public TVA(System.Xml.Linq.XElement element) : base(element)
		{
			script = element.Value;
		}

		public override void PA(Scope scope, Action<object> callback = null)
		{
			// The script is parsed only on the first call. Later calls reuse that engine, which
			// keeps the scope from the first call even if a different scope is passed.
			if (engine == null)
			{
				engine = new ScriptEngine(scope);
				engine.ParseScript(script);
			}

			engine.ExecuteEvent("Handler", "Handler");
			
			// The callback always receives null.
			if (callback != null) callback(null);
		}
	}

	sealed class ZVA : IVA
	{
		private RFA successAction, failureAction;

		public ZVA(System.Xml.Linq.XElement element) : base(element)
		{
			successAction = this.AA(element, "success");
			failureAction = this.AA(element, "failure");
		}

		public override void PA(Scope scope, Action<object> callback = null)
		{
			var   screen = scope.GetVariable("screen").Value as ScreenProxy;

			// The return keeps the failure action from also running after a successful validation.
			if (screen.Validate()) { if (successAction != null) successAction.PA(scope, callback); return; }

			if (failureAction != null) failureAction.PA(scope, callback);
		}
	}

	internal sealed class QVA : IVA
	{
		[Obsolete("Kept alive for 'Armada' backwards compatibility")]
		private   RFA     screenModelAction;
		private   RFA     successAction;
		private   RFA     failureAction;

		public QVA(System.Xml.Linq.XElement element) : base(element)
		{
			screenModelAction = this.AA(element, "screenModel");
			successAction = this.AA(element, "success");
			failureAction = this.AA(element, "failure");
		}

		public override void JA(Scope scope, Action<object> callback, Dictionary<string, object> results)
		{
			object   success;
			object   result = null;

			// With no "Success" key, nothing runs and the callback is never called.
			if (results.TryGetValue("Success", out success))
				if (global::MitaDex.Global.DBBool(success))
				{
					// Each step starts when the one before calls back, and PA runs again after the last.
					Action runSuccess = () => { if (successAction != null) successAction.PA(scope, delegate(object value) { if (value != null) result = value; PA(scope, callback); }); else PA(scope, callback); };
					// QVA overrides only JA, so the PA called after the chain is the inherited
					// one. The result captured here is not passed on that path.
					if (screenModelAction != null) screenModelAction.PA(scope, delegate(object value) { if (value != null) result = value; runSuccess(); });
					else runSuccess();
				}
				else
				{
					// When there is no failure action, the callback gets result, which is still
					// null on this branch.
					if (failureAction != null) failureAction.PA(scope, callback);
					else if (callback != null) callback(result);
				}
		}
	}

	sealed class YVA : IVA
	{
		private string[]        parameterNames;
		private Action<object[]> receiver;

		private   RFA            continuation;

		public YVA(System.Xml.Linq.XElement element, Action<object[]> receiver, params string[] parameterNames) : base(element)
		{
			this.receiver = receiver;
			this.parameterNames = parameterNames;

			// The continuation is a GVA built from the same element.
			continuation = new GVA(element);
		}
		
		public override void JA(Scope scope, Action<object> callback, Dictionary<string,object> results)
		{
			// The receiver gets one value per name, in the order of parameterNames, with null for
			// names missing from results. For example, names ("a","b") with results {a:1} give [1,
			// null]. The continuation runs even when there is no receiver.
			if (receiver != null)
				receiver(parameterNames.Select(name => { object value; if (results.TryGetValue(name, out value)) return value; return null; })
						 .ToArray());

			continuation.PA(scope, callback);
		}
	}

	sealed partial class XVA : IVA
	{
		private   string[]          parameterNames;
		private   Action<object[]>  receiver;

		private   RFA               continuation;

		public XVA(System.Xml.Linq.XElement element, Action<object[]> receiver, params string[] parameterNames) : base(element)
		{
			this.receiver = receiver;
			this.parameterNames = parameterNames;

			continuation = new GVA(element);
		}

		public override void JA(Scope scope, Action<object> callback, Dictionary<string,object> results)
		{
			if (receiver != null) receiver(parameterNames.Select
				(
					 delegate(string name)
					 {
							// "model" and "parent", in any case, are read from the screen's
							// DataList and SelectedItem. If there is no screen, they fall through
							// to the results lookup.
							if (string.Equals(name, "model", StringComparison.OrdinalIgnoreCase))
								 { var screen = scope.GetVariable("screen").Value as ScreenProxy; if (screen != null) { var list = screen.DataList; return list; } }

							if (string.Equals(name, "parent", StringComparison.OrdinalIgnoreCase))
								 { var screen = scope.GetVariable("screen").Value as ScreenProxy; if (screen != null)   { var item = screen.SelectedItem; return item; } }
				
							// Keys are matched ignoring case, and a null name is compared against
							// the empty string.
							var   entry = results.FirstOrDefault(pair => pair.Key.ToLower() == (name != null ? name.ToLowerInvariant() : ""));
							// When nothing matches, FirstOrDefault returns the default pair, and
							// null is returned.
							if (entry.Equals(default(KeyValuePair<string,object>))) return null;
							return entry.Value;
						}
				)
												.ToArray());

			continuation.PA(scope, callback);
		}
	}

	sealed class PBA : IVA
	{
		private   Dictionary<string, RFA>   choices;

		private   Pelvedor.Services.IMessageService   dialogs;

		public PBA(System.Xml.Linq.XElement element) : base(element)
		{
			dialogs = Pelvedor.IoC.ServiceLocator.Default.Resolve<Pelvedor.Services.IMessageService>();

			// With no child elements, there is a single "None" choice with no action. The dialog
			// then shows one button that does nothing.
			if (element.Elements().Count() == 0)
			{
				choices = new Dictionary<string, RFA> { { "None", null } };
				return;
			}

			// Choices are keyed by title, so duplicate titles make ToDictionary throw. The
			// exception goes to WDA.R, choices stays null, and JA then shows no dialog.
			try { choices = element.Elements().ToDictionary(child => GetTitle(child), child => CreateAction(child)); } catch (Exception ex) { WDA.R(ex); }
		}

		void RunChoice(int index, Scope scope, Action<object> callback)
		{
			// Both this lookup and the labels in JA enumerate the same dictionary, so button index
			// n maps to the n-th key.
			RFA   action = choices[choices.Keys.ElementAt(index)];
			if (action != null) action.PA(scope, callback);
		}

		public override void DoUnwireEvents()
		{
			base.DoUnwireEvents();

			if (choices != null) choices.Clear();
		}

		public override void JA(Scope scope, Action<object> callback, Dictionary<string, object> results)
		{
			if (choices != null) dialogs.ShowMessage(IVA.AA(results, "Title"), IVA.AA(results, "Image"), delegate(int index) { RunChoice(index, scope, callback); }, choices.Keys.Select(Localized).ToArray());
		}

		static string GetTitle(XElement element)
		{
			var   title = Pelvedor.XmlHelper.GetAttributeValue(element, "title", null, false);
			// Without a title attribute, the element's local name is used; for example, <retry/>
			// becomes "retry".
			if (title == null) title = element.Name.LocalName;

			return title;
		}

		RFA CreateAction(XElement element)
		{
			return base.AA(element);
		}

		private static string Localized(string key)
		{
			// Only the displayed label is localized; the raw title remains the dictionary key.
			return L.S[key];
		}
	}

	
}
