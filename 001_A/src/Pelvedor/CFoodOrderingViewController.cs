/*
 * A web-view widget for food ordering keeps its data source as an integer string under
 * DataSourceKey. PreInitializeWidget prepares an application item before the widget is shown: it
 * sets the controller type from the class name, copies the content provider's URL into this
 * widget's URL key, and turns sound on. Nothing is changed when the item is null.
 */
using System;
using Android;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Pelvedor.StaticResources;
using Java.IO;

namespace Pelvedor
{
	[WidgetIdentifier ("41F84392-9BD2-4510-AF22-7DE7E3E5CA9A")]
	[Widget ("FoodOrdering")]
	internal sealed class CFoodOrderingViewController : CWebViewController
	{
		#region Internal Constants

		internal const string DataSourceKey = "DataSource";
		internal const string OrdrInRestaurantIdKey = "OrdrInRestaurantId";
		internal const string ExternalOrderingUrlKey = "ExternalOrderingUrl";

		#endregion

		#region Properties

		/// <summary>
		/// The enum travels through the string key as its integer value; the getter parses it back
		/// with ToInt.
		/// </summary>
		protected DataSource DataSourceType
		{
			get { return ((DataSource)this [DataSourceKey].ToInt ()); }
			set { this [DataSourceKey] = ((int)value).ToString (); }
		}

		#endregion

		#region Constructors

		public CFoodOrderingViewController ()
		{
		}

		protected CFoodOrderingViewController (IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		#endregion

		#region Widget Initialization

		internal static void PreInitializeWidget (ApplicationItem applicationItem)
		{
			if (applicationItem == null)
				return;

			applicationItem.ControllerType = "CFoodOrderingViewController".ToType ();
			// The value is read from CContentProviderController's URL key and stored under this
			// controller's URLKey.
			applicationItem [URLKey] = applicationItem [CContentProviderController.URLKey];
			applicationItem [SoundKey] = true.ToString ();
		}

		#endregion
	}
}
