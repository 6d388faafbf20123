/*
 * Models an attachment's media list and text fields and derives an image URL from the first medium
 * only. GetBigImage picks the photo image that FindImageOfSize returns for a 200x200 target and
 * rewrites its src by fixed substring swaps. GetImage falls back to the medium's own src when no
 * big image comes back, such as when the photo is null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using A;

namespace FacebookModel
{
    [Foundation.Preserve(AllMembers = true)]
    sealed class Attachment
    {
        public List<Medium> media { get; set; }

        public String name { get; set; }

        public String href { get; set; }
        public String caption { get; set; }
        public String description { get; set; }
        public String fb_object_type { get; set; }

        public string GetBigImage
        {
            get
            {
                if (media == null || media.Count == 0)
                    return null;


				var mi = media[0];
				if (mi.photo == null)
					return null;

				// With no image list, only a medium whose type equals the fixed marker and has a
				// non-empty src returns early; every other case reaches FindImageOfSize with a
				// null list.
				if (mi.photo.images == null)
				{
					if (mi.type == XRC.A(85553))
						if (!String.IsNullOrEmpty(mi.src))
							return mi.src.Replace(XRC.A(132715), XRC.A(132728));
				}

				var im = Image.FindImageOfSize(mi.photo.images, new System.Drawing.Size(200, 200));

				// The swaps are tried in order and only the first marker found is replaced; a src
				// matching none, or an empty src, falls through to source.
				if (im != null && !String.IsNullOrEmpty(im.src)) 
                {
                    if (im.src.Contains(XRC.A(413915)))
                        return im.src.Replace(XRC.A(413915), XRC.A(413950));

                    if (im.src.Contains(XRC.A(413981)))
                        return im.src.Replace(XRC.A(413981), XRC.A(413950));

                    if (im.src.Contains(XRC.A(414012)))
                        return im.src.Replace(XRC.A(414012), XRC.A(414047));

                    if (im.src.Contains(XRC.A(414078)))
                        return im.src.Replace(XRC.A(414078), XRC.A(414047));

                }

				if (im != null)
					return im.source;

				return null;
            }
        }

        public string GetImage
        {
            get
            {
                if (media == null || media.Count == 0)
                    return null;


                var checkbig = GetBigImage;

				return checkbig ?? media[0].src;
            }
        }
    }
}
