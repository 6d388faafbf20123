/*
 * Holds a title and a list of Android table rows. The parameterless constructor uses an empty
 * title, and the rows always start as a new empty list. Neither setter checks its value.
 */
using System.Collections.Generic;
using Pelvedor;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace A
{
	internal sealed class ETC
	{
		private string title;

		private List<TableRow> rows;

		public ETC() : this ("")
		{
		}

		public ETC(string title)
		{
			Title = title;
			Rows = new List<TableRow> ();
		}

		public string Title  {
			get {
				return this.title;
			}

			set {
				this.title = value;
			}
		}

		public List<TableRow> Rows  {
			get {
				return rows;
			}

			set {
				rows = value;
			}
		}
	}
}
