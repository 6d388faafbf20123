using System.Collections.Generic;
using System.Linq;

namespace Pelvedor.DataModel {
    /// <summary>
    /// The image lists of an app: entries that link an image id to other images, each placed by its Order.
    /// </summary>
    class ImageList : List<ImageListItem> {
        public ImageList (IEnumerable<ImageListItem> items)
            : base (items ?? Enumerable.Empty<ImageListItem> ())
        {
        }
    }
}
