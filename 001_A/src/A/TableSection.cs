/*
 * Holds a title backed by the title field and a list of TableRow views; the parameterless
 * constructor passes an empty title, and each instance gets a new empty list.
 */
using global::Android.Widget;
using System.Collections.Generic;

namespace A
{
	internal sealed class TableSection
	{
		public TableSection() : this("")
		{
		}

		public TableSection(string title)
		{
			this.Title = title;
			this.Rows = new List<TableRow>();
		}

		string title;

		public string Title
		{
			get
			{
				return this.title;
			}

			set
			{
				this.title = value;
			}
		}
		public List<TableRow> Rows
		{
			get; set;
		}
	}
}
