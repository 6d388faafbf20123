/*
 * Carries the list content selected before and after a selection change. The constructor checks
 * both through ThrowIfNull before storing them.
 */
using System;

namespace Pelvedor
{
    sealed class CMSListSelectionChangedEventArgs : EventArgs
    {
        private CMSListContent _oldCMSListContentItem;
        private CMSListContent _newCMSListContentItem;

        public CMSListSelectionChangedEventArgs(CMSListContent oldCMSListContentItem, CMSListContent newCMSListContentItem)
        {
            ExceptionManager.ThrowIfNull("oldCMSListContentItem", oldCMSListContentItem);
            ExceptionManager.ThrowIfNull("newCMSListContentItem", newCMSListContentItem);
            this.OldCMSListContentItem = oldCMSListContentItem;
            this.NewCMSListContentItem = newCMSListContentItem;
        }

        /// <summary>
        /// The setters are private and used only by the constructor, so both values stay as passed
        /// in for the object's lifetime.
        /// </summary>
        internal CMSListContent OldCMSListContentItem
        {
            get { return this._oldCMSListContentItem; }
            private set { this._oldCMSListContentItem = value; }
        }

        internal CMSListContent NewCMSListContentItem
        {
            get { return this._newCMSListContentItem; }
            private set { this._newCMSListContentItem = value; }
        }
    }
}
