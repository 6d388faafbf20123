/*
 * Base for script nodes that first evaluate each non-empty XML attribute as an expression, one at
 * a time, each starting after the previous one calls back. The results are collected into a
 * dictionary keyed by attribute name and passed to OnAttributesEvaluated, which subclasses
 * override to do their work. AddChild builds child nodes as BlockNodes. DoUnwireEvents forwards to
 * children and attribute nodes that implement it, then drops both lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Pelvedor.Scripting;

namespace Pelvedor
{
	/// <summary>
	/// Script node evaluating its attributes before it runs.
	/// </summary>
	internal abstract class CompositeScriptNode : ScriptNode, ICanUnwireEvents
	{
		/// <summary>
		/// Set only by the element constructor. It stays null with the parameterless constructor,
		/// and DoUnwireEvents sets it back to null.
		/// </summary>
		protected List<ScriptNode> AttributeNodes;

		protected List<ScriptNode> ChildNodes = new List<ScriptNode>();

		public CompositeScriptNode()
		{
		}

		public CompositeScriptNode(XElement element) : base(element)
		{
			// Each expression node is named after the attribute's local name, and that name later
			// keys its result in the values dictionary.
			AttributeNodes = element.Attributes()
				.Where(a => !string.IsNullOrEmpty(a.Value))
				.Select(a => (ScriptNode)new ExpressionNode(a.Value) { Name = a.Name.LocalName })
				.ToList();
		}

		protected ScriptNode AddChild(XElement element)
		{
			ScriptNode node = new BlockNode(element);
			ChildNodes.Add(node);
			return node;
		}

		protected ScriptNode AddChild(XElement element, string name)
		{
			// Only the first matching child element is used; returns null when there is none.
			var child = element.Elements(name).FirstOrDefault();
			if (child != null)
			{
				return AddChild(child);
			}

			return null;
		}

		protected static string GetString(Dictionary<string, object> values, string key)
		{
			object value;
			if (values.TryGetValue(key, out value))
			{
				// Missing keys give an empty string rather than null.
				return ControlProxy.ToText(value);
			}

			return string.Empty;
		}

		private void EvaluateAttributes(Scope scope, AttributeState state)
		{
			if (state.Index < AttributeNodes.Count)
			{
				var node = AttributeNodes[state.Index];
				node.Execute(scope, value =>
				{
					// Index is still unchanged here, so this reads the node just executed.
					// Attributes with equal local names in different namespaces share a key, and
					// the later one wins.
					state.Values[AttributeNodes[state.Index].Name] = value;
					state.Index++;
					EvaluateAttributes(scope, state);
				});
				return;
			}

			// The base OnAttributesEvaluated does nothing, so a node that doesn't override it
			// never calls back.
			OnAttributesEvaluated(scope, state.Callback, state.Values);
		}

		protected void EvaluateAttributes(Scope scope, Action<object> callback)
		{
			var state = new AttributeState
			{
				Index = 0,
				Values = new Dictionary<string, object>(),
				Callback = callback
			};
			EvaluateAttributes(scope, state);
		}

		public override void Execute(Scope scope, Action<object> callback)
		{
			EvaluateAttributes(scope, callback);
		}

		/// <summary>
		/// Called once all attributes have been evaluated.
		/// </summary>
		/// <param name="scope">The scope.</param>
		/// <param name="callback">The callback receiving the result.</param>
		/// <param name="values">The attribute values by name.</param>
		public virtual void OnAttributesEvaluated(Scope scope, Action<object> callback, Dictionary<string, object> values)
		{
		}

		public virtual void DoUnwireEvents()
		{
			foreach (var child in ChildNodes)
			{
				if (child is ICanUnwireEvents)
				{
					(child as ICanUnwireEvents).DoUnwireEvents();
				}
			}

			if (AttributeNodes != null)
			{
				foreach (var attribute in AttributeNodes)
				{
					if (attribute is ICanUnwireEvents)
					{
						(attribute as ICanUnwireEvents).DoUnwireEvents();
					}
				}
			}

			// Both lists are emptied, so the node has nothing left to run after unwiring.
			AttributeNodes = null;
			ChildNodes.Clear();
		}

		private sealed class AttributeState
		{
			public int Index;
			public Dictionary<string, object> Values;
			public Action<object> Callback;
		}
	}
}
