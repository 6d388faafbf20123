/*
 * Holds a TOE settings object together with a zoom mode, a zoom factor and phone and tablet column
 * counts; the settings can only be set through the constructor.
 */
namespace Pelvedor
{
	internal sealed class POE
	{
		private TOE settings;

		private HOE zoomMode;

		private float zoomFactor;

		private float phoneColumns;

		private float tabletColumns;

		public TOE Settings
		{
			get
			{
				return this.settings;
			}
			private set
			{
				this.settings = value;
			}
		}

		public HOE ZoomMode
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

		public POE(TOE settings)
		{
			// Both column counts start at 1, while the zoom factor stays 0 and the zoom mode stays
			// at its default until set.
			this.PhoneColumns = (this.TabletColumns = 1f);
			this.Settings = settings;
		}
	}
}
