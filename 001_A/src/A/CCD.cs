/*
 * Parses an XML document into a list of LBD actions and later runs them by name and type. Each
 * child element goes through a static factory table, keyed by element local name without regard to
 * case, and only results that are LBD are kept. The table is filled on the first call of the
 * element-based G, and many entries wrap a Pelvedor.Scripting.Application call in a WBD or UBD.
 * Callers set scope, run actions with the call taking a callback, and release them with V(), which
 * unwires events and empties the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace A
{
	sealed class CCD
	{
		/// <summary>
		/// Holds only the elements whose factory result is an LBD, in document order.
		/// </summary>
		List<LBD> actions;

		public CCD(string xml)
		{
			this.actions = new List<LBD>();
			var root = Pelvedor.XmlParser.Parse(xml);
			// A root that is null or has no child elements leaves the list empty and level at
			// zero.
			if ((root != null) && root.HasElements)
			{
				// The level comes from an attribute of the root, converted to an int through
				// DBInt.
				this.level = global::MitaDex.Global.DBInt(Pelvedor.XmlHelper.GetAttributeValues(root, HNB.D(97937), HNB.D(3026)));
				foreach (var item in root.Elements())
				{
					var created = G(item);
					// Unknown names yield null and other DBD kinds fail the type test, so both are
					// dropped without error.
					if (created is LBD)
						actions.Add(created as LBD);
				}
			}
			else
				this.level = 0;
		}

		/// <summary>
		/// Static and shared by every instance; the comparer lets element names match regardless of
		/// case.
		/// </summary>
		static Dictionary<String,Func<XElement,DBD>> factories = new Dictionary<string, Func<XElement, DBD>>(StringComparer.OrdinalIgnoreCase);
		static void NavigateTo(Pelvedor.ApplicationItem target)
		{
			// A target whose controller is MissingWidget is ignored, while a null target sends the
			// application home.
			if ((target != null) && (target.ControllerType == Pelvedor.Widget.MissingWidget))
				return;

			var application = new Pelvedor.Scripting.Application();
			if (target == null)
				application.GoHome();
			else
			{
				Guid current = Pelvedor.AppData.CurrentItem.ServerIdWithoutParent;

				// On a phone, if any child of the target has the same server id as the current
				// item, Goto is used; otherwise Navigate.
				if (!Pelvedor.AppData.IsTablet && Pelvedor.GlobalExtensions.GetChildren(target, false).Any(i => object.Equals(i.ServerIdWithoutParent, current)))
					application.Goto(target);
				else
					application.Navigate(target);
			}
		}

		/// <summary>
		/// Dictionary.Add throws on a repeated key, so this may only run once, which the count
		/// check in G ensures.
		/// </summary>
		static void RegisterFactories()
		{
			factories.Add(HNB.D(194216), element => new LBD(element));

			factories.Add(HNB.D(107078), element => new ZBD(element));

			factories.Add(HNB.D(194227), element => new CBD(element));

			factories.Add(HNB.D(194234), element => new ABD(element));

			factories.Add(HNB.D(194239), element => new PBD(element));

			factories.Add(HNB.D(194250), element => new QBD(element));

			factories.Add(HNB.D(157318), element => new EBD(element));

			factories.Add(HNB.D(194271), element => new SBD(element));

			// This one Application instance is captured by every delegate registered below.
			var application = new Pelvedor.Scripting.Application();

			// Each delegate reads args by index, one per entry in the name array passed beside it;
			// here the third value is HTML-decoded, with null turned into an empty string.
			factories.Add(HNB.D(15839), element => new WBD(element,
				args => application.Email(global::MitaDex.Global.DBString(args[0]), global::MitaDex.Global.DBString(args[1]), Pelvedor.DataExtensions.HtmlDecode(global::MitaDex.Global.DBString(args[2]) ?? string.Empty), global::MitaDex.Global.DBString(args[3])),
				new string[] { HNB.D(15839), HNB.D(156499), HNB.D(54552), HNB.D(226861) }));

			factories.Add(HNB.D(194294), element => new WBD(element,
				args => NavigateTo(args[0] as Pelvedor.ApplicationItem),
				new string[] { HNB.D(46450) }));

			factories.Add(HNB.D(194311), element => new WBD(element,
				args => application.Call(global::MitaDex.Global.DBString(args[0])),
				new string[] { HNB.D(570639) }));

			factories.Add(HNB.D(194320), element => new WBD(element,
				args => application.AddContact(global::MitaDex.Global.DBString(args[0]), global::MitaDex.Global.DBString(args[1]), global::MitaDex.Global.DBString(args[2]), global::MitaDex.Global.DBString(args[3])),
				new string[] { HNB.D(570648), HNB.D(570667), HNB.D(15839), HNB.D(15947) }));

			factories.Add(HNB.D(194341), element => new WBD(element,
				args => application.AddEvent(global::MitaDex.Global.DBString(args[0]), global::MitaDex.Global.DBString(args[1]), global::MitaDex.Global.DBString(args[2]), global::MitaDex.Global.DBString(args[3]), global::MitaDex.Global.DBString(args[4])),
				new string[] { HNB.D(570684), HNB.D(570703), HNB.D(570722), HNB.D(190745), HNB.D(30080) }));

			factories.Add(HNB.D(194358), element => new WBD(element,
				args => application.FacebookShare(global::MitaDex.Global.DBString(args[0]), null, null),
				new string[] { HNB.D(54552) }));

			factories.Add(HNB.D(194385), element => new WBD(element,
				args => application.FindRoute(global::MitaDex.Global.DBString(args[0]), global::MitaDex.Global.DBString(args[1])),
				new string[] { HNB.D(16543), HNB.D(16569) }));

			factories.Add(HNB.D(194404), element => new WBD(element,
				args => application.OpenWebSite(global::MitaDex.Global.DBString(args[0]), global::MitaDex.Global.DBString(args[1]), global::MitaDex.Global.DBBool(args[2])),
				new string[] { HNB.D(16334), HNB.D(30094), HNB.D(570737) }));

			factories.Add(HNB.D(194427), element => new WBD(element,
				args => application.Tweet(global::MitaDex.Global.DBString(args[0])),
				new string[] { HNB.D(194427) }));

			factories.Add(HNB.D(25130), element => new WBD(element,
				args => Pelvedor.AppData.Services.IShareService.Share(global::MitaDex.Global.DBString(args[0]), global::MitaDex.Global.DBString(args[1]), global::MitaDex.Global.DBString(args[2])),
				new string[] { HNB.D(15971), HNB.D(18359), HNB.D(30080) }));

			factories.Add(HNB.D(194438), element => new WBD(element,
				args => application.Flush(global::MitaDex.Global.DBString(args[0])),
				new string[] { HNB.D(107078) }));

			factories.Add(HNB.D(194449), element => new WBD(element,
				args => application.PlayMusic(global::MitaDex.Global.DBString(args[0]), global::MitaDex.Global.DBString(args[1]), global::MitaDex.Global.DBString(args[2]), global::MitaDex.Global.DBString(args[3]), global::MitaDex.Global.DBString(args[4])),
				new string[] { HNB.D(16334), HNB.D(30080), HNB.D(570762), HNB.D(18359), HNB.D(156380) }));

			// Takes nine arguments; the first and last are cast with as, so values of another type
			// reach PlayAlbum as null.
			factories.Add(HNB.D(194468), element => new UBD(element,
				args => application.PlayAlbum(args[0] as Pelvedor.CMSList, global::MitaDex.Global.DBString(args[1]), global::MitaDex.Global.DBString(args[2]), global::MitaDex.Global.DBString(args[3]), global::MitaDex.Global.DBString(args[4]), global::MitaDex.Global.DBString(args[5]), global::MitaDex.Global.DBString(args[6]), global::MitaDex.Global.DBString(args[7]), args[8] as Pelvedor.CMSListContent),
				new string[] { HNB.D(570569), HNB.D(570777), HNB.D(570794), HNB.D(570815), HNB.D(570848), HNB.D(570869), HNB.D(570894), HNB.D(570927), HNB.D(570600) }));
		}

		public static DBD G(System.Xml.Linq.XElement element)
		{
			// Lazy registration: the table stays empty until the first element is built.
			if (CCD.factories.Count == 0)
				RegisterFactories();

			if ((element == null) || (element.Name == null))
				return null;

			Func<System.Xml.Linq.XElement, DBD> factory = null;
			// An unrecognised name is reported through the message overload of G, and null is
			// returned.
			if (CCD.factories.TryGetValue(element.Name.LocalName, out factory))
				return factory(element);
			else
				G(HNB.D(194495), new object[] { element.Name.LocalName });

			return null;
		}

		/// <summary>
		/// Wraps raw text in an FBD instead of looking up a factory.
		/// </summary>
		public static DBD G(String text) => new FBD(text);

		public static void G(String message, params object[] args)
		{
			// Passes message and arguments to WDA.R and discards the result; V below does the
			// same.
			var entry = WDA.R(message, args);
		}

		public static void V(string message, params object[] args)
		{
			var entry = WDA.R(message, args);
		}

		Pelvedor.Scripting.Scope currentScope;
		/// <summary>
		/// Handed to the action on each run, so it should be set before running.
		/// </summary>
		public Pelvedor.Scripting.Scope scope
		{
			get { return this.currentScope; }
			set { this.currentScope = value; }
		}

		int level;
		public int Level => this.level;

		/// <summary>
		/// Unwires events on every action before clearing, after which no name and type pair
		/// matches.
		/// </summary>
		public void V()
		{
			foreach (var item in this.actions)
				item.DoUnwireEvents();
			actions.Clear();
		}

		/// <summary>
		/// True when any action matches both name and type, ignoring case; false for an empty list.
		/// </summary>
		public bool G(string name, string type)
		{
			if (this.actions != null)
				return this.actions.Any(action => String.Equals(action.Name, name, StringComparison.OrdinalIgnoreCase) && String.Equals(action.Type, type, StringComparison.OrdinalIgnoreCase));
			return false;
		}

		public void G(string name, string type, Action<object> callback = null)
		{
			try
			{
				// Only the first match runs; with no match nothing happens and the callback is not
				// invoked.
				var action = this.actions.FirstOrDefault(i => String.Equals(name, i.Name, StringComparison.OrdinalIgnoreCase) && String.Equals(type, i.Type, StringComparison.OrdinalIgnoreCase));
				if (action != null)
					action.TX(this.scope, callback);
			}
			catch (Exception ex)
			{
				// Exceptions are not rethrown but reported with fallback text for a null or empty
				// name or type, plus the exception message.
				CCD.V(HNB.D(194554), Pelvedor.BasicExtensions.OrWhenNullOrEmpty(name, HNB.D(194621)), Pelvedor.BasicExtensions.OrWhenNullOrEmpty(type, HNB.D(194636)), ex.Message);
			}
		}
	}
}
