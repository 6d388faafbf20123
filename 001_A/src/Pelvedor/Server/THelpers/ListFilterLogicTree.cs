using A;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelvedor.Server.THelpers
{
	/// <summary>
	/// Syntax trees for list filters
	/// </summary>
	internal sealed class ListFilterLogicTree : List<IListFilterNode>, IListFilterNode
	{
		/// <summary>
		/// Logic operators
		/// </summary>
		internal enum Operator
		{
			/// <summary>
			/// The and operator
			/// </summary>
			And = 0,

			/// <summary>
			/// The or operator
			/// </summary>
			Or = 1,
		}

		internal enum FilterOperator
		{
			/// <summary>
			/// The equal operator
			/// </summary>
			EQ = 0,

			/// <summary>
			/// The not equal operator
			/// </summary>
			NE = 1,

			/// <summary>
			/// The less operator
			/// </summary>
			LS = 2,

			/// <summary>
			/// The less or equal operator (&lt;=)
			/// </summary>
			LE = 3,

			/// <summary>
			/// The greater operator
			/// </summary>
			GT = 4,

			/// <summary>
			/// The greater or equal operator (&gt;=)
			/// </summary>
			GE = 5,

			/// <summary>
			/// The starts with operator
			/// </summary>
			STARTSWITH = 6,

			/// <summary>
			/// The ends with operator
			/// </summary>
			ENDSWITH = 7,
		}


		/// <summary>
		/// Logic operator
		/// </summary>
		private Operator _op;

		/// <summary>
		/// Initializes a new <see cref="ListFilterLogicTree"/> class.
		/// </summary>
		/// <param name="listDefinition">The list definition.</param>
		/// <param name="op">The logic operator combining the filters.</param>
		public ListFilterLogicTree(CMSListDefinition listDefinition, Operator op)
		{
			this.ListDefinition = listDefinition;
			_op = op;
		}

		/// <summary>
		/// Gets the logic operator.
		/// </summary>
		/// <value>The logic operator.</value>
		public Operator Logic
		{
			get { return _op; }
		}

		/// <summary>
		/// Gets the list definition.
		/// </summary>
		/// <value>The list definition.</value>
		public CMSListDefinition ListDefinition { get; }

		/// <summary>
		/// Creates a filter on a field. A field containing a dot refers to a field of a joined list.
		/// </summary>
		/// <param name="listDefinition">The list definition.</param>
		/// <param name="field">The field.</param>
		/// <param name="filterOperator">The filter operator.</param>
		/// <param name="value">The value to compare with.</param>
		/// <returns>The filter, or null when the join could not be resolved.</returns>
		public static IListFilterNode Create(CMSListDefinition listDefinition, string field, FilterOperator filterOperator, object value)
		{
			if (field.Contains('.'))
			{
				List<TableJoinDefinition> joins;
				List<IListFilterNode> joinFilters;
				string joinedField;
				if (CMSListFilters.TryGetFilterJoins(listDefinition, field, out joins, out joinedField, out joinFilters))
				{
					// The last join is the one that owns the joined field, so the field filter is
					// built against that list's definition.
					var joinedList = joins.LastOrDefault().ListDefinition;
					IListFilterNode result = new FieldFilter(joinedList, joinedField, filterOperator, value);
					// Wrapping in reverse order leaves the first join outermost, so matching walks
					// the joins from the base list outwards.
					foreach (var join in Enumerable.Reverse(joins))
					{
						result = new JoinFilter(join, result);
					}

					return result;
				}

				// An unresolved join yields no filter at all; Add then skips it rather than
				// inserting a null node.
				Log.Warning(GFI.H(468253), listDefinition, field);
				return null;
			}

			return new FieldFilter(listDefinition, field, filterOperator, value);
		}

		/// <summary>
		/// Adds a new filter on a field to the current logic syntax tree.
		/// </summary>
		/// <param name="field">The field.</param>
		/// <param name="filterOperator">The filter operator.</param>
		/// <param name="value">The value to compare with.</param>
		/// <returns>The added filter, or null when none was created.</returns>
		public IListFilterNode Add(string field, FilterOperator filterOperator, object value)
		{
			var filter = Create(ListDefinition, field, filterOperator, value);
			if (filter != null)
			{
				base.Add(filter);
			}

			return filter;
		}

		private bool MatchesAny(IList<Func<CMSListContent, bool>> predicates, CMSListContent content)
		{
			foreach (var predicate in predicates)
			{
				if (predicate(content))
				{
					return true;
				}
			}

			return false;
		}

		private bool MatchesAll(IList<Func<CMSListContent, bool>> predicates, CMSListContent content)
		{
			foreach (var predicate in predicates)
			{
				if (!predicate(content))
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Gets the predicate testing list content against this tree.
		/// </summary>
		public Func<CMSListContent, bool> Predicate
		{
			get
			{
				// Empty child filters are dropped, and the list is captured once, so nodes added
				// after this getter returns do not affect the returned predicate.
				var predicates = this.Where(f => !f.IsEmpty).Select(f => f.Predicate).ToList();
				if (predicates.Count == 0)
				{
					// With no effective filter every content matches, for both And and Or.
					return content => true;
				}

				if (_op == Operator.Or)
				{
					// Stops at the first passing predicate; later predicates are not evaluated.
					return content => MatchesAny(predicates, content);
				}

				// Stops at the first failing predicate; later predicates are not evaluated.
				return content => MatchesAll(predicates, content);
			}
		}

		/// <summary>
		/// Gets a value indicating whether this tree holds no effective filter.
		/// </summary>
		public bool IsEmpty
		{
			// A tree whose children are all empty, including nested empty trees, counts as empty.
			get { return this.FirstOrDefault(f => !f.IsEmpty) == null; }
		}

		public override int GetHashCode()
		{
			// The hash comes from the text form, so two trees with the same text, such as the same
			// filters in the same order and logic, hash alike.
			return ToString().GetHashCode();
		}

		public override bool Equals(object obj)
		{
			var other = obj as ListFilterLogicTree;
			if (other == null)
			{
				return false;
			}

			// Equality compares only hash codes, so distinct trees whose text hashes collide
			// compare equal.
			return other.GetHashCode().Equals(GetHashCode());
		}

		public override string ToString()
		{
			// Empty children are skipped here too, so the text matches what Predicate tests.
			var separator = string.Format(GFI.H(468349), _op.ToString());
			var parts = this.Where(f => !f.IsEmpty)
				.Select(f => string.Format(GFI.H(182711), f != null ? f.ToString() : string.Empty));
			return GFI.H(468346) + string.Join(separator, parts) + GFI.H(108184);
		}
	}
}
