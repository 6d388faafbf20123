/*
 * Holds a page's display state: the PageSettings reference passed in at construction, plus a zoom
 * mode, a zoom factor and column counts for phone and tablet layouts, all as plain mutable
 * properties with no checks.
 */
using Pelvedor.Serialization.Json;
using Pelvedor.Types;

namespace Pelvedor.Controls.Page
{
    internal sealed class PageAppearance
    {
        private PageSettings settings;

        private PageZoomMode zoomMode;

        private float zoomFactor;

        private float phoneColumns;

        private float tabletColumns;

        /// <summary>
        /// Both column counts start at 1, while ZoomMode and ZoomFactor keep their type defaults
        /// (the enum's zero value and 0f) until assigned.
        /// </summary>
        public PageAppearance(PageSettings settings)
        {
            this.PhoneColumns = 1f;
            this.TabletColumns = 1f;
            this.Settings = settings;
        }

        public PageSettings Settings
        {
            get
            {
                return this.settings;
            }
            // The setter is private, so Settings keeps the reference given to the constructor,
            // null included.
            private set
            {
                this.settings = value;
            }
        }

        public PageZoomMode ZoomMode
        {
            get
            {
                return this.zoomMode;
            }
            set
            {
                this.zoomMode = value;
            }
        }

        public float ZoomFactor
        {
            get
            {
                return this.zoomFactor;
            }
            set
            {
                this.zoomFactor = value;
            }
        }

        /// <summary>
        /// Being a float, a fractional or non-positive count is stored exactly as given.
        /// </summary>
        public float PhoneColumns
        {
            get
            {
                return this.phoneColumns;
            }
            set
            {
                this.phoneColumns = value;
            }
        }

        public float TabletColumns
        {
            get
            {
                return this.tabletColumns;
            }
            set
            {
                this.tabletColumns = value;
            }
        }
    }
}
