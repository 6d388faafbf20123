/*
 * Groups query predicates and merges them into one filter over CMSListContent. Factory turns a
 * property path into a predicate, AddPredicate stores it, and Filter joins the non-empty children:
 * And needs every child to accept, List needs at least one. Since the class is itself an
 * IQueryPredicate, groups can nest. Equality and hashing both come from the ToString form.
 */
using System.Linq;
using System;
using System.Collections.Generic;
using Pelvedor.Xamarin;
using Pelvedor;


namespace Pelvedor
{
	internal sealed class QueryDefinition : List<IQueryPredicate>, IQueryPredicate
	{
		private QueryDefinition.CombinatorEnum combinator;

		private ListDefinition listDefinition;

		public QueryDefinition(ListDefinition listDefinition, QueryDefinition.CombinatorEnum combinator)
		{
			this.listDefinition = listDefinition;
			this.combinator = combinator;
		}

		public CombinatorEnum Combinator
		{
			get
			{
				return this.combinator;
			}
		}

		public ListDefinition ListDefinition
		{
			get
			{
				return this.listDefinition;
			}
		}

		/// <summary>
		/// A name without a dot becomes a plain QueryProperty on this list. Otherwise
		/// GetDataPropertyByPath resolves the path; if it yields properties [A, B] and the name c,
		/// the result is QueryListReference(A, QueryListReference(B, QueryProperty on B's list for
		/// c)), because wrapping runs from the last property to the first. A failed resolution logs
		/// an error and returns null.
		/// </summary>
		public static IQueryPredicate Factory(ListDefinition listDefinition, string property, QueryDefinition.QueryPropertyOperatorTypeEnum @operator, object value)
		{
			if (!property.Contains("."))
			{
				return new QueryProperty(listDefinition, property, @operator, value);
			}
			List<IDataProperty> list;
			string name;
			List<IQueryPredicate> list2;
			if (listDefinition.GetDataPropertyByPath(property, out list, out name, out list2))
			{
				IQueryPredicate queryPredicate = new QueryProperty(list.LastOrDefault<IDataProperty>().ListDefinition, name, @operator, value);
				foreach (IDataProperty listReference in list.Reverse<IDataProperty>())
				{
					queryPredicate = new QueryListReference(listReference, queryPredicate);
				}
				return queryPredicate;
			}
			PelvedorLogger.Error("Error in bestemmelse af relations sti.", listDefinition, property);
			return null;
		}

		/// <summary>
		/// A null from Factory is returned to the caller but not added to the list.
		/// </summary>
		public IQueryPredicate AddPredicate(string property, QueryDefinition.QueryPropertyOperatorTypeEnum @operator, object value)
		{
			IQueryPredicate queryPredicate = QueryDefinition.Factory(listDefinition, property, @operator, value);
			if (queryPredicate != null)
			{
				base.Add(queryPredicate);
			}
			return queryPredicate;
		}

		/// <summary>
		/// Any-match: returns true as soon as one filter accepts c; an empty list yields false.
		/// </summary>
		private bool ListEvaluation(List<Func<CMSListContent, bool>> filters, CMSListContent c)
		{
            using (List<Func<CMSListContent, bool>>.Enumerator enumerator = filters.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    if (enumerator.Current(c))
                    {
                        return true;
                    }
                }
            }
            return false;
		}

		/// <summary>
		/// All-match: stops at the first filter that rejects c; an empty list yields true.
		/// </summary>
		private bool ListAndEvaluation(List<Func<CMSListContent, bool>> filters, CMSListContent c)
		{
            using (List<Func<CMSListContent, bool>>.Enumerator enumerator = filters.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    if (!enumerator.Current(c))
                    {
                        return false;
                    }
                }
            }
            return true;
		}

		public Func<CMSListContent, bool> Filter
		{
			get
			{
				// The child filters are captured here, so predicates added after Filter is read do
				// not affect the returned function.
				List<Func<CMSListContent, bool>> predicate = (from p in this
				where !p.IsEmpty
				select p.Filter).ToList<Func<CMSListContent, bool>>();
				// With no non-empty children every item passes, whichever combinator is set.
				if (predicate.Count<Func<CMSListContent, bool>>() == 0)
				{
					return (CMSListContent c) => true;
				}
				if (combinator == CombinatorEnum.List)
				{
					return (CMSListContent c) => ListEvaluation(predicate, c);
				}
				return (CMSListContent c) => ListAndEvaluation(predicate, c);
			}
		}

		public bool IsEmpty
		{
			get
			{
				return (from q in this
				where !q.IsEmpty
				select q).FirstOrDefault<IQueryPredicate>() == null;
			}
		}

		public override int GetHashCode()
		{
			return this.ToString().GetHashCode();
		}

		/// <summary>
		/// Compares the hash codes of both ToString forms, so empty children and the list
		/// definition play no part.
		/// </summary>
		public override bool Equals(object obj)
		{
			QueryDefinition queryDefinition = obj as QueryDefinition;
			if (queryDefinition == null)
			{
				return false;
			}
			int hashCode = queryDefinition.GetHashCode();
			return hashCode.Equals(this.GetHashCode());
		}

		/// <summary>
		/// Non-empty children are joined with the combinator name; for And with children P1 and P2
		/// the result is "|| (P1) And (P2) ".
		/// </summary>
		public override string ToString()
		{
			string nativeStr = "|| ";
			string str = string.Format(" {0} ", this.combinator.ToString());
			return nativeStr + string.Join(str, from p in this
			where !p.IsEmpty
			select string.Format("({0})", p != null ? p.ToString() : string.Empty)) + " ";
		}

		public enum CombinatorEnum
		{
			And,

			List
		}

		public enum QueryPropertyOperatorTypeEnum
		{
			Unknown,

			Equal,

			NotEqual,

			Greater,

			GreaterOrEqual,

			Less,

			LessOrEqual,

			Like
		}
	}
}
