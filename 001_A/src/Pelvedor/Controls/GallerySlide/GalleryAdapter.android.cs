/*
 * Feeds a Gallery an endless strip of image views that cycles through the given content list.
 * Count reports int.MaxValue, and GetView maps each position onto the list with a modulo. Each
 * call builds a new view whose image comes from the item's Url or, when that is empty, from its
 * image id.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Pelvedor.Helpers;
using Pelvedor.Services;

namespace Pelvedor.Controls.GallerySlide;

internal class GalleryAdapter : BaseAdapter
{
	IList<CMSListContent> elements;
	int galleryItemBackground;
	KnownPhotoSources source;
	/// <summary>
	/// The context is held in a GenericWeakReference, and the setter reuses the existing wrapper
	/// instead of making a new one.
	/// </summary>
	GenericWeakReference<Context> _context;
	internal Context context
	{
		get
		{
			if (_context != null)
			{
				return _context.TypedTarget;
			}
			return null;
		}
		set
		{
			if (_context == null)
			{
				_context = new GenericWeakReference<Context>(value);
			}
			else
			{
				_context.TypedTarget = value;
			}
		}
	}

	public GalleryAdapter(Context context, IList<CMSListContent> elements)
	{
		this.elements = elements;
		this.context = context;

		// Reads the item background resource from the GalleryTheme styleable once. The result is 0
		// when the theme does not set it, and the typed array is recycled right after.
		var styledAttributes = this.context.ObtainStyledAttributes(0, Resource.Styleable.GalleryTheme);
		galleryItemBackground = styledAttributes.GetResourceId(0, 0);
		styledAttributes.Recycle();
	}

	public override int Count
	{
		get
		{
			return int.MaxValue;
		}
	}

	public override Java.Lang.Object GetItem(int position)
	{
		return position;
	}

	public override long GetItemId(int position)
	{
		return position;
	}

	public override View GetView(int position, View convertView, ViewGroup parent)
	{
		var pos = 0;

		if (elements.Count > 0)
		{
			// Example: with 4 elements, position 9 maps to 9 % 4 = 1. An empty list keeps pos at
			// 0, and the view gets no image.
			pos = position % elements.Count;
		}

		// convertView is ignored, so every call creates a new view.
		DWImageView imageView = new DWImageView(context);

		imageView.LayoutParameters = new Gallery.LayoutParams(180, 150);

		if (elements.Count > 0)
		{
			// Url bindable present, use this, otherwise use Image bindable
			string imageUrl = string.IsNullOrEmpty(elements[pos].Url)
				? AppData.GetImageUrl(elements[pos].ImageId)
				: elements[pos].Url;

			imageView.ImageUrl = imageUrl;
		}

		imageView.SetScaleType(ImageView.ScaleType.CenterInside);
		imageView.SetBackgroundDrawable(ImageHandler.GetResourceDrawable(galleryItemBackground));

		return imageView;

	}


}
