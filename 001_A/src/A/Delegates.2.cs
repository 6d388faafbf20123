using System;
using System.Collections.Generic;
using Android.Net;
using Android.Widget;
using Pelvedor.Scripting;
using Pelvedor.DataModel;
using A;

namespace A
{
	internal delegate G REG<T, G> ( G fallback, BAG<T> request );

	internal delegate void MWK ( Object exceptionObject );

	internal delegate System.Collections.Generic.IList<G> SWK<T, G> ( T dataObject );

	[System.CodeDom.Compiler.GeneratedCodeAttribute ( "System.Web.Services", "4.0.30319.1" )]
	internal delegate void HMG ( Object sender, VMG e );

	internal delegate void VFK ();

	internal delegate void HXG ( VXG sender, object exceptionObject, IAG request );

	internal delegate void LAG<T> ( MAG<T> completedHandler );

	internal delegate void LWK ();

	internal delegate void MAG<T> ( T result, byte[] output, Exception ex );

	internal delegate G XEG<T, G> ( byte[] input, BAG<T> request );

	internal delegate byte[] ZAG<T> ( T input );

	internal enum VNK
	{
		T = 0,

		G,

		Q,

		O,

		H
	}
}
