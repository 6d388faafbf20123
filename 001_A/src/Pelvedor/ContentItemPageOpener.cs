/*
 * Refreshes a content list view when a list item is opened or closed, passing along whether it was
 * an open. Items that are not CMSListContent, or a missing list or view, cause nothing to happen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;

namespace Pelvedor
{
	internal sealed class ContentItemPageOpener : StatefulPageOpener
	{
		private CMSListView _list;
		private IContentListView _view;

		public ContentItemPageOpener(CMSListView list, IContentListView view)
			: base(null)
		{
			_list = list;
			_view = view;
		}
		private void DoContentItemOpen(CMSListContent item, bool doOpen)
		{
			if (_list != null)
			{
				if (_view != null)
				{
					var repeater = ListRepeater.Create(_list, true, null);
					var value = _list["Filter"];
					if (!string.IsNullOrWhiteSpace(value))
					{
						var filterParser = value;
						// A filter containing <#item is first expanded against the chosen item. It
						// is then parsed as an expression that keeps only matching entries, while
						// a blank filter passes every entry.
						if (value.Contains("<#item"))
							filterParser = new ListDesignParser(value).Parse(item);
						var repeated = repeater.Where(new FilterExpressionParser(repeater).Parse(filterParser).IsMatch);
						_view.RefreshList(repeated.ToList(), doOpen, _list.PageID);
						return;
					}
					_view.RefreshList((List<CMSListContent>)repeater, doOpen, _list.PageID);
				}
			}
		}

		public override void OnClose(object item)
		{
			if (item is CMSListContent)
				DoContentItemOpen(item as CMSListContent, false);
		}

		public override void OnOpen(object item)
		{
			if (item is CMSListContent)
				DoContentItemOpen(item as CMSListContent, true);
		}
	}
}
