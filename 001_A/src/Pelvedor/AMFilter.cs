/*
 * Builds one predicate over CMSListContent items from child filters joined by And or Or. A dotted
 * field path is resolved into a chain of relation keys, and the field test is wrapped in one
 * relation filter per key. The Function getter takes the delegates of the non-empty children at
 * the moment it is read. Equality and hashing both go through the ToString text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelvedor.DataModel;

namespace Pelvedor
{
	internal class AMFilter : List<IAMFilter>, IAMFilter
	{
		internal enum Operator
		{
			Equals, // ==
			Contains, // %x%
			NotContains, // no %x%
			NotEquals, // !=
			Greater, // >
			GreaterOrEqual, // >=
			Smaller, // <
			SmallerOrEqual // <=
		}

		internal enum LogicOperator
		{
			And,
			Or
		}


		LogicOperator logicOperator;
		CMSList listDefinition;


		public LogicOperator BoolOperator
		{
			get { return logicOperator; }
		}

		public CMSList ListDefinition
		{
			get { return listDefinition; }
		}

		/// <summary>
		/// Returns null, after logging a warning, when a dotted path cannot be resolved; a path
		/// without a dot becomes a plain field test on this list.
		/// </summary>
		public static IAMFilter MakeFilterFunc(CMSList listDefinition, String fieldPath, Operator filterType, object value)
		{
			// try to find relation in path
			if (fieldPath.Contains('.'))
			{
				List<AMForeignKey> path;
				String fieldName;
				List<IAMFilter> extraFilter;
				
				// .. resolve the relations
				if (DataManager.ResolveRelations(listDefinition, fieldPath, out path, out fieldName, out extraFilter))
				{
					var lastEntry = path.LastOrDefault();

					// The field test targets the list at the end of the path, and wrapping keys in
					// reverse puts the first key outermost: path [a, b] gives Relation(a,
					// Relation(b, Field)).
					IAMFilter subFilter = new AMFieldFilter(lastEntry.ForeignCMSList, fieldName, filterType, value);

					// .. create nested AMRelationFilter structure
					foreach (var key in Enumerable.Reverse(path))
					{
						// forward access, we connect last CMSList to current container
						subFilter = new AMRelationFilter(key, subFilter);
					}
					
					return subFilter;
				}
				Log.Warning("couldn't resolve path from list:{0},  path:{1}", listDefinition, fieldPath);
				return null;
			}
			else
			{
				return new AMFieldFilter(listDefinition, fieldPath, filterType, value);
			}
		}

		public AMFilter(CMSList listDefinition, LogicOperator logicOperator)
		{
			this.listDefinition = listDefinition;
			this.logicOperator = logicOperator;
		}

		/// <summary>
		/// Returns the built filter, or null when the path failed to resolve, in which case nothing
		/// is added.
		/// </summary>
		public IAMFilter AddFilter(String fieldPath, Operator filterType, object value)
		{
			IAMFilter newItem = MakeFilterFunc(listDefinition, fieldPath, filterType, value);

			if (newItem != null)
			{
				this.Add(newItem);
			}

			return newItem;
		}

		/// <summary>
		/// Stops at the first child that accepts the item.
		/// </summary>
		private bool EvaluateOrFilter(IList<Func<CMSListContent, bool>> funcs, CMSListContent item)
		{
			foreach(var func in funcs)
			{
				if (func(item))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Stops at the first child that rejects the item.
		/// </summary>
		private bool EvaluateAndFilter(IList<Func<CMSListContent, bool>> funcs, CMSListContent item)
		{
			foreach (var func in funcs)
			{
				if (!func(item))
				{
					return false;
				}
			}
			return true;
		}

		public Func<CMSListContent, bool> Function
		{
			get
			{
				// Filters added after this getter runs do not change the returned delegate.
				var funcs = this
					.Where(i => !i.IsEmpty)
					.Select(i => i.Function)
					.ToList();

				if (funcs.Count() == 0)
				{
					// return always true
					return item => true;
				}
				else if (logicOperator == LogicOperator.Or)
				{
					return item => EvaluateOrFilter(funcs, item);
				}
				else
				{
					return item => EvaluateAndFilter(funcs, item);
				}
			}
		}

		public bool IsEmpty
		{
			get
			{
				// Also true when the list has no children.
				return (this.FirstOrDefault(i => !i.IsEmpty) == null);
			}
		}

		public override int GetHashCode()
		{
			return ToString().GetHashCode();			
		}

		public override bool Equals(object obj)
		{
			var other = obj as AMFilter;
			
			if (other == null)
			{
				return false;
			}

			// Two filters are equal when their ToString texts hash alike, so the same fields,
			// operators and values in the same order compare equal.
			return other.GetHashCode().Equals(GetHashCode());
		}

		public override string ToString()
		{
			// Two children under And give "(x And y)"; empty children are left out of the text.
			return "(" + string.Join(
				String.Format(" {0} ", logicOperator.ToString()), 
				this.Where(i => !i.IsEmpty)
					.Select(i => String.Format("{0}", i == null ? String.Empty : i.ToString()))) +
			")";
		}
	}
}
