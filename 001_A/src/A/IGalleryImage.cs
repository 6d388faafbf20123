namespace A
{
    [Pelvedor.Preserve(AllMembers = true)]
    internal interface IGalleryImage
    {
        /// <summary>
        /// The full size image, as opposed to the thumbnail.
        /// </summary>
        string ImageUrl { get; set; }
        // The thumbnail of the image
        string ThumbUrl { get; set; }
        // The caption on the image
        string Caption { get; set; }

        /// <summary>
        /// Identifier used to tell images apart inside the gallery.
        /// </summary>
        string InternalGuid { get; set; }
    }
}
