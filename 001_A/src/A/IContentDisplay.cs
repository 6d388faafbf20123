/*
 * A one-method contract for presenting a single CMSListContent item.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;

using Pelvedor;
using Pelvedor.DataModel;
using Pelvedor.Framework;

using Uri = Android.Net.Uri;

namespace A
{
	#region interface
	internal interface IContentDisplay
	{
		void Show(CMSListContent content);
	} 
	#endregion
}
