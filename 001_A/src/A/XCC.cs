using System;
using System.Collections.Generic;
namespace A {
	/// <summary>
	/// Filter is a predicate over content items. IsFiltered reports whether it applies.
	/// </summary>
	internal interface IListFilter {

		Func<Pelvedor.CMSListContent, bool> Filter{get;}
		bool IsFiltered{get;}

		OOY ListDefinition{get;}
	}

	/// <summary>
	/// The attribute is applied with AllMembers set.
	/// </summary>
	[EPO(AllMembers = true)]
	internal interface IGalleryImage
	{
		string ImageUrl{get;set;}

		string ThumbUrl{get;set;}

		string Caption{get;set;}

		/// <summary>
		/// Held as a string rather than a Guid.
		/// </summary>
		string InternalGuid{get;set;}
	}

	/// <summary>
	/// The attribute is applied with AllMembers set. TImage must implement IGalleryImage.
	/// </summary>
	[EPO(AllMembers = true)]
	internal interface IGallerySource<TImage>
	where TImage : IGalleryImage {

		List<TImage> Images{get;}
		void Refresh();
		/// <summary>
		/// Updated and Failed report the outcome of Refresh.
		/// </summary>
		event AEY Updated;
		event RefreshFailedHandler Failed;
	}

	internal enum ItemKind : int {
		Value0 = 0, Value1 = 1, Value2 = 2, Value3 = 3, Value4 = 4, Value5 = 5, Value6 = 6, Value7 = 7
	}
}
