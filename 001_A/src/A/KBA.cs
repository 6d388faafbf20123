/*
 * Parses an XML action document into a list of top-level actions and runs them by name and type
 * against a script scope. A static table maps element names, compared case-insensitively, to
 * factory functions. It is filled lazily on the first R(XElement) call. Most entries wrap platform
 * calls such as email, phone, maps, music or sharing in YVA or XVA objects with named argument
 * lists. PJ() unwires and drops the kept actions, and R(name, type, callback) runs the first
 * match, logging instead of throwing on failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.App;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using Pelvedor;
using Pelvedor.Scripting;
using Pelvedor.Scripting.Internals;


namespace A
{
	internal sealed class KBA
	{
		
		/// <summary>
		/// Holds only the root children whose factory produced an HVA. It is filled once by the
		/// constructor and emptied by PJ().
		/// </summary>
		private List<HVA> actions;
		
		private int version;
		
		/// <summary>
		/// The scope handed to each action run through R(name, type, callback). It stays null until
		/// a caller sets it through scope.
		/// </summary>
		private Scope currentScope;
		
		/// <summary>
		/// Shared by every instance and keyed by element local name. It stays empty until the first
		/// R(XElement) call registers the factories.
		/// </summary>
		private static Dictionary<string, Func<XElement, RFA>> factories = new Dictionary<string, Func<XElement, RFA>> (StringComparer.OrdinalIgnoreCase);
		
		public Scope scope {
			get {
				return this.currentScope;
			}
			set {
				this.currentScope = value;
			}
		}
		
		public int Version { get { return this.version; } }
		
		
		public KBA (string xml)
		{
			this.actions = new List<HVA> ();
			XElement xElement = XmlParser.Parse (xml);
			
			// A null parse result or a root with no children leaves the version at 0 and keeps no
			// actions.
			if (xElement != null && xElement.HasElements) {
				this.version = global::MitaDex.Global.DBInt (XmlHelper.GetAttributeValues (xElement, BIN.N(245627), BIN.N(84296)));
				
				foreach (XElement element in xElement.Elements()) {
					// Children with unknown names come back null. Like any non-HVA result, they
					// fail the type test and are skipped.
					RFA projectOnControl = KBA.R (element);
					if (projectOnControl is HVA) {
						this.actions.Add (projectOnControl as HVA);
					}
				}
			} else {
				this.version = 0;
			}
		}
		
		
		/// <summary>
		/// A null target goes home, and a target whose controller type is MissingWidget is ignored.
		/// On a non-tablet, when the current item is among the target's children from
		/// GetChildren(false), compared by ServerIdWithoutParent, Goto is used; otherwise Navigate
		/// is used.
		/// </summary>
		private static void NavigateTo (Pelvedor.ApplicationItem target)
        {
            if (target != null)
            {
                if ((target.ControllerType == Widget.MissingWidget))
                {
                    return;
                }
            }
            Pelvedor.Scripting.Application application = new Pelvedor.Scripting.Application();
            if (target == null)
            {
                application.GoHome();
                return;
            }
            Guid currentControllerId = Pelvedor.AppData.CurrentItem.ServerIdWithoutParent;
            if (!AppData.IsTablet && target.GetChildren(false).Any(controller => Equals(controller.ServerIdWithoutParent, currentControllerId)))
            {
                application.Goto(target);
                return;
            }
            application.Navigate(target);
        }
		
		
		/// <summary>
		/// Adding a key that already exists throws, so this must run only while the table is empty.
		/// The one Application created here is captured by every lambda below, so all those actions
		/// share it.
		/// </summary>
		private static void RegisterFactories ()
		{
			KBA.factories.Add (BIN.N(479772), new Func<XElement, RFA>(KBA.CreateHVA));
			KBA.factories.Add (BIN.N(233969), new Func<XElement, RFA>(KBA.CreateVVA));
			KBA.factories.Add (BIN.N(479783), new Func<XElement, RFA>(KBA.CreateKVA));
			KBA.factories.Add (BIN.N(479790), new Func<XElement, RFA>(KBA.CreateBVA));
			KBA.factories.Add (BIN.N(479795), new Func<XElement, RFA>(KBA.CreateQVA));
			KBA.factories.Add (BIN.N(479806), new Func<XElement, RFA>(KBA.CreateZVA));
			KBA.factories.Add (BIN.N(479827), new Func<XElement, RFA>(KBA.CreateTVA));
			KBA.factories.Add (BIN.N(479840), new Func<XElement, RFA>(KBA.CreatePBA));
			Pelvedor.Scripting.Application application2 = new Pelvedor.Scripting.Application ();
			// Reads four positional arguments as strings. A null body becomes empty before HTML
			// decoding.
			KBA.factories.Add (BIN.N(83445), new Func<XElement, RFA> (element => new YVA (element, new Action<object[]> (args => {
				string recipient = global::MitaDex.Global.DBString (args [0]);
				string subject = global::MitaDex.Global.DBString (args [1]);
				string body = global::MitaDex.Global.DBString (args [2]);
				if (body == null) {
					body = string.Empty;
				}
				application2.Email (recipient, subject, body.HtmlDecode (), global::MitaDex.Global.DBString (args [3]));
			}), new string[] { BIN.N(83445), BIN.N(141019), BIN.N(91059), BIN.N(141043) })));
			KBA.factories.Add (BIN.N(479863), new Func<XElement, RFA> (KBA.CreateNavigateAction));
			KBA.factories.Add (BIN.N(270742), new Func<XElement, RFA> (element => new YVA (element, new Action<object[]> (args => application2.Call (global::MitaDex.Global.DBString (args [0]))), new string[] { BIN.N(595673) })));
			KBA.factories.Add (BIN.N(479880), new Func<XElement, RFA> (element => new YVA (element, new Action<object[]> (args => application2.AddContact (global::MitaDex.Global.DBString (args [0]), global::MitaDex.Global.DBString (args [1]), global::MitaDex.Global.DBString (args [2]), global::MitaDex.Global.DBString (args [3]))), new string[] { BIN.N(595682), BIN.N(595701), BIN.N(83445), BIN.N(83553) })));
			KBA.factories.Add (BIN.N(479901), new Func<XElement, RFA> (element => new YVA (element, new Action<object[]> (args => application2.AddEvent (global::MitaDex.Global.DBString (args [0]), global::MitaDex.Global.DBString (args [1]), global::MitaDex.Global.DBString (args [2]), global::MitaDex.Global.DBString (args [3]), global::MitaDex.Global.DBString (args [4]))), new string[] { BIN.N(595718), BIN.N(595737), BIN.N(595756), BIN.N(501885), BIN.N(102010) })));
			KBA.factories.Add (BIN.N(479918), new Func<XElement, RFA> (element => new YVA (element, new Action<object[]> (args => application2.FacebookShare (global::MitaDex.Global.DBString (args [0]), null, null)), new string[] { BIN.N(91059) })));
			KBA.factories.Add (BIN.N(479945), new Func<XElement, RFA> (element => new YVA (element, new Action<object[]> (args => application2.FindRoute (global::MitaDex.Global.DBString (args [0]), global::MitaDex.Global.DBString (args [1]))), new string[] { BIN.N(84149), BIN.N(84175) })));
			KBA.factories.Add (BIN.N(479964), new Func<XElement, RFA> (element => new YVA (element, new Action<object[]> (args => application2.OpenWebSite (global::MitaDex.Global.DBString (args [0]), global::MitaDex.Global.DBString (args [1]), global::MitaDex.Global.DBBool (args [2]))), new string[] { BIN.N(83940), BIN.N(111606), BIN.N(595771) })));
			KBA.factories.Add (BIN.N(479987), new Func<XElement, RFA> (element => new YVA (element, new Action<object[]> (args => application2.Tweet (global::MitaDex.Global.DBString (args [0]))), new string[] { BIN.N(479987) })));
			KBA.factories.Add (BIN.N(104414), new Func<XElement, RFA> (KBA.CreateShareAction));
			KBA.factories.Add (BIN.N(479998), new Func<XElement, RFA> (element => new YVA (element, new Action<object[]> (args => application2.Flush (global::MitaDex.Global.DBString (args [0]))), new string[] { BIN.N(233969) })));
			KBA.factories.Add (BIN.N(480009), new Func<XElement, RFA> (element => new YVA (element, new Action<object[]> (args => application2.PlayMusic (global::MitaDex.Global.DBString (args [0]), global::MitaDex.Global.DBString (args [1]), global::MitaDex.Global.DBString (args [2]), global::MitaDex.Global.DBString (args [3]), global::MitaDex.Global.DBString (args [4]))), new string[] { BIN.N(83940), BIN.N(102010), BIN.N(595796), BIN.N(86026), BIN.N(540723) })));
			// Uses XVA instead of YVA. The first and ninth arguments are cast with as, so a value
			// of another type arrives as null; the other seven are converted to strings.
			KBA.factories.Add (BIN.N(480028), new Func<XElement, RFA> (element => new XVA (element, new Action<object[]> (args => application2.PlayAlbum (args [0] as Pelvedor.CMSList, global::MitaDex.Global.DBString (args [1]), global::MitaDex.Global.DBString (args [2]), global::MitaDex.Global.DBString (args [3]), global::MitaDex.Global.DBString (args [4]), global::MitaDex.Global.DBString (args [5]), global::MitaDex.Global.DBString (args [6]), global::MitaDex.Global.DBString (args [7]), args [8] as Pelvedor.CMSListContent)), new string[] { BIN.N(595603), BIN.N(595811), BIN.N(595828), BIN.N(595849), BIN.N(595882), BIN.N(595903), BIN.N(595928), BIN.N(595961), BIN.N(595634) })));
		}
		
		
		/// <summary>
		/// Matching uses only the local name, so the XML namespace is ignored. A null element gives
		/// null, and an unknown name is logged and also gives null.
		/// </summary>
		public static RFA R (XElement element)
		{
			if (KBA.factories.Count == 0) {
				KBA.RegisterFactories ();
			}
			
			if (element != null) {
				if (!(element.Name == null)) {
					Func<XElement, RFA> func;
					if (KBA.factories.TryGetValue (element.Name.LocalName, out func)) {
						return func (element);
					}
					// With a second argument, this call binds to the params logging overload, not
					// R(string).
					KBA.R(BIN.N(480055), element.Name.LocalName);
					return null;
				}
			}
			return null;
		}
		
		
		/// <summary>
		/// Wraps the text in an AVA without consulting the factory table.
		/// </summary>
		public static RFA R (string text)
		{
			return new AVA (text);
		}
		
		/// <summary>
		/// Builds an entry through WDA.R and discards the returned value. PJ(string, params) below
		/// has the same body.
		/// </summary>
		public static void R (string format, params object[] args)
		{
			WDA logEntry = WDA.R (format, args);
		}
		
		public static void PJ (string format, params object[] args)
		{
			WDA logEntry = WDA.R (format, args);
		}
		
		/// <summary>
		/// After every kept action is unwired and the list is cleared, R lookups find nothing until
		/// a new KBA is built.
		/// </summary>
		public void PJ ()
		{
			IEnumerator<HVA> enumerator = this.actions.GetEnumerator ();
			
			using (enumerator) {
				while (enumerator.MoveNext ()) {
					HVA current = enumerator.Current;
					current.DoUnwireEvents ();
				}
			}
			this.actions.Clear ();
		}
		
		/// <summary>
		/// Returns true when any kept action matches both name and type, ignoring case. A null list
		/// gives false.
		/// </summary>
		public bool R (string name, string type)
		{
			if (this.actions != null) {
				return this.actions.Any (new Func<HVA, bool>(action => string.Equals(action.Name, name, StringComparison.OrdinalIgnoreCase) && string.Equals(action.Type, type, StringComparison.OrdinalIgnoreCase)));
			} else {
				return false;
			}
		}
		
		
		/// <summary>
		/// Only the first action matching name and type runs, with the current scope and the
		/// callback. No match does nothing. Any exception is logged with the message, and a null or
		/// empty name or type is replaced by fallback text.
		/// </summary>
		public void R (string name, string type, Action<object> callback = null)
		{
			try {
				HVA action = this.actions.FirstOrDefault (item => string.Equals(name, item.Name, StringComparison.OrdinalIgnoreCase) && string.Equals(type, item.Type, StringComparison.OrdinalIgnoreCase));
				if (action != null) {
					action.PA (this.scope, callback);
				}
			} catch (Exception ex) {
				KBA.PJ (BIN.N(480114), BasicExtensions.OrWhenNullOrEmpty (name, BIN.N(480181)), BasicExtensions.OrWhenNullOrEmpty (type, BIN.N(480196)), ex.Message);
			}
		}
		
		
		/// <summary>
		/// This creator and the seven below it only pass the element to each type's constructor.
		/// </summary>
		private static RFA CreateHVA (XElement element)
		{
			return new HVA (element);
		}
		
		private static RFA CreateVVA (XElement element)
		{
			return new VVA (element);
		}
		
		private static RFA CreateKVA (XElement element)
		{
			return new KVA (element);
		}
		
		private static RFA CreateBVA (XElement element)
		{
			return new BVA (element);
		}
		
		private static RFA CreateQVA (XElement element)
		{
			return new QVA (element);
		}
		
		private static RFA CreateZVA (XElement element)
		{
			return new ZVA (element);
		}
		
		private static RFA CreateTVA (XElement element)
		{
			return new TVA (element);
		}
		
		private static RFA CreatePBA (XElement element)
		{
			return new PBA (element);
		}
		
		private static RFA CreateNavigateAction (XElement element)
		{
			// Registers a single argument, which NavigateToController reads as args[0].
			return new YVA (element, new Action<object[]> (KBA.NavigateToController), new string[] { BIN.N(134076) });
		}
		
		private static RFA CreateShareAction (XElement element)
		{
			return new YVA (element, new Action<object[]> (KBA.Share), new string[] { BIN.N(83577), BIN.N(86026), BIN.N(102010) });
		}
		
		/// <summary>
		/// A first argument that is not an ApplicationItem becomes null. For example, passing a
		/// string sends NavigateTo down its go-home path.
		/// </summary>
		private static void NavigateToController (object[] args)
		{
			KBA.NavigateTo (args [0] as Pelvedor.ApplicationItem);
		}
		
		private static void Share (object[] args)
		{
			// Passes the three registered arguments to the share service as strings, in the same
			// order.
			Pelvedor.AppData.Services.IShareService.Share (global::MitaDex.Global.DBString (args [0]), global::MitaDex.Global.DBString (args [1]), global::MitaDex.Global.DBString (args [2]));
		}
	}
}
