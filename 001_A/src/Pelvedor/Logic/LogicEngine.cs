/*
 * Turns XML logic into statement trees and runs them by event. A static table maps element names,
 * ignoring case, to statement constructors and is filled on the first ParseNode call. The
 * LogicEngine constructor reads the version attribute and keeps only the top-level Event nodes.
 * ExecuteEvent runs the first event matching a name and type with the engine's scope, and it logs
 * any exception instead of rethrowing it. Method statements pass parameter values to their action
 * as an array in the order the parameter names were declared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

using MitaDex;

using Pelvedor.DataModel;
using Pelvedor.Helpers;
using Pelvedor.IoC;
using Pelvedor.Logic;
using Pelvedor.Scripting;
using Pelvedor.Services;


namespace Pelvedor.Logic
{
	/// <summary>
	/// Two parameter names are special here. "screen.datalist" and "screen.selecteditem" are read
	/// from the scope's screen variable; every other name is looked up in parameterValues.
	/// </summary>
	class MusicMethodeStatement : LogicStatement
	{
		string[] parameters;
		Action<object[]> execute;
		Statement childStatement;

		public MusicMethodeStatement(XElement xml, Action<object[]> execute, params string[] parameters)
			: base(xml)
		{
			this.execute = execute;
			this.parameters = parameters;
			// Child elements become a statement list that always runs after the action, even when
			// the action is null.
			childStatement = new StatementList(xml);
		}

		public override void ExecuteWithParameters(Scope scope, Action<object> callback, Dictionary<string, object> parameterValues)
		{
			if (execute != null)
			{
				// Values come in the same order as the declared parameter names; for
				// playtracklist, p[0] is the screen's data list and p[8] the selected item.
				execute(parameters.Select(p =>
				{
					if (string.Equals(p, "screen.datalist", StringComparison.OrdinalIgnoreCase))
					{
						var screen = scope.GetVariable("screen").Value as ScreenProxy;
						// If the screen variable is not a ScreenProxy, the name falls through to
						// the normal parameter lookup.
						if (screen != null) return screen.DataList;
					}

					if (string.Equals(p, "screen.selecteditem", StringComparison.OrdinalIgnoreCase))
					{
						var screen = scope.GetVariable("screen").Value as ScreenProxy;
						if (screen != null) return screen.SelectedItem;
					}

					// Matches keys ignoring case; a null parameter name is treated as empty.
					var kp = parameterValues.FirstOrDefault(x => x.Key.ToLower() == (p ?? "").ToLowerInvariant());

					// No match gives a default pair with a null key, so the value becomes null.
					return kp.Equals(default(KeyValuePair<string, object>)) ? null : kp.Value;
				}).ToArray<object>());
			}

			childStatement.Execute(scope, callback);
		}
	}

	/// <summary>
	/// Shows a simple MessageBox
	/// </summary>
	class ShowMessageStatement : LogicStatement
	{
		IMessageService messageService;
		Dictionary<string, Statement> options;

		public ShowMessageStatement(System.Xml.Linq.XElement xml)
			: base(xml)
		{
			messageService = ServiceLocator.Default.Resolve<IMessageService>();

			// With no child elements, one "Ok" option is offered with no action behind it.
			if (xml.Elements().Count() == 0)
			{
				options = new Dictionary<string, Statement>()
				{
					{ "Ok", null }
				};

				return;
			}

			try
			{
				// Each child becomes one option, labelled by its text attribute or else its
				// element name. A repeated label makes ToDictionary throw; the error is logged,
				// options stays null and ExecuteWithParameters then shows nothing.
				options = xml.Elements().ToDictionary(
					k => k.GetAttributeValue("text") ?? k.Name.LocalName,
					i => LogicEngine.ParseNode(i)
				);
			}
			catch (Exception ex)
			{
				Log.Warning(ex);
			}
		}

		void ShowMessageCallback(int pick, Scope scope, Action<object> callback)
		{
			// pick is an index into Keys and depends on Keys being listed in the same order as the
			// labels passed to ShowMessage, since both read the same dictionary.
			var logicStatement = this.options[this.options.Keys.ElementAt(pick)];

			// An option with no statement, such as the default "Ok", runs nothing and never calls
			// callback.
			if (logicStatement != null)
			{
				logicStatement.Execute(scope, callback);
			}
		}

		public override void DoUnwireEvents()
		{
			base.DoUnwireEvents();
			if (options != null)
				options.Clear();
		}

		public override void ExecuteWithParameters(Scope scope, Action<object> callback, Dictionary<string, object> parameterValues)
		{
			if (options != null)
			{
				messageService.ShowMessage(ReadParamAsString(parameterValues, "title"), ReadParamAsString(parameterValues, "message"), i =>
					ShowMessageCallback(i, scope, callback),
					options.Keys.Select(option => L.S[option]).ToArray());
			}
		}
	}

	class LogicEngine
	{
		public Scope scope{ get; set; }

		/// <summary>
		/// Items whose widget is MissingWidget are ignored, and a null item goes home. On a phone,
		/// Goto is used when the current item is one of the target's children; every other case
		/// uses Navigate.
		/// </summary>
		static void NavigateOrPushItem(ApplicationItem navigationItem)
		{
			if (navigationItem != null && navigationItem.ControllerType == Widget.MissingWidget)
				return;
			
			Pelvedor.Scripting.Application app = new Pelvedor.Scripting.Application();
			if (navigationItem == null)
			{
				app.GoHome();
				return;
			}
			
			var currentId = AppData.CurrentItem.ServerIdWithoutParent;

			if (AppData.IsTablet == false && (navigationItem.GetChildren(false).Any(i => i.ServerIdWithoutParent == currentId)))
			{
				app.Goto(navigationItem);

				return;
			}

			app.Navigate(navigationItem);
		}

		/// <summary>
		/// Keys ignore case, so "showmessage" also matches "ShowMessage". Add throws on a repeated
		/// key, so MakeConverters must run only while the table is empty.
		/// </summary>
		static Dictionary<string, Func<XElement, Statement>> Parsers = new Dictionary<string, Func<XElement, Statement>>(StringComparer.OrdinalIgnoreCase);

		private static void MakeConverters()
		{
			Parsers.Add("event", xml => new Event(xml));
			Parsers.Add("webservice", xml => new WebServiceLogic(xml));
			Parsers.Add("set", xml => new AssignmentStatement(xml));
			Parsers.Add("if", xml => new IfLogic(xml));
			Parsers.Add("while", xml => new WhileLogic(xml));
			Parsers.Add("validation", xml => new ValidationLogic(xml));
			Parsers.Add("script", xml => new ScriptLogic(xml));
			Parsers.Add("ShowMessage", xml => new ShowMessageStatement(xml));

			// One Application instance is captured by every method lambda registered below.
			var app = new Pelvedor.Scripting.Application();

			// A null message becomes an empty string before it is HTML-decoded.
			Parsers.Add("email", xml => new MethodeStatement(xml, p => app.Email(p[0].DBString(), p[1].DBString(), (p[2].DBString() ?? string.Empty)
				.HtmlDecode(), p[3].DBString()), "email", "subject", "message", "bcc"));

			Parsers.Add("Navigate", xml => new MethodeStatement(xml,
				p => NavigateOrPushItem(p[0] as ApplicationItem), "item"));

			Parsers.Add("Call", xml => new MethodeStatement(xml,
				p => app.Call(p[0].DBString()), "call"));

			Parsers.Add("addcontact", xml => new MethodeStatement(xml, p => app.AddContact(p[0].DBString(),
				p[1].DBString(), p[2].DBString(), p[3].DBString()), "firstname", "lastname", "email", "phone"));

			Parsers.Add("addevent", xml => new MethodeStatement(xml, p => app.AddEvent(p[0].DBString(), p[1].DBString(),
				p[2].DBString(), p[3].DBString(), p[4].DBString()), "eventname", "startdate", "enddate", "location", "url"));

			Parsers.Add("facebookshare", xml => new MethodeStatement(xml, p => app.FacebookShare(p[0].DBString(),
				null, null), "message"));

			Parsers.Add("findroute", xml => new MethodeStatement(xml, p => app.FindRoute(p[0].DBString(),
				p[1].DBString()), "lat", "long"));

			Parsers.Add("openwebsite", xml => new MethodeStatement(xml, p => app.OpenWebSite(p[0].DBString(),
				p[1].DBString(), p[2].DBBool()), "title", "website", "openexternal"));

			Parsers.Add("tweet", xml => new MethodeStatement(xml,
				p => app.Tweet(p[0].DBString()), "tweet"));

			Parsers.Add("Share", xml => new MethodeStatement(xml,
				p => AppData.Services.IShareService.Share(p[0].DBString(), p[1].DBString(), p[2].DBString()), "text", "image", "url"));

			Parsers.Add("Flush", xml => new MethodeStatement(xml,
				p => app.Flush(p[0].DBString()), "webservice"));

			Parsers.Add("PlayAudio", xml => new MethodeStatement(xml,
				p => app.PlayMusic(p[0].DBString(), p[1].DBString(), p[2].DBString(), p[3].DBString(), p[4].DBString()), "title", "url", "artists", "image", "purchaseUrl"));

			Parsers.Add("playtracklist", xml => new MusicMethodeStatement(xml, p => app.PlayAlbum(p[0] as CMSList, p[1].DBString(), p[2].DBString(),
				p[3].DBString(), p[4].DBString(), p[5].DBString(), p[6].DBString(), p[7].DBString(), p[8] as CMSListContent), "screen.datalist", "urlField", "titleField", "tracknumberField",
				"imageField", "artistsField", "purchaseurlField", "urlPostFix", "screen.selecteditem"));
		}

		public static Statement ParseNode(XElement xml)
		{
			// The table is filled on first use, so no separate setup call is needed.
			if (Parsers.Count == 0)
			{
				MakeConverters();
			}

			if (xml == null || xml.Name == null)
			{
				return null;
			}

			Func<XElement, Statement> func;

			if (Parsers.TryGetValue(xml.Name.LocalName, out func))
			{
				return func(xml);
			}

			// Unknown element names are logged and give null, so callers must allow a null
			// statement.
			ParseError("logic: cannot parse node: {0}", xml.Name.LocalName);
			return null;
		}

		public static Statement ParseExpression(string value)
		{
			return new ScriptExpression(value);
		}

		public static void ParseError(string error, params object[] p)
		{
			Log.Warning(error, p);
		}

		public static void ScriptError(string error, params object[] p)
		{
			Log.Warning(error, p);
		}

		List<Event> events = new List<Event>();

		public int Version
		{
			get
			{
				return version;
			}
		}

		private int version;

		public LogicEngine(string logic)
		{
			var xml = XmlParser.Parse(logic);

			if (xml != null && xml.HasElements)
			{
				// The version attribute is read with "1" as its fallback and converted with DBInt;
				// an empty or unparsable document sets the version to 0 instead.
				version = xml.GetAttributeValues("version", "1").DBInt();

				foreach (var eventNode in xml.Elements())
				{
					Statement node = ParseNode(eventNode);

					// Top-level nodes that are not events are still built by their parser and then
					// dropped.
					if (node is Event)
					{
						events.Add(node as Event);
					}
				}
			}
			else
			{
				version = 0;
			}
		}

		/// <summary>
		/// Each event is unwired and then the list is emptied, so later ExecuteEvent calls find
		/// nothing.
		/// </summary>
		public void DoUnwireEvents()
		{
			foreach (Event e in events)
			{
				e.DoUnwireEvents();
			}

			events.Clear();
		}

		public bool HasEvent(string name, string eventName)
		{
			return events != null && events.Any(@event => string.Equals(@event.Name, name, StringComparison.OrdinalIgnoreCase) && string.Equals(@event.Type, eventName, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// Uses the first event whose name and type match, ignoring case; if none matches, nothing
		/// runs and callback is never called. The scope property is passed as it stands, so it
		/// should be set before events run.
		/// </summary>
		public void ExecuteEvent(string name, string @event, Action<object> callback = null)
		{
			try
			{
				var nameEvent = events.FirstOrDefault(e => string.Equals(name, e.Name, StringComparison.OrdinalIgnoreCase) && string.Equals(@event, e.Type, StringComparison.OrdinalIgnoreCase));

				if (nameEvent != null)
				{
					nameEvent.Execute(scope, callback);
				}
			}
			catch (Exception ex)
			{
				// A null or empty name or event is logged as "No name" or "No event"; the
				// exception is not rethrown.
				ScriptError("Logic execute error({0}/{1}): {2}", (name ?? "No name").OrWhenNullOrEmpty("No name"), @event.OrWhenNullOrEmpty("No event"), ex.Message);
			}
		}
	}
}
