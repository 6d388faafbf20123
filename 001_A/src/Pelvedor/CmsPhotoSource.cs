/*
 * Turns a CMS list into a list of photos and exposes events for updates and failures. The list is
 * filled once, under syncRoot, in the constructor. RN and RaiseFailed only forward to whichever
 * handlers are attached, and do nothing when none are.
 */
using System.Collections.Generic;
using System.Linq;

namespace Pelvedor
{
    [Pelvedor.Preserve(AllMembers = true)]
    internal sealed class CmsPhotoSource : A.FTL<IPhoto>
    {
        public CmsPhotoSource()
        {

        }

        public CmsPhotoSource(CMSList content)
        {
            items = new List<IPhoto>();
            if (content != null)
            {
                lock (this.syncRoot)
                {
                    // AddItem always returns true, so All never stops early and every content item
                    // is added.
                    bool newContentDetected = content.All(this.AddItem);
                }
            }
        }

        public event PhotoSourceUpdatedEventHandler HJE;

        public event Pelvedor.DataSourceUpdateFailedEventHandler EJE;

        /// <summary>
        /// The lock guards only the read of the reference; callers get the live list itself, not a
        /// copy.
        /// </summary>
        public System.Collections.Generic.List<IPhoto> DSL
        {
            get
            {
                lock (this.syncRoot)
                {
                    return this.items;
                }
            }
        }

        private bool AddItem(Pelvedor.CMSListContent item)
        {
            // Full image and thumbnail get the same URL built from ImageId, and the caption is the
            // HTML-decoded item name.
            this.items.Add(new JTL(AppData.GetImageUrl(item.ImageId, -1, null, false), AppData.GetImageUrl(item.ImageId, -1, null, false), DataExtensions.HtmlDecode(item.Name)));
            return true;
        }

        public void RN()
        {
            if (this.HJE != null)
            {
                this.HJE();
            }
        }

        private void RaiseFailed(object error)
        {
            if (this.EJE != null)
            {
                this.EJE(error);
            }
        }

        private System.Collections.Generic.List<IPhoto> items;

        private object syncRoot = new object();
    }
}
