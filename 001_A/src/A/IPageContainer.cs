/*
 * Declares a container of ViewGroup pages with a page count and a settable current index.
 */
using System;
using Android.OS;
using Android.Util;
using Android.Locations;
using Android.App;
using Android.Net;
using Pelvedor.DataModel;
using Uri = Android.Net.Uri;

namespace A
{
	#region interface
	internal interface IPageContainer
	{
		int PageCount { get; }
		int CurrentIndex { get; set; }
		/// <summary>
		/// Both parameters are optional: page defaults to null and index to -1.
		/// </summary>
		Android.Views.ViewGroup AddPage(Android.Views.ViewGroup page = null, int index = -1);

		Android.Views.ViewGroup GetPage(int index);

		Android.Views.ViewGroup RemovePage(int index);

		System.Collections.Generic.List<Android.Views.ViewGroup> GetPagesFrom(int index);
	} 
	#endregion
}
