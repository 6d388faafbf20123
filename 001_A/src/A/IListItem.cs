using Pelvedor.DataModel;

namespace A
{
	/// <summary>
	/// All items used in IItemList ListView Pattern require a minimum set of values
	/// </summary>
	[JZH(AllMembers=true)]
	internal interface IListItem
	{
		/// <summary>
		/// ImageUrl and ThumbUrl are kept separate so lists can show a small image while a detail
		/// view uses the full one.
		/// </summary>
		string ImageUrl { get; set; }
		string ThumbUrl { get; set; }
		string Caption { get; set; }

		/// <summary>
		/// An identifier kept as a string rather than a Guid.
		/// </summary>
		string InternalGuid { get; set; }
	}
}
