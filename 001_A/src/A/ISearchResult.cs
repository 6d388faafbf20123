/*
 * Declares a mutable search result with id, int type, title, date, summary and URL. Parse builds
 * an ISearchResult from an XElement.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;

using Pelvedor;
using Pelvedor.DataModel;
using A;

namespace A
{
	#region interface
	internal interface ISearchResult
		{
			string Id { get; set; }


			int SearchType { get; set; }


			string Title { get; set; }


			System.DateTime Date { get; set; }


			string Summary { get; set; }


			string Url { get; set; }


			ISearchResult Parse(System.Xml.Linq.XElement element);
		} 
	#endregion
}
