/*
 * Declares a delegate that turns a fallback result and a cache request into a result, and a
 * read-only contract for list items.
 */
namespace A {
	using System;
	using System.Collections.Generic;
	internal delegate TResult RequestResultSelector<TId, TResult>(TResult fallback, global::Pelvedor.ICacheRequest<TId> request);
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
		/// <summary>
		/// Looks up content by key; what an unknown key returns depends on each implementation.
		/// </summary>
		Pelvedor.CMSListContent GetContent(string key);
	}
}
