/*
 * Defines two AMObject data types: ImageListItem pairs an image key with another image id and an
 * order, and ImageMetaData flags whether colour can change.
 */
using System;
using System.Diagnostics;

namespace Pelvedor.DataModel {
    [Serializable]
    [DebuggerDisplay ("[{Id}]")]
    class ImageListItem : AMObject {
        internal Guid ImageIdKey { get; set; }
        internal Guid OtherImageId { get; set; }
        internal int Order { get; set; }
    }

    [DebuggerDisplay ("ImageMetaData[{Id}]{CanChangeColor}")]
    class ImageMetaData : AMObject {
        public bool CanChangeColor { get; set; }
    }
}
