using System;
using System.Collections.Generic;
using System.Diagnostics;
using Antlr.Runtime;
using Antlr.Runtime.Tree;

namespace Pelvedor.Server.THelpers
{
	/// <summary>
	/// <see cref="BaseTree" /> wrapper
	/// </summary>
	internal sealed class STree
	{
		private readonly BaseTree Tree;

		/// <summary>
		/// Initializes a new instance of the <see cref="STree" /> class.
		/// </summary>
		/// <param name="tree">The tree.</param>
		public STree(BaseTree tree)
		{
			Tree = tree;
		}

		/// <summary>
		/// Gets the children.
		/// </summary>
		/// <value>The children.</value>
		[DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
		public ITree[] Children
		{
			get
			{
				// Null, not an empty array, when there is no tree or it has no children.
				if (Tree == null || Tree.Children == null)
				{
					return null;
				}

				// Returns a copy, so changing the array leaves the wrapped tree's children
				// unchanged.
				var result = new ITree[Tree.Children.Count];
				Tree.Children.CopyTo(result, 0);
				return result;
			}
		}
	}

}
