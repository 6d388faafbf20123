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




	internal enum ViewKind : int {
		Value0 = 0, Value1 = 1, Value2 = 2, Value3 = 3, Value4 = 4, Value5 = 5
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

}
