namespace Pelvedor
{
	using System;
	using System.Linq;
	using System.Security.Cryptography;
	using System.Text;

	internal static partial class Environment
	{
		/// <summary>
		/// Ids of widgets (an item's WidgetId) that the runtime treats by id: the Application item that holds
		/// the app's settings, and the Entity item.
		/// </summary>
		internal static class Widgets
		{
			public static readonly Guid Application = GUID("6C2C102E-FBD6-E111-BE16-00155D130A1E");
			public static readonly Guid Entity = GUID("158C8518-69B3-4FAC-9BE2-941CF4D1C60C");

			// The designer's ids of the widgets below are not in this code. Each is the WidgetId that the
			// current app's items of that widget (by Widget name) carry; without such an item, an id made
			// from the name, which the runtime also gives the items of that widget that it makes itself.
			public static Guid AppInfo { get { return IdOf("AppInfo"); } }
			public static Guid LoyaltyCard { get { return IdOf("KlantKaart"); } }
			public static Guid Settings { get { return IdOf("Settings"); } }
			public static Guid Messages { get { return IdOf("Messages"); } }
			public static Guid StoreDesigner { get { return IdOf("StoreDesigner"); } }
			public static Guid Form { get { return IdOf("Form"); } }
			public static Guid CommentProvider { get { return IdOf("CommentProvider"); } }
			public static Guid Attendees { get { return IdOf("Attendees"); } }

			// The analytics providers, by the PelvedorID of their class. Flurry and Segment.io have no provider class
			// in this code; their ids are made from the name as in IdOf, so no type answers to them.
			public static readonly Guid GoogleAnalyticsProvider = GUID("a538c4eb-0ec0-4889-8f4d-a9e85285a0c7");
			public static Guid FlurryAnalyticsProvider { get { return NameId("FlurryAnalytics"); } }
			public static Guid SegmentioAnalyticsProvider { get { return NameId("SegmentioAnalytics"); } }

			private static Guid NameId(string widget)
			{
				using (var md5 = MD5.Create())
					return new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes("widget:" + widget)));
			}

			private static Guid IdOf(string widget)
			{
				var app = AppData.MitaDex == null ? null : AppData.MitaDex.DreamApp;
				var item = app == null || app.Items == null ? null : app.Items.FirstOrDefault(i =>
					string.Equals(i.Widget, widget, StringComparison.OrdinalIgnoreCase) && global::MitaDex.Global.DBGuid(i.WidgetId) != Guid.Empty);
				if (item != null)
					return global::MitaDex.Global.DBGuid(item.WidgetId);
				using (var md5 = MD5.Create())
					return new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes("widget:" + widget)));
			}
		}
	}
}
