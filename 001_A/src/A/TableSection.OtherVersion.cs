/*
 * Named group of Android TableRow views; the parameterless constructor uses an empty title, and
 * each instance starts with its own empty row list.
 */
using System.Collections.Generic;
using Android.Widget;

namespace A
{
    sealed class TableSection
    {
        public TableSection() : this("") { }
        public TableSection(string title)
        {
            Title = title;
            Rows = new List<TableRow>();
        }
        public string Title { get; set; }
        public List<TableRow> Rows { get; set; }
    }
}
