/*
 * Provides layout entries that carry a title, an optional category and a chain of boolean checks
 * that gate activation. GLB gathers checks through C(Func<bool>) and evaluates them all in H. KLB
 * extends this so that, when H passes, it builds a detail item from AJI.EU, its key and its parent
 * layout and hands it to WE.XU. The static helpers wrap values in format strings obtained from
 * WEB.U.
 */
using System;
using Android.Animation;
using Android.Content;
using Android.Graphics;
using Android.Locations;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using Pelvedor;
using Pelvedor.Scripting;
using BBO;
using IBEZU13686;
using IBEZU83559;
using IBEZU880878;
using IBEZU978462;
using Java.Interop;
using ZXing.Net.Mobile.Android;
using Timer = System.Timers.Timer;

namespace A
{
	class GLB : ELB
	{
		private Func<bool> condition;
		private string category;

		public GLB(string title, string category = null)
			: base(title)
		{
			Category = category;
		}

		public GLB(string title, string subtitle, string category = null, bool withSuffix = false)
		{
			Category = category;
			// The title and subtitle each go through their own format helper, and the suffix text
			// from C() is appended only when withSuffix is set.
			N = C(string.Format(WEB.U(541587), NU(title), UU(subtitle), withSuffix ? C() : string.Empty));
		}

		public string Category
		{
			get { return category; }
			set { category = value; }
		}

		public void C(Func<bool> check)
		{
			// Checks are chained into one multicast delegate; H runs every check and passes only
			// if all do.
			condition += check;
		}

		public virtual bool X
		{
			// X becomes true once C has added at least one check, and it stays true because checks
			// are only ever added.
			get { return condition != null; }
		}

		public virtual bool H()
		{
			// The result starts as true, so an entry with no checks passes.
			bool passed = true;
			if (condition != null)
				foreach (Func<bool> check in condition.GetInvocationList())
					passed &= check();
			return passed;
		}

		protected override void W()
		{
			ControlProxy proxy;
			bool found = Layout.EU.TryGetValue(WEB.U(570917), out proxy);
			base.W();
		}

		public static string C(string value)
		{
			return string.Format(WEB.U(570938), value);
		}

		public static string C()
		{
			return WEB.U(571090);
		}

		public static string NU(string value)
		{
			return string.Format(WEB.U(571262), value);
		}

		public static string C(string value, bool flag = false)
		{
			return string.Format(WEB.U(571484), value, flag);
		}

		public static string UU(string value)
		{
			return string.Format(WEB.U(571614), value);
		}
	}

	sealed class KLB : GLB
	{
		private ELB parentLayout;
		private string detailKey;
		private Action<KLI> bindDetailLayout;

		public KLB(string title, ELB layout, string key, string category = null)
			: base(title, category)
		{
			parentLayout = layout;
			detailKey = key;
		}

		public KLB(string title, string subtitle, ELB layout, string category = null)
			: base(title, subtitle, category, true)
		{
			// With this constructor the title doubles as the key used to look up the detail item.
			detailKey = title;
			parentLayout = layout;
		}

		public Action<KLI> BindDetailLayout
		{
			get { return bindDetailLayout; }
			set { bindDetailLayout = value; }
		}      

		public override bool X
		{
			// KLB reports X as true even when no check has been added.
			get { return true; }
		}

		public override bool H()
		{
			// The detail item is built and handed to WE.XU only when all inherited checks pass;
			// otherwise nothing is shown and H returns false.
			if (base.H())
			{
				ApplicationItem detail = YSU.TZI(AJI.EU, detailKey, parentLayout);
				WE.XU(detail);
				return true;
			}
			return false;
		}
	}
}
