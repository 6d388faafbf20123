/*
 * For each item, draws an annotation on a DWMapView. The base selector and heightSelector supply
 * two numbers and contentSelector supplies the text. G does nothing.
 */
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

		public override void G ( object item )
		{
		}

		/// <summary>
		/// Nothing is drawn unless the view is a DWMapView. Both the width and the height must also
		/// convert to numbers.
		/// </summary>
		public override void T ( object item )
		{
			global::Pelvedor.DWMapView iVis = Q.View as global::Pelvedor.DWMapView;

			if ( iVis != null )
			{
				double? halfWidth = global::MitaDex.Global.DBDoubleNull ( gbs.T ( item ) );
				double? halfHeight = global::MitaDex.Global.DBDoubleNull ( this.heightSelector.T ( item ) );

				if ( halfWidth.HasValue && halfHeight.HasValue )
				{
					// Null or empty content from DBString becomes string.Empty through
					// OrWhenNullOrEmpty, so AddAnnotation always receives a string.
					iVis.AddAnnotation ( halfWidth.Value, halfHeight.Value, global::Pelvedor.BasicExtensions.OrWhenNullOrEmpty ( global::MitaDex.Global.DBString ( this.contentSelector.T ( item ) ), string.Empty ), string.Empty, true );
				}
			}
		}
	}
}
