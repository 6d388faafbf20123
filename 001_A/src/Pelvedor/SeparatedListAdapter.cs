using Android.Content;
using Android.Views;
using Android.Widget;
using Pelvedor.Components.Adapters;

namespace Pelvedor
{
	/// <summary>
	/// The list screens' sectioned adapter (a header row per group, then the group's rows) under its older name:
	/// the same constructor (context, header layout, header view callback, header text view id), AddSection and Clear.
	/// Its headers span the list that shows them, the container that SectionsAdapter's other owners set themselves.
	/// </summary>
	internal class SeparatedListAdapter : SectionsAdapter
	{
		public SeparatedListAdapter(Context context, int resHeader, GetHeaderViewDelegate createHeaderHandler = null, int textViewResourceId = Resource.Id.SeparatorTitleId)
			: base(context, resHeader, createHeaderHandler, textViewResourceId)
		{
		}

		// The third argument is the older class's view type of the section's rows (its callers pass 1); they are
		// SectionsAdapter's content, not its type 1 (Empty, the padding cells that IsEnabled reports not clickable).
		public new void AddSection(string section, IAdapter adapter, int viewType = 1)
		{
			base.AddSection(section, adapter);
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			Container = Container ?? parent;
			return base.GetView(position, convertView, parent);
		}
	}
}
