/*
 * Mutable holder for column layout, with a Pelvedor.DWGuiZoomMode fixed at construction plus a
 * zoom mode, a zoom factor and separate column counts for phones and tablets that any holder can
 * change later.
 */
namespace A
{
	using Android.Graphics;

	internal sealed class ColumnLayoutSettings
	{
	    private Pelvedor.DWGuiZoomMode settings;
        private Pelvedor.ZoomMode zoomMode;
        private float zoomFactor;
        private float phoneColumns;
        private float tabletColumns;

		/// <summary>
		/// Both column counts start at 1.0, while ZoomMode and ZoomFactor keep their type defaults,
		/// so the factor reads 0 until a caller sets it.
		/// </summary>
		public ColumnLayoutSettings(
            Pelvedor.DWGuiZoomMode settings
			)
		{
		  this.PhoneColumns  = 1.0f;
		  this.TabletColumns = 1.0f;
		  this.Settings      = settings;
		}

		public Pelvedor.DWGuiZoomMode Settings
		{
			get {
                return this.settings;
            }
			private set {
                this.settings = value;
            }
		}

		public Pelvedor.ZoomMode ZoomMode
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
