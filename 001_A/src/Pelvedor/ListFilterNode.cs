/*
 * Builds a tree of filters over CMSListContent, where each list node joins its children with AND
 * or OR. Create turns an attribute into a leaf. A dotted attribute path is first resolved into a
 * chain of relations, and the leaf is wrapped in one attribute node per relation. Predicate
 * composes the children's predicates into one function. ToString gives a text form, and equality
 * and hashing rely on that text. Empty children are skipped by Predicate, IsEmpty and ToString
 * alike.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelvedor
{
	sealed class ListFilterNode : List<IListFilterNode>, IListFilterNode
	{
		internal enum FormElementType
		{
			TEXT,
			TEXTAREA,
			RADIO,
			SELECT,
			CHECKBOX,
			HIDDEN,
			SUBMIT,
			UNKNOWN
		}

		internal enum JoinOperator
		{
			AND, OR
		}

		public ListFilterNode(ListDefinitions listDefinition, JoinOperator joinOperator)
		{
			listDefinition_ = listDefinition;
			joinOperator_ = joinOperator;
		}

		public JoinOperator Operator
		{
			get
			{
				return joinOperator_;
			}
		}

		public ListDefinitions ListDefinition
		{
			get
			{
				return listDefinition_;
			}
		}

		/// <summary>
		/// On failure to resolve a dotted path the error is logged and null is returned. For
		/// resolved relations [r1, r2] the result is Attr(r1, Attr(r2, Leaf)), with the leaf built
		/// on r2's list definition, because wrapping runs from the last relation to the first.
		/// </summary>
		public static IListFilterNode Create(ListDefinitions listDefinition, string attribute, FormElementType formElementType, object value)
		{
			if (attribute.Contains('.'))
			{
				List<ListPropertyRelations> propertyRelations;
				string property;
				List<IListFilterNode> filterNode;

				var valid = ListPropertyResolver.Resolve(listDefinition, attribute, out propertyRelations, out property, out filterNode);

				if (valid)
				{
					var lastPropertyRelation = propertyRelations.LastOrDefault();
					var listDefinition2 = lastPropertyRelation.ListDefinition;

					IListFilterNode node = new ListDefinitionFilterNode(listDefinition2, property, formElementType, value);

					foreach (var propertyRelation in Enumerable.Reverse(propertyRelations))
						node = new ListAttributeFilterNode(propertyRelation, node);

					return node;
				}

				var message = "error_message_list_filter_attribute";

				LogMessage.Create(message, listDefinition, attribute);

				return null;
			}

			return new ListDefinitionFilterNode(listDefinition, attribute, formElementType, value);
		}

		/// <summary>
		/// A null subfilter is not stored but is still returned, so the caller can tell the
		/// attribute was rejected.
		/// </summary>
		public IListFilterNode AddFilter(string attribute, FormElementType formElementType, object value)
		{
			var subfilter = Create(listDefinition_, attribute, formElementType, value);

			if (subfilter != null)
			{
				Add(subfilter);
			}

			return subfilter;
		}

		/// <summary>
		/// Stops at the first predicate that returns true.
		/// </summary>
		bool AnyMatches(IList<Func<Pelvedor.CMSListContent, bool>> filters, Pelvedor.CMSListContent subject)
		{
			foreach (var subfilter in filters)
			{
				if (subfilter(subject))
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Stops at the first predicate that returns false.
		/// </summary>
		bool AllMatch(IList<Func<Pelvedor.CMSListContent, bool>> filters, Pelvedor.CMSListContent subject)
		{
			foreach (var subfilter in filters)
			{
				if (!subfilter(subject))
				{
					return false;
				}
			}

			return true;
		}

		public Func<Pelvedor.CMSListContent, bool> Predicate
		{
			get
			{
				// The child predicates are copied into a list when the getter runs, so children
				// added later aren't seen by a predicate already obtained.
				var subfilters = this.Where(sf => !sf.IsEmpty).Select(sf => sf.Predicate).ToList();

				// With no non-empty children every subject matches, whichever operator is set.
				if (subfilters.Count() == 0)
				{
					return _ => true;
				}

				if (joinOperator_ == JoinOperator.OR)
				{
					return subject => AnyMatches(subfilters, subject);
				}

				return subject => AllMatch(subfilters, subject);
			}
		}

		public bool IsEmpty
		{
			get
			{
				// Recursive: a node with no children, or with only empty children, counts as
				// empty.
				return !this.Any(f => !f.IsEmpty);
			}
		}

		public override int GetHashCode()
		{
			return ToString().GetHashCode();
		}

		public override bool Equals(object obj)
		{
			var other = obj as ListFilterNode;
			if (other == null)
			{
				return false;
			}

			// Two nodes count as equal when the hashes of their text forms match, and the list
			// definition is not part of that text.
			int hash = other.GetHashCode();
			return hash.Equals(GetHashCode());
		}

		public override string ToString()
		{
			const string START = "(";
			var ORjoin = $" {joinOperator_.ToString()} ";
			const string END = ")";

			// For example, an AND node with children rendering as "a" and "b" gives "(a AND b)",
			// and a node with no non-empty children gives "()".
			return START + string.Join(ORjoin, this.Where(f => !f.IsEmpty).Select(f => $"{f}")) + END;
		}

		JoinOperator joinOperator_;
		ListDefinitions listDefinition_;
	}
}
