namespace A {
	using System;
	using System.Collections.Generic;
	/// <summary>
	/// Receives the value to use when the request gives no better result, so a selector can return
	/// it unchanged.
	/// </summary>
	internal delegate TResult RequestResultSelector<TId, TResult>(TResult fallback, IDownloadRequest<TId> request);
	internal interface IDownloadRequest<T0> {
		T0 ID {
			get;
			set;
		}
		object Result {
			get;
			set;
		}
		string URL {
			get;
			set;
		}
		string OutputPath {
			get;
			set;
		}
		string FallBackOutputPath {
			get;
			set;
		}
		bool SaveEncrypted {
			get;
			set;
		}
		string EncryptionToken {
			get;
			set;
		}
		/// <summary>
		/// Follow-up request chained after this one; null means the chain ends here.
		/// </summary>
		IDownloadRequest<T0> ContinueWith {
			get;
			set;
		}
		Dictionary<string, object> Arguments {
			get;
			set;
		}
		System.Net.WebHeaderCollection WebHeaderCollection {
			get;
			set;
		}
		/// <summary>
		/// Complete and Fail are the two ways a request ends.
		/// </summary>
		void Complete();
		void Fail(Exception exception);
		/// <summary>
		/// Both lookups return the given fallback rather than failing when the key is absent.
		/// </summary>
		bool GetFlag(string key, bool fallbackValue);
		TValue GetArgument<TValue>(string key, TValue fallbackValue);
	}
	internal interface ICmsListItem {
		Guid Id {
			get;
		}
		string Title {
			get;
		}
		string Image {
			get;
		}
		string Description {
			get;
		}
		DateTime? Date {
			get;
		}
		string Category {
			get;
		}
		string Link {
			get;
		}
		Pelvedor.CMSListContent GetContent(string key);
	}
}
