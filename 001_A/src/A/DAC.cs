using System;
using System.Collections.Generic;
namespace A {

	/// <summary>
	/// Changed is raised with WZY args. Current exposes the content item in focus.
	/// </summary>
	internal interface IContentRepository {
		Pelvedor.CMSListContent Current{ get; }
		event EventHandler<WZY> Changed;

		List<Pelvedor.CMSListContent> GetChildren(XLO field, Pelvedor.CMSListContent parent);

		OOY GetListDefinition(Guid id);
		/// <summary>
		/// Every generic member is constrained to Pelvedor.DataModel.AMObject types.
		/// </summary>
		List<TLO> GetItems<T>(BPY<T> index) where T : Pelvedor.DataModel.AMObject;
		HLO GetIndex<T>(BPY<T> index) where T : Pelvedor.DataModel.AMObject;

		/// <summary>
		/// The value is resolved by a string path against the given content item.
		/// </summary>
		object GetValue(string path, Pelvedor.CMSListContent content);
		bool Contains(object item);
		/// <summary>
		/// These field collections are ReadOnlyCollection, so callers cannot add or remove fields
		/// through them.
		/// </summary>
		System.Collections.ObjectModel.ReadOnlyCollection<XLO> GetFields(OOY list);
		System.Collections.ObjectModel.ReadOnlyCollection<XLO> GetFields<T>(
		BPY<T> index) where T : Pelvedor.DataModel.AMObject;
		System.Collections.ObjectModel.ReadOnlyCollection<XLO> GetVisibleFields(OOY list);

		System.Collections.ObjectModel.ReadOnlyCollection<XLO> GetVisibleFields<T>(
		BPY<T> index) where T : Pelvedor.DataModel.AMObject;
		/// <summary>
		/// Reload is offered for a whole list definition or for a single content item.
		/// </summary>
		void Reload(OOY list);
		void Reload(Pelvedor.CMSListContent content);
	}

	internal enum ScopeKind : int {
		Value0 = 0, Value1 = 1, Value2 = 2, Value3 = 3
	}

	internal delegate string FieldFormatter(object fieldValue);

	/// <summary>
	/// The attribute is applied with AllMembers set, so it covers every member of this interface.
	/// </summary>
	[RPO(AllMembers = true)]
	internal interface ITweet {
		long Id{get;}
		string Text{get;}
		string UserName{get;}
		string ScreenName{get;}
		string ProfileImageUrl{get;}
		/// <summary>
		/// FormattedText and IsExpanded are the only settable members, so display state can change
		/// while the tweet data stays fixed.
		/// </summary>
		string FormattedText{get;set;}
		string Source{get;}
		DateTime CreatedAt{get;}
		bool IsExpanded{get;set;}
		bool HasMedia{get;}
		Pelvedor.TwitterEntity Entities{get;}
		Pelvedor.TwitterExtendedEntity ExtendedEntities{get;}
		bool IsRetweet{get;}
		string RetweeterUserName{get;}
		string PermaLink{get;}
	}
}
