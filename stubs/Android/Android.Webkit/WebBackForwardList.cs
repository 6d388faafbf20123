// Stand-in for Mono.Android's Android.Webkit.WebBackForwardList: the pages of a WebView, and which is current.
using System.Collections.Generic;

namespace Android.Webkit
{
	public partial class WebBackForwardList : Java.Lang.Object
	{
		readonly List<WebHistoryItem> items = new List<WebHistoryItem>();

		internal WebBackForwardList()
		{
			CurrentIndex = -1;
		}

		public int CurrentIndex { get; internal set; }

		public int Size
		{
			get { return items.Count; }
		}

		public WebHistoryItem CurrentItem
		{
			get { return GetItemAtIndex(CurrentIndex); }
		}

		public WebHistoryItem GetItemAtIndex(int index)
		{
			return index >= 0 && index < items.Count ? items[index] : null;
		}

		// A new page drops the pages after the current one.
		internal void Push(WebHistoryItem item)
		{
			if (CurrentIndex + 1 < items.Count)
				items.RemoveRange(CurrentIndex + 1, items.Count - CurrentIndex - 1);
			items.Add(item);
			CurrentIndex = items.Count - 1;
		}

		internal void ClearAllButCurrent()
		{
			WebHistoryItem current = CurrentItem;
			items.Clear();
			if (current != null)
				items.Add(current);
			CurrentIndex = items.Count - 1;
		}

		internal WebBackForwardList Copy()
		{
			WebBackForwardList copy = new WebBackForwardList();
			copy.items.AddRange(items);
			copy.CurrentIndex = CurrentIndex;
			return copy;
		}
	}
}
