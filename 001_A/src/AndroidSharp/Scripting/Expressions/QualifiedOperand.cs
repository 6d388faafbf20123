/*
 * Base for operands that take their qualifiers from an XML element's attributes and their
 * sub-operands from its child elements. Evaluation through D resolves every qualifier in attribute
 * order, one callback at a time, and collects the values by attribute name. It then hands them,
 * with the caller's callback, to the subclass's OnQualifiersEvaluated. DoUnwireEvents releases
 * both collections.
 */
using A;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Pelvedor.Scripting.Expressions;
using Pelvedor.Scripting.Model;
using Pelvedor.Scripting.Internals;
using Pelvedor.Scripting;
using Pelvedor.Scripting.Operators;

namespace AndroidSharp.Scripting.Expressions
{
	internal abstract class QualifiedOperand : VJL, XCL
	{
		#region Members

		protected List<VJL> operands = new List<VJL>();
		protected List<VJL> qualifiers;

		#endregion

		#region Constructors

		public QualifiedOperand() { }
		public QualifiedOperand(XElement element) : base(element)
		{
			// Attributes with an empty value are dropped, so they never appear as keys in the
			// values dictionary.
			qualifiers =
				(from qualifier in element.Attributes()
				 where !String.IsNullOrEmpty(qualifier.Value)
				 select new XJL(qualifier.Value)
				 {
					 Name = qualifier.Name.LocalName
				 } as VJL).ToList();
		}

		#endregion

		#region Methods

		protected VJL AddOperand(XElement element)
		{
			VJL operand = new DUL(element);
			operands.Add(operand);
			return operand;
		}

		protected VJL AddChildOperand(XElement element, string name)
		{
			// Only the first matching child element is used; later ones with the same name are
			// ignored.
			var e = element.Elements(name).FirstOrDefault();
			if (e != null)
				return AddOperand(e);
			return null;
		}

		protected static string GetQualifierValue(Dictionary<string, object> values, string key)
		{
			object o = null;
			if (values
				.TryGetValue(key, out o))
				return ALL.jvq(o);
			// A missing key yields an empty string rather than null.
			return String.Empty;
		}

		#endregion

		#region Child and Qualifiers

		private void EvaluateQualifiers(Scope scope, QualifierState state)
		{
			if (state.Index < qualifiers.Count)
			{
				qualifiers[state.Index].D(scope,
				delegate(object j)
				{
					// The name is read before Index is advanced, so it belongs to the qualifier
					// that just produced j.
					state.Values[qualifiers[state.Index].Name] = j;

					++state.Index;
					// The next qualifier starts only from inside this callback, which keeps
					// evaluation strictly sequential.
					EvaluateQualifiers(scope, state);
				});
				return;
			}

			OnQualifiersEvaluated(scope, state.Callback, state.Values);
		}

		protected void EvaluateQualifiers(Scope scope, Action<object> callback)
		{
			EvaluateQualifiers(scope,
				new QualifierState()
				{
					Index = 0,
					Values = new Dictionary<string, object>(),
					Callback = callback
				});
		}

		#endregion

		#region Virtuals

		public override void D(Scope scope, Action<object> callback)
		{
			EvaluateQualifiers(scope, callback);
		}

		public virtual void OnQualifiersEvaluated(Scope scope, Action<object> callback, Dictionary<string, object> values)
		{ }

		#endregion

		#region Unwire Events

		public virtual void DoUnwireEvents()
		{
			foreach (VJL operand in operands)
				if (operand is XCL)
					(operand as XCL).DoUnwireEvents();
			if (qualifiers != null)
				foreach (VJL qualifier in qualifiers)
					if (qualifier is XCL)
						(qualifier as XCL).DoUnwireEvents();
			qualifiers = null;
			operands.Clear();
		}

		#endregion

		#region Auxiliary types

		private sealed class QualifierState
		{
			public int Index = 0;
			public Dictionary<string, object> Values = null;
			public Action<object> Callback = null;
		}

		#endregion
	}
}
