/*
 * Passes each item to the stored callback together with the base class's Q and the value gbs picks
 * from the item. T passes false as the flag and G passes true.
 */
using System;

using Pelvedor.Scripting;
using A;

namespace A
{
	sealed class PQK : SQK
	{
		private readonly Action<Pelvedor.Scripting.ControlProxy, object, bool> callback;

		public PQK ( Pelvedor.Scripting.ControlProxy proxy, DVK selector, Action<Pelvedor.Scripting.ControlProxy, object, bool> callback ) : base ( proxy, selector )
		{
			// The callback is passed to Arg.NotNull before it is stored.
			Pelvedor.Arg.NotNull ( callback );

			this.callback = callback;
		}

		public override void T ( object item )
		{
			callback ( Q, gbs.T ( item ), false );
		}

		public override void G ( object item )
		{
			callback ( Q, gbs.T ( item ), true );
		}
	}
}
