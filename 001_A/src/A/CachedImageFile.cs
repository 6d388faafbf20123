/*
 * Builds a data request for an image id, taking its URL from AppData and naming the file after the
 * id plus a suffix.
 */
using System;
using Pelvedor;

namespace A
{
    internal sealed class CachedImageFile : Pelvedor.InternalDataRequest
    {
        public CachedImageFile(Guid id) : this(id.ToString())
        {
        }

        public CachedImageFile(string id) : base(id, AppData.GetImageDownloadURL(id, 0, default(Guid?)), id + BWU.J(119842), "")
        {
        }
    }
}
