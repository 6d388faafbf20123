/*
 * Holds one string in a struct, read and written only through an internal property.
 */
using Pelvedor.DataModel;
using Android.Provider;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Support.V7.App;

using Android.Support.V7.Widget;
using Android.Graphics;

using Pelvedor;
using Android.Util;

namespace A
{
	struct BasicAuthCredentials
	{
		/// <summary>
		/// Stays null in a default-constructed struct until the property is set.
		/// </summary>
		string basicAuth;
		internal string BasicAuth { 
			get { 
				return basicAuth; 
			} 
			set {
				basicAuth = value;
			} 
		}
	}
}
