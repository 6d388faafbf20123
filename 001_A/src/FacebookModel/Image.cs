using System.Collections.Generic;
using Foundation;

namespace FacebookModel
{
    /// <summary>
    /// One rendition of a photo; "source" in Graph answers, "src" in older attachment answers.
    /// </summary>
    [Preserve (AllMembers = true)]
    [System.Reflection.Obfuscation(Exclude = true)]
    class Image
    {
        public int height { get; set; }
        public int width { get; set; }
        public string source { get; set; }
        public string src { get; set; }

        /// <summary>
        /// The smallest rendition that covers the size in both directions, or the largest one when
        /// none does; null for a missing or empty list.
        /// </summary>
        internal static Image FindImageOfSize(List<Image> images, System.Drawing.Size size)
        {
            if (images == null || images.Count == 0)
                return null;

            Image best = null;
            Image largest = null;
            foreach (var image in images)
            {
                if (image == null)
                    continue;
                if (largest == null || image.width * image.height > largest.width * largest.height)
                    largest = image;
                if (image.width >= size.Width && image.height >= size.Height &&
                    (best == null || image.width * image.height < best.width * best.height))
                    best = image;
            }
            return best ?? largest;
        }
    }
}
