/*
 * Builds rule nodes from an XML document and runs them by name and type against an assignable
 * scope. A static, case-insensitive table maps element local names to node factories. The table is
 * filled on the first CreateNode call. Several factories wrap application actions in OPZ or TPZ
 * nodes, each with an ordered list of parameter names. The constructor keeps only top-level
 * elements that produce HPZ rules. ExecuteRule finds a rule and runs it, and Unload unwires each
 * rule before discarding the list.
 */
namespace A
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Xml.Linq;
	using Pelvedor;
	using Pelvedor.Scripting;
	using Application = Pelvedor.Scripting.Application;

	internal sealed class RuleSet
	{
		/// <summary>
		/// Rules in document order; lookups by name and type use the first match.
		/// </summary>
		private readonly List<HPZ> rules;
		private Int32 version;
		private Scope currentScope;

		/// <summary>
		/// A null or childless root gives an empty rule list and version 0.
		/// </summary>
		public RuleSet(String xml)
		{
		   rules = new List<HPZ>();
		   var root = XmlParser.Parse(xml);

		   if ((null != root) && (root.HasElements))
		   {
				version = global::MitaDex.Global.DBInt(XmlHelper.GetAttributeValues(root, YWC.H(243870), YWC.H(87454)));

				foreach (var element in root.Elements())
				{
					 // CreateNode returns null for unrecognised elements after logging, and other
					 // node kinds are not HPZ, so both are skipped by the check below.
					 var node = CreateNode(element);

					 if (node is HPZ)
					 {
						  rules.Add(node as HPZ);
					 }
				}
		   }
		   else
		   {
				version = 0;
		   }
		}

		/// <summary>
		/// Keys are matched case-insensitively against element local names. Because Dictionary.Add
		/// is used, registering the same key twice throws ArgumentException.
		/// </summary>
		private static readonly Dictionary<String, Func<XElement, STZ>> factories = new Dictionary<String, Func<XElement, STZ>>(StringComparer.OrdinalIgnoreCase);

		/// <summary>
		/// A null target or a MissingWidget controller does nothing. On tablets the target is
		/// always navigated to. Elsewhere, if any child of the target has the current item's
		/// ServerIdWithoutParent, Goto is used instead of Navigate.
		/// </summary>
		private static void OpenTarget(Pelvedor.ApplicationItem target)
		{
		   var application = default(Application);
		   var currentId = default(Guid);

		   if (null == target)
		   {
				return;
		   }
		   if (Widget.MissingWidget == target.ControllerType)
		   {
				return;
		   }

		   application = new Application();

		   currentId = AppData.CurrentItem.ServerIdWithoutParent;

		   if (!AppData.IsTablet)
		   {
				var isOpen = GlobalExtensions.GetChildren(target, false).Any(item => item.ServerIdWithoutParent.Equals(currentId));

				if (isOpen)
				{
					 application.Goto(target);
					 return;
				}
		   }

		   application.Navigate(target);
		}

		/// <summary>
		/// In each action lambda, the positions in args match the positions in the parameter-name
		/// array passed beside it. For example, in the four-argument email action, args[2] has null
		/// replaced by an empty string before it is HTML-decoded.
		/// </summary>
		private static void RegisterFactories()
		{
		   var application = default(Application);

		   factories.Add(YWC.H(477600), CreateRule);
		   factories.Add(YWC.H(232095), CreateCpzNode);
		   factories.Add(YWC.H(477611), CreateNtzNode);
		   factories.Add(YWC.H(477618), CreateJpzNode);
		   factories.Add(YWC.H(477623), CreateQpzNode);
		   factories.Add(YWC.H(477634), CreateWpzNode);
		   factories.Add(YWC.H(477655), CreateApzNode);
		   factories.Add(YWC.H(477668), CreateSpzNode);

		   // This one Application instance is captured by every lambda below, so all action nodes
		   // built from the table share it.
		   application = new Application();

		   factories.Add(YWC.H(86600), element => new OPZ(element, args => application.Email(global::MitaDex.Global.DBString(args[0]), global::MitaDex.Global.DBString(args[1]), DataExtensions.HtmlDecode(global::MitaDex.Global.DBString(args[2]) ?? String.Empty), global::MitaDex.Global.DBString(args[3])), new String[] { YWC.H(86600), YWC.H(144371), YWC.H(85166), YWC.H(144395) }));
		   factories.Add(YWC.H(477691), CreateOpenAction);
		   factories.Add(YWC.H(268662), element => new OPZ(element, args => application.Call(global::MitaDex.Global.DBString(args[0])), new String[] { YWC.H(592727) }));
		   factories.Add(YWC.H(477708), element => new OPZ(element, args => application.AddContact(global::MitaDex.Global.DBString(args[0]), global::MitaDex.Global.DBString(args[1]), global::MitaDex.Global.DBString(args[2]), global::MitaDex.Global.DBString(args[3])), new String[] { YWC.H(592736), YWC.H(592755), YWC.H(86600), YWC.H(86708) }));
		   factories.Add(YWC.H(477729), element => new OPZ(element, args => application.AddEvent(global::MitaDex.Global.DBString(args[0]), global::MitaDex.Global.DBString(args[1]), global::MitaDex.Global.DBString(args[2]), global::MitaDex.Global.DBString(args[3]), global::MitaDex.Global.DBString(args[4])), new String[] { YWC.H(592772), YWC.H(592791), YWC.H(592810), YWC.H(499954), YWC.H(105626) }));
		   factories.Add(YWC.H(477746), element => new OPZ(element, args => application.FacebookShare(global::MitaDex.Global.DBString(args[0]), null, null), new String[] { YWC.H(85166) }));
		   factories.Add(YWC.H(477773), element => new OPZ(element, args => application.FindRoute(global::MitaDex.Global.DBString(args[0]), global::MitaDex.Global.DBString(args[1])), new String[] { YWC.H(87304), YWC.H(87330) }));
		   factories.Add(YWC.H(477792), element => new OPZ(element, args => application.OpenWebSite(global::MitaDex.Global.DBString(args[0]), global::MitaDex.Global.DBString(args[1]), global::MitaDex.Global.DBBool(args[2])), new String[] { YWC.H(87095), YWC.H(115373), YWC.H(592825) }));
		   factories.Add(YWC.H(477815), element => new OPZ(element, args => application.Tweet(global::MitaDex.Global.DBString(args[0])), new String[] { YWC.H(477815) }));
		   factories.Add(YWC.H(108030), CreateShareAction);
		   factories.Add(YWC.H(477826), element => new OPZ(element, args => application.Flush(global::MitaDex.Global.DBString(args[0])), new String[] { YWC.H(232095) }));
		   factories.Add(YWC.H(477837), element => new OPZ(element, args => application.PlayMusic(global::MitaDex.Global.DBString(args[0]), global::MitaDex.Global.DBString(args[1]), global::MitaDex.Global.DBString(args[2]), global::MitaDex.Global.DBString(args[3]), global::MitaDex.Global.DBString(args[4])), new String[] { YWC.H(87095), YWC.H(105626), YWC.H(592850), YWC.H(89152), YWC.H(539021) }));
		   // This factory uses TPZ. args[0] and args[8] are cast with as, so values of the wrong
		   // type arrive as null rather than throwing.
		   factories.Add(YWC.H(477856), element => new TPZ(element, args => application.PlayAlbum(args[0] as CMSList, global::MitaDex.Global.DBString(args[1]), global::MitaDex.Global.DBString(args[2]), global::MitaDex.Global.DBString(args[3]), global::MitaDex.Global.DBString(args[4]), global::MitaDex.Global.DBString(args[5]), global::MitaDex.Global.DBString(args[6]), global::MitaDex.Global.DBString(args[7]), args[8] as CMSListContent), new String[] { YWC.H(592657), YWC.H(592865), YWC.H(592882), YWC.H(592903), YWC.H(592936), YWC.H(592957), YWC.H(592982), YWC.H(593015), YWC.H(592688) }));
		}

		public static STZ CreateNode(XElement element)
		{
		   var factory = default(Func<XElement, STZ>);

		   // Lazy registration: the table is filled only while it is empty.
		   if (0 == factories.Count)
		   {
				RegisterFactories();
		   }

		   if ((null == element) || (null == element.Name))
		   {
				return null;
		   }

		   if (factories.TryGetValue(element.Name.LocalName, out factory))
		   {
				return factory(element);
		   }

		   // Unknown element names are logged and produce null, so callers must tolerate a null
		   // node.
		   ReportError(YWC.H(477883), element.Name.LocalName);

		   return null;
		}

		public static STZ CreateTextNode(String text)
		{
		   return new MTZ(text);
		}

		/// <summary>
		/// The formatted message returned by Logger.Error is not used.
		/// </summary>
		public static void ReportError(String format, params Object[] args)
		{
		   var message = Logger.Error(format, args);
		}

		/// <summary>
		/// Goes through Logger.Error just like ReportError.
		/// </summary>
		public static void ReportWarning(String format, params Object[] args)
		{
		   var message = Logger.Error(format, args);
		}

		/// <summary>
		/// Each executed rule receives this value; if it was never assigned, rules get null.
		/// </summary>
		public Scope scope { get { return currentScope; } set { currentScope = value; } }

		public Int32 Version { get { return version; } }

		/// <summary>
		/// Each rule has DoUnwireEvents called on it before the list is emptied. Afterwards HasRule
		/// returns false and ExecuteRule does nothing.
		/// </summary>
		public void Unload()
		{
		   foreach (var rule in rules)
		   {
				rule.DoUnwireEvents();
		   }

		   rules.Clear();
		}

		/// <summary>
		/// Both name and type must match, ignoring case.
		/// </summary>
		public Boolean HasRule(String name, String type)
		{
		   if (null != rules)
		   {
				return rules.Any(rule => String.Equals(rule.Name, name, StringComparison.OrdinalIgnoreCase) && String.Equals(rule.Type, type, StringComparison.OrdinalIgnoreCase));
		   }

		   return false;
		}

		/// <summary>
		/// If no rule matches, nothing happens and this method never invokes the callback. Any
		/// exception from the lookup or from running the rule is caught and logged as a warning,
		/// with placeholders substituted for an empty name or type, and is not rethrown.
		/// </summary>
		public void ExecuteRule(String name, String type, Action<Object> callback = null)
		{
		   var rule = default(HPZ);

		   try
		   {
				rule = rules.FirstOrDefault(item => String.Equals(name, item.Name, StringComparison.OrdinalIgnoreCase) && String.Equals(type, item.Type, StringComparison.OrdinalIgnoreCase));

				if (null != rule)
				{
					 rule.H(scope, callback);
				}
		   }
		   catch (Exception ex)
		   {
				ReportWarning(YWC.H(477942), BasicExtensions.OrWhenNullOrEmpty(name, YWC.H(478009)), BasicExtensions.OrWhenNullOrEmpty(type, YWC.H(478024)), ex.Message);
		   }
		}

		/// <summary>
		/// Each of these helpers constructs one node type directly from the element.
		/// </summary>
		private static STZ CreateRule(XElement element)
		{
		   return new HPZ(element);
		}

		private static STZ CreateCpzNode(XElement element)
		{
		   return new CPZ(element);
		}

		private static STZ CreateNtzNode(XElement element)
		{
		   return new NTZ(element);
		}

		private static STZ CreateJpzNode(XElement element)
		{
		   return new JPZ(element);
		}

		private static STZ CreateQpzNode(XElement element)
		{
		   return new QPZ(element);
		}

		private static STZ CreateWpzNode(XElement element)
		{
		   return new WPZ(element);
		}

		private static STZ CreateApzNode(XElement element)
		{
		   return new APZ(element);
		}

		private static STZ CreateSpzNode(XElement element)
		{
		   return new SPZ(element);
		}

		/// <summary>
		/// The node declares one parameter, which OpenAction reads as args[0].
		/// </summary>
		private static STZ CreateOpenAction(XElement element)
		{
		   return new OPZ(element, OpenAction, new String[] { YWC.H(137436) });
		}

		private static STZ CreateShareAction(XElement element)
		{
		   return new OPZ(element, ShareAction, new String[] { YWC.H(86732), YWC.H(89152), YWC.H(105626) });
		}

		/// <summary>
		/// A value that is not an ApplicationItem becomes null, and OpenTarget then returns without
		/// acting.
		/// </summary>
		private static void OpenAction(Object[] args)
		{
		   OpenTarget(args[0] as Pelvedor.ApplicationItem);
		}

		private static void ShareAction(Object[] args)
		{
		   // The three string-converted arguments are passed in the order declared in
		   // CreateShareAction.
		   AppData.Services.IShareService.Share(global::MitaDex.Global.DBString(args[0]), global::MitaDex.Global.DBString(args[1]), global::MitaDex.Global.DBString(args[2]));
		}
	}
}
