using A;
using Pelvedor.Scripting;

namespace A
{
	sealed class YQK:SQK
	{
		private readonly DVK heightSelector;
		private readonly DVK contentSelector;

		public YQK ( Pelvedor.Scripting.ControlProxy proxy, DVK widthSelector, DVK heightSelector, DVK contentSelector ) : base ( proxy, widthSelector )
		{
			this.heightSelector = heightSelector;
			this.contentSelector = contentSelector;
		}

		/// <summary>
		/// Intentionally empty: this handler reacts only to T.
		/// </summary>
		public override void G ( object item )
		{
		}

		/// <summary>
		/// Nothing is drawn unless the view implements IN. Both the width and the height must also
		/// convert to numbers.
		/// </summary>
		public override void T ( object item )
		{
			IN iVis = Q.View as IN;

			if ( iVis != null )
			{
				double? halfWidth = JKK.jvx ( gbs.T ( item ) );
				double? halfHeight = JKK.jvx ( this.heightSelector.T ( item ) );

				if ( halfWidth.HasValue && halfHeight.HasValue )
				{
					iVis.PY ( halfWidth.Value, halfHeight.Value, ZMK.T ( JKK.jvr ( this.contentSelector.T ( item ) ), string.Empty ), string.Empty, true );
				}
			}
		}
	}
}
