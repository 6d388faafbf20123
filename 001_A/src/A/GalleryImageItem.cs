using Android.Runtime;
using Android.Util;
using System;

namespace A
{
    [Preserve(AllMembers = true)]
    internal sealed class GalleryImageItem : Pelvedor.IPhoto
    {
        string imageUrl;
        string thumbUrl;
        string caption;
        string internalGuid;

        /// <summary>
        /// Gets or sets the image URL.
        /// </summary>
        /// <value>The image URL.</value>
        public string ImageUrl { get { return this.imageUrl; } set { this.imageUrl = value; } }

        /// <summary>
        /// Gets or sets the thumb URL.
        /// </summary>
        /// <value>The thumb URL.</value>
        public string ThumbUrl { get { return this.thumbUrl; } set { this.thumbUrl = value; } }

        /// <summary>
        /// Gets or sets the caption.
        /// </summary>
        /// <value>The caption.</value>
        public string Caption { get { return this.caption; } set { this.caption = value; } }

        public string InternalGuid { get { return this.internalGuid; } set { this.internalGuid = value; } }

        /// <summary>
        /// Reads one gallery entry from its XML element. A failure while reading is logged as an error
        /// and never thrown, so a half-read entry can still be built.
        /// </summary>
        public GalleryImageItem(System.Xml.Linq.XElement param)
        {
            // Set before the try block, so every instance gets its own id even when reading the
            // XML fails.
            this.InternalGuid = System.Guid.NewGuid().ToString();
            try
            {
                this.Caption = Pelvedor.XmlHelper.GetAttributeValue(param, OYF.C(16334), "", true);
                // Each level is checked for null before going deeper. A missing element or
                // attribute leaves ThumbUrl null instead of throwing.
                if (param.Element(OYF.C(130997)) != null)
                {
                    if (param.Element(OYF.C(130997)).Element(OYF.C(131020)) != null)
                        if (param.Element(OYF.C(130997)).Element(OYF.C(131020)).Attribute(OYF.C(29985)) != null)
                        {
                            this.ThumbUrl = param.Element(OYF.C(130997)).Element(OYF.C(131020)).Attribute(OYF.C(29985)).Value;
                        }
                }
                // If this element or attribute is missing, ImageUrl stays null; only Caption gets
                // the "" default.
                if (param.Element(OYF.C(26060)) != null)
                    if (param.Element(OYF.C(26060)).Attribute(OYF.C(131051)) != null)
                    {
                        this.ImageUrl = param.Element(OYF.C(26060)).Attribute(OYF.C(131051)).Value;
                    }

            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

    }
}
