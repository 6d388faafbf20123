using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using MitaDex;
using Pelvedor;
using Pelvedor.Scripting;

namespace A
{
	/// <summary>
	/// IVA is the copy's Pelvedor.Logic.LogicStatement: each non-empty attribute of the element is a parameter
	/// expression (KBA.R of its text, named after the attribute). PA resolves them one after another, each may
	/// complete later, and hands the results by name to JA. AA parses a child element (or the first child of a
	/// name) as a statement list kept for DoUnwireEvents, or reads a result as text.
	/// </summary>
	internal abstract class IVA : RFA, ICanUnwireEvents
	{
		protected List<RFA> parameters;

		protected List<RFA> children = new List<RFA>();

		protected IVA(XElement element) : base(element)
		{
			this.parameters = element.Attributes().Where(attribute => !string.IsNullOrEmpty(attribute.Value)).Select(attribute =>
			{
				RFA parameter = KBA.R(attribute.Value);
				parameter.Name = attribute.Name.LocalName;
				return parameter;
			}).ToList();
		}

		protected RFA AA(XElement element)
		{
			RFA node = new GVA(element);
			this.children.Add(node);
			return node;
		}

		protected RFA AA(XElement element, string name)
		{
			XElement child = element.Elements(name).FirstOrDefault();
			return child != null ? this.AA(child) : null;
		}

		protected static string AA(Dictionary<string, object> results, string key)
		{
			object value;
			if (results.TryGetValue(key, out value))
				return value.DBString();

			return string.Empty;
		}

		public override void PA(Scope scope, Action<object> callback = null)
		{
			this.Resolve(scope, 0, new Dictionary<string, object>(), callback);
		}

		/// <summary>
		/// Parameter index is stored under its name when it calls back, then the next one starts; after the last,
		/// JA runs with all of them.
		/// </summary>
		void Resolve(Scope scope, int index, Dictionary<string, object> results, Action<object> callback)
		{
			if (index < this.parameters.Count)
			{
				this.parameters[index].PA(scope, result =>
				{
					results[this.parameters[index].Name] = result;
					this.Resolve(scope, index + 1, results, callback);
				});
			}
			else
				this.JA(scope, callback, results);
		}

		/// <summary>
		/// What the statement does with its resolved parameters; the statements that run on them override it, as
		/// those of the framework override ExecuteWithParameters.
		/// </summary>
		public virtual void JA(Scope scope, Action<object> callback, Dictionary<string, object> results)
		{
		}

		/// <summary>
		/// Unwires the child lists and parameters; afterwards the statement holds neither and cannot run again.
		/// </summary>
		public virtual void DoUnwireEvents()
		{
			foreach (RFA node in this.children)
				(node as ICanUnwireEvents)?.DoUnwireEvents();

			if (this.parameters != null)
			{
				foreach (RFA node in this.parameters)
					(node as ICanUnwireEvents)?.DoUnwireEvents();
			}

			this.parameters = null;
			this.children.Clear();
		}
	}
}
