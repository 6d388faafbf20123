/*
 * Holds one image entry as an image URL, a thumbnail URL, a caption and an identifier string,
 * built from explicit strings or from a CMSListContent item.
 */
using System;
using System.Diagnostics;
using Pelvedor;

namespace A
{
	[MDF (
		AllMembers = true
	), DebuggerDisplay ("InternalGuid: {InternalGuid}")]
	sealed class QNL	: NNL
	{
		/// <summary>
		/// Both other constructors chain here, so every instance starts with a fresh GUID string,
		/// which the public setter can later replace.
		/// </summary>
		public QNL () => InternalGuid = Guid.NewGuid ().ToString ();

		public QNL (string imageUrl, string thumbUrl = "", string caption = "")	:this()
		{
			ImageUrl = imageUrl;
			ThumbUrl = thumbUrl;
			Caption  = CKL.C (caption);
		}

		public QNL (CMSListContent cmsContent)	:this()
		{
			// If necessary, generate the Image or Thumbnail URL
			var url = !string.IsNullOrEmpty (cmsContent.Url) ? cmsContent.Url : AVL.D (cmsContent.ImageId, -1, default (Guid?), false);

			// Image and thumbnail share one URL: the item's Url when it is non-empty, otherwise
			// the result of AVL.D on its ImageId.
			ImageUrl = url;
			ThumbUrl = url;
			// A null Name becomes an empty string before it reaches CKL.C.
			Caption  = CKL.C (cmsContent.Name ?? string.Empty);
		}

		string imageUrl;
		string thumbUrl;
		string caption;
		string internalGuid;

		public string ImageUrl
		{
			get { return imageUrl;      }
			set { imageUrl = value; }
		}
		public string ThumbUrl
		{
			get { return thumbUrl;      }
			set { thumbUrl = value; }
		}
		public string Caption
		{
			get { return caption;      }
			set { caption = value; }
		}

		public string InternalGuid
		{
			get { return internalGuid;      }
			set { internalGuid = value; }
		}
	}
}
