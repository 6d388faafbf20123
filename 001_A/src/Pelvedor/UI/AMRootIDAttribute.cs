/*
 * Marks a class with a root id, read through RootID. The constructor requires the id to be greater
 * than zero.
 */
using System;

namespace Pelvedor.UI
{
	[AttributeUsage( AttributeTargets.Class, AllowMultiple = false, Inherited = false )]
	sealed class AMRootIDAttribute : Attribute
	{
		private readonly int rootId;

		internal int RootID
		{
			get { return this.rootId; }
		}

		public AMRootIDAttribute( int rootId )
		{
			Arg.GreaterThan( "rootId", rootId, 0 );

			this.rootId = rootId;
		}
	}
}
