/*
 * Runs the nodes built from the element's child elements in document order, asynchronously: each
 * child's completion callback advances a shared index and starts the next child. When the index
 * passes the end, the last non-null child result goes to the caller's callback.
 */
using System;
using System.Xml.Linq;
using Pelvedor.Scripting;

namespace Pelvedor
{
	/// <summary>
	/// Script node running its child nodes one after the other.
	/// </summary>
	internal class BlockNode : CompositeScriptNode
	{
		public BlockNode(XElement element) : base(element)
		{
			// Children for which the factory returns null are left out of the block.
			foreach (var child in element.Elements())
			{
				var node = ScriptNodeFactory.Create(child);
				if (node != null)
				{
					ChildNodes.Add(node);
				}
			}
		}

		private void ExecuteChildren(Scope scope, BlockState state)
		{
			if (state.Index < ChildNodes.Count)
			{
				var node = ChildNodes[state.Index];
				node.Execute(scope, result =>
				{
					if (result != null)
					{
						// Null results don't overwrite earlier ones; for results 5 then null, the
						// block reports 5.
						state.Result = result;
					}

					state.Index++;
					// When children complete synchronously, each one nests another call, so stack
					// depth grows with the child count.
					ExecuteChildren(scope, state);
				});
				return;
			}

			var callback = state.Callback;
			if (callback != null)
			{
				callback(state.Result);
				// Cleared after the call, so a later pass through this end with the same state
				// does not invoke it again.
				state.Callback = null;
			}
		}

		public override void Execute(Scope scope, Action<object> callback)
		{
			var state = new BlockState
			{
				Index = 0,
				Result = null,
				Callback = callback
			};
			ExecuteChildren(scope, state);
		}

		private sealed class BlockState
		{
			public int Index;
			public object Result;
			public Action<object> Callback;
		}
	}
}
