/*
 * Builds an image request keyed by the id, downloading to "id.png".
 */
using System;

namespace Pelvedor
{
    class ImageDataRequest : InternalDataRequest
    {
        public ImageDataRequest(Guid guid) : this(guid.ToString())
        {
        }

        public ImageDataRequest(string guid) : base(guid, AppData.GetImageDownloadURL(guid), guid + ".png")
        {
        }
    }
}
