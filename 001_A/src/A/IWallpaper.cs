/*
 * Declares a read-only wallpaper item with id, texts, image, an optional date, URL and author,
 * plus a keyed content lookup.
 */
using System;
using Pelvedor;
using Pelvedor.DataModel;

namespace A
{
	#region Interface
	internal interface IWallpaper
		{
			Guid Id { get; }
			
			string Title { get; }
			
			string Image { get; }

			string Description { get; }

			DateTime? Date { get; }

			string Url { get; }

			string Author { get; }

			CMSListContent GetContent(string key);
		}
	#endregion
}
