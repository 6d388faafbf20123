using System;
namespace A {
	/// <summary>
	/// The exception is passed as object.
	/// </summary>
	internal delegate void FailureHandler(object exceptionObject);

	internal interface IApplicationInfoReceiver {
		void Apply(Pelvedor.ApplicationInfo info);
		void Reset();
	}

	/// <summary>
	/// The handler receives only the sender, with no event-args object.
	/// </summary>
	internal delegate void UpdateHandler(AUO sender);

	/// <summary>
	/// The values start at 1, so default(PriorityLevel) is 0 and matches no named level.
	/// </summary>
	internal enum PriorityLevel : int {
		Low = 1, Normal = 2, High = 3
	}

	internal enum SwitchState : int {
		Off = 0, On = 1
	}

	internal enum SelectionMode : int {
		Single = 0, Multiple = 1
	}

	internal interface IEventWiring {
		void DoUnwireEvents();
	}

	internal enum ViewKind : int {
		Value0 = 0, Value1 = 1, Value2 = 2, Value3 = 3, Value4 = 4, Value5 = 5
	}

	/// <summary>
	/// Implementers should raise Activated when Activate succeeds, so that IsActive reflects the
	/// new state.
	/// </summary>
	internal interface IActivatable {
		event EventHandler Activated;
		bool IsActive{get;}
		void Activate();
	}

	internal enum ContentState : int {
		Value0 = 0, Value1 = 1, Value2 = 2, Value3 = 3
	}

	/// <summary>
	/// Most members are addressed by an item index, while Select is addressed by a string key.
	/// </summary>
	internal interface IMenuControl {
		void SetColor(int index, BYY color);
		void SetImages(int index, object[] images);
		void Configure();
		void Refresh();
		void Select(string key);
		void ConfigureItem(int index);
		void NotifyParent(int index);
	}

	internal interface ISenderHolder {
		ASY Sender{get;set;}
	}

	/// <summary>
	/// Join and Append both take and return T, which lets calls be chained. Position and Count are
	/// read-only.
	/// </summary>
	internal interface IChain<T> {
		T Join(T item);
		T Append(T item);
		T Current{get;set;}
		int Count{get;}
		int Position{get;}
		void Complete();
	}

	/// <summary>
	/// Check IsAvailable, or CanShare, CanLike and CanComment, before calling the matching
	/// operation.
	/// </summary>
	internal interface IShareService {

		string Name{get;}
		bool IsAvailable{get;}
		bool IsLoggedIn{ get; }
		bool CanPost{ get; }

		void Share(string text);
		void Share(string text, string title);
		void Share(string text, Uri link);
		void Share(string text, string title, string imageUrl);
		void Share(string text, Uri link, string title);
		bool CanShare();
		/// <summary>
		/// Like and Comment report their result through the completed callback rather than a return
		/// value.
		/// </summary>
		void Like(OOY list, EventHandler<YLO> completed);
		void Like(Pelvedor.CMSListContent content, EventHandler<YLO> completed);
		void Like(HPY page, EventHandler<YLO> completed);
		bool CanLike();
		void Comment(OOY list, string comment, EventHandler<YLO> completed);
		void Comment(Pelvedor.CMSListContent content, string comment, EventHandler<YLO> completed);
		void Comment(HPY page, string comment, EventHandler<YLO> completed);
		bool CanComment();
	}
}
