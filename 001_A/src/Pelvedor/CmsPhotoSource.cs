using System.Collections.Generic;
using System.Linq;

namespace Pelvedor
{
    [AHE(AllMembers = true)]
    internal sealed class CmsPhotoSource : FTL<RTL>
    {
        public CmsPhotoSource()
        {

        }

        /// <summary>
        /// Null content leaves an empty list.
        /// </summary>
        public CmsPhotoSource(ZHL content)
        {
            items = new List<RTL>();
            if (content != null)
            {
                lock (this.syncRoot)
                {
                    // All stops at the first false; AddItem always returns true, so every item is
                    // added.
                    bool newContentDetected = content.All(this.AddItem);
                }
            }
        }

        public event IUL HJE;

        public event MUL EJE;

        /// <summary>
        /// The lock only guards reading the reference; callers get the live list, not a copy.
        /// </summary>
        public System.Collections.Generic.List<RTL> DSL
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
            this.items.Add(new JTL(TFL.VE(item.ImageId, -1, null, false), TFL.VE(item.ImageId, -1, null, false), LBL.Y(item.Name)));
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

        private System.Collections.Generic.List<RTL> items;

        private object syncRoot = new object();
    }
}
