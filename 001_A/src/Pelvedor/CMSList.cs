/*
 * A non-generic list of CMSListContent items tied to an application item by its Id. Convert and
 * Copy produce new lists from this one's settings, and CreateItem makes a new item numbered after
 * the current highest Order. GetPathForFieldWithExpression finds a field by predicate in this list
 * or, recursively, in related lists. Filter, Concat, First, Last and the ordering methods are the
 * script-facing functions. OrderList picks a default sort text per CmsListTypeId when
 * SortExpression is empty, and InternalOrder parses such text and reorders the items in place.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Text;
using Pelvedor.DataModel;
using static Pelvedor.Environment;
using MitaDex;

namespace Pelvedor
{
    [DebuggerDisplay("CMS List: {Name}", Name = "{Name}")]
    internal class CMSList : CMSList<CMSListContent>
    {
        public CMSList()
            : this(null)
        { }

        /// <summary>
        /// A null application item leaves ApplicationItemId unset; otherwise only its Id is stored,
        /// not the item.
        /// </summary>
        public CMSList(ApplicationItem applicationItem)
        {
            if (applicationItem != null)
            {
                ApplicationItemId = applicationItem.Id;
            }
        }

        /// <summary>
        /// Hides the base indexer with the same lookup and offers only a getter.
        /// </summary>
        public new CMSListContent this[Guid? id] { get { return base[id]; } }

        /// <summary>
        /// Wraps each item in a new T through a constructor taking the item, so T must declare one
        /// or Activator throws. The wrappers are appended in the current order to the list returned
        /// by CopyAs&lt;T&gt;.
        /// </summary>
        public CMSList<T> Convert<T>() where T : CMSListContent
        {
            var newList = new List<T>(Count);
            foreach (var item in this)
            {
                var newItem = (T)Activator.CreateInstance(typeof(T), item);
                newList.Add(newItem);
            }

            var result = CopyAs<T>();
            result.AddRange(newList);

            return result;
        }

        /// <summary>
        /// Copies list settings only: the initializer adds no items. Values such as DataFields,
        /// DataTable and RelationCache are assigned, not cloned.
        /// </summary>
        public CMSList Copy()
        {
            return new CMSList
            {
                Id = Id,
                Name = Name,
                Description = Description,
                IsActive = IsActive,
                UserId = UserId,
                ApplicationItemId = ApplicationItemId,
                CmsListTypeId = CmsListTypeId,
                DataTableId = DataTableId,
                IsLoaded = IsLoaded,
                DataFields = DataFields,
                DataTable = DataTable,
                RelatedCmsLists = RelatedCmsLists,
                ExternalRelatedCmsLists = ExternalRelatedCmsLists,
                RelationCache = RelationCache,
                SortExpression = SortExpression,
            };
        }

        /// <summary>
        /// The new item is not added to the list. Its Order is one above the highest in the list,
        /// or 1 for an empty list; orders 2 and 5 give 6.
        /// </summary>
        public CMSListContent CreateItem(string name = null)
        {
            return new CMSListContent
            {
                ApplicationItemId = ApplicationItemId,
                Name = name,
                Order = (1 + (Count == 0 ? 0 : this.Max(item => item.Order))),
                CMSListId = Id,
            };
        }

        /// <summary>
        /// Typed wrapper over the base Prepare; the cast throws if the base returns something other
        /// than a CMSList.
        /// </summary>
        public new CMSList Prepare()
        {
            return (CMSList)base.Prepare();
        }

        /// <summary>
        /// The name under which the items hold the first field that matches, or null when no field matches.
        /// </summary>
        public string GetPathForFieldWithExpression(Func<AMDataField, bool> expression)
        {
            var field = DataFields == null ? null : DataFields.FirstOrDefault(expression);
            return field == null ? null : field.Name;
        }

        /// <summary>
        /// As above, and when no field of this list matches, through the lists it relates to (RelatedCmsLists), at
        /// most maxDepth relations deep; a match there is named by the path of relation columns to it, e.g. "Place.Lat".
        /// </summary>
        public string GetPathForFieldWithExpression(Func<AMDataField, bool> expression, int maxDepth)
        {
            // Own fields win over related ones; a depth of zero or less, or no relations, stops
            // the search here.
            var own = GetPathForFieldWithExpression(expression);
            if (own != null || maxDepth <= 0 || RelatedCmsLists == null)
            {
                return own;
            }

            // Relations are tried in order and searched depth first, and the first hit is
            // returned. A relation pointing back to this same list is skipped, and longer cycles
            // end when maxDepth runs out.
            foreach (var relation in RelatedCmsLists)
            {
                var foreign = relation.ForeignCMSList;
                if (foreign == null || foreign == this || relation.LocalColumn == null)
                {
                    continue;
                }

                // With maxDepth 2, a match on Lat two relations away via columns Place and Address
                // gives "Place.Address.Lat".
                var path = foreign.GetPathForFieldWithExpression(expression, maxDepth - 1);
                if (path != null)
                {
                    return relation.LocalColumn.Name + "." + path;
                }
            }

            return null;
        }

        #region Scripting functions

        [Obfuscation(Exclude = true)]
        public CMSList Filter(string filter)
        {
            // The parser is built for this list before it reads the filter text.
            var aFilter = new AMFilterParser(this).FromString(filter);
            return DataManager.Filter(this, aFilter);
        }



        /// <summary>
        /// Renders each item with the template and joins the texts with no separator; an empty list
        /// gives an empty string.
        /// </summary>
        [Obfuscation(Exclude = true)]
        public string Concat(string textTemplate)
        {
            var template = new TextTemplate(textTemplate);

            var sb = new StringBuilder();
            foreach (var item in this)
            {
                sb.Append(template.BuildText(item));
            }

            return sb.ToString();
        }

        /// <summary>
        /// Null when the list is empty, as is Last.
        /// </summary>
        [Obfuscation(Exclude = true)]
        public CMSListContent First { get { return this.FirstOrDefault(); } }

        [Obfuscation(Exclude = true)]
        public CMSListContent Last { get { return this.LastOrDefault(); } }

        /// <summary>
        /// Sorts ascending by one field, found by case-insensitive name, using the field's typed
        /// values and comparer. With no DataFields, or with an unknown name (which logs a warning),
        /// the list itself is returned unsorted.
        /// </summary>
        public CMSList Order(string name)
        {
            if (DataFields == null)
            {
                return this;
            }

            var theField = DataFields.FirstOrDefault(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase));
            if (theField == null)
            {
                Log.Warning("order field not found: [{0}] in list [{1}]", name, ToString());
                return this;
            }

            var ordered = this.OrderBy(item => theField.ConvertValueToTypedValue(item.GetValue(name)), theField.GetCompare());
            return DataManager.CopyDef(this, ordered);
        }

        /// <summary>
        /// When SortExpression is empty, a default is chosen by CmsListTypeId and stored in
        /// SortExpression, so later calls reuse it. List types not named here keep an empty
        /// expression, and the list is returned as it is.
        /// </summary>
        public CMSList OrderList()
        {
            if (string.IsNullOrEmpty(SortExpression))
            {
                var sort = "";
                if(CmsListTypeId == CmsTypes.Activiteiten)
                {
                     sort = "PublishDateTime DESC, " +
                                "Tijdstip DESC, " +
                                "EindDatum DESC, " +
                                "EindTijd DESC";
                }
                else if(CmsListTypeId == CmsTypes.Albums)
                {
                     sort = "Order ASC, " +
                                "PublishDateTime DESC, " +
                                "Name ASC";
                }
                else if(CmsListTypeId == CmsTypes.Foto
                    || CmsListTypeId == CmsTypes.Producten
                    || CmsListTypeId == CmsTypes.Personen
                    || CmsListTypeId == CmsTypes.FAQ
                    || CmsListTypeId == CmsTypes.Link
                    || CmsListTypeId == CmsTypes.VotingAnswer
                    || CmsListTypeId == CmsTypes.VotingAnswerOptions
                    || CmsListTypeId == CmsTypes.VotingQuestionList
                    || CmsListTypeId == CmsTypes.VotingQuestion
                    || CmsListTypeId == CmsTypes.VotingAnswerSet
                    || CmsListTypeId == CmsTypes.VotingQuestionType
                    || CmsListTypeId == CmsTypes.Muziek)
                {
                     sort = "Order ASC, " +
                                "Name ASC";
                }
                else if (CmsListTypeId == CmsTypes.Pushberichten)
                {
                    sort = "Order ASC, " +
                       "CreatedOn DESC";
                }
                else if(CmsListTypeId == CmsTypes.Locaties)
                {
                     sort = "Category ASC, " +
                                "Order ASC, " +
                                "Name ASC";
                }

                // Only a chosen default is logged and stored; otherwise SortExpression stays
                // empty.
                if(!string.IsNullOrEmpty(sort))
                {
                    Log.Warning("No SortExpression available for this cmslist (Id: {0}, Type:{1}), missing column in table?", Id, CmsListTypeId);
                    SortExpression = sort;
                }
            }
            return InternalOrder(SortExpression);
        }

        public CMSList OrderList(string expression)
        {
            return InternalOrder(expression);
        }

        /// <summary>
        /// Parses a text like "Order ASC, Name" into sort keys and reorders this list in place,
        /// returning it; an empty text leaves the list unchanged.
        /// </summary>
        private CMSList InternalOrder(string expression)
        {
            if (string.IsNullOrEmpty(expression))
            {
                return this;
            }

            var sortExpressions = new List<SortExpression<CMSListContent>>();

            // Both "," and "||" separate keys, and empty pieces are dropped, so "A,,B" gives two
            // keys.
            var exprs = expression.Split(new[] { "||", "," }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string expr in exprs)
            {
                // parts, field and sortExpression are declared inside the loop, so each lambda
                // keeps its own key.
                var sortExpression = expr;

                // Each key is split on single spaces after trimming; a single word is a field with
                // no explicit direction.
                var parts = sortExpression.Trim().Split(' ');
                if (parts.Length == 1)
                {
                    sortExpressions.Add(new SortExpression<CMSListContent>(item => item.GetValue(parts[0])));
                    continue;
                }

                // With several words, the last is the direction only if it is exactly ASC or DESC
                // (case matters). The words before it, rejoined with spaces, name the field, so
                // "Publish Date DESC" sorts descending on "Publish Date".
                var field = string.Join(" ", parts.Except(new[] { parts.Last() }));
                var sort = parts.Last();

                if (sort.Equals("ASC"))
                {
                    sortExpressions.Add(new SortExpression<CMSListContent>(SortDirection.Ascending, item => item.GetValue(field)));
                    continue;
                }
                else if(sort.Equals("DESC"))
                {
                    sortExpressions.Add(new SortExpression<CMSListContent>(SortDirection.Descending, item => item.GetValue(field)));
                    continue;
                }

                // could not parse this one.
                sortExpressions.Add(new SortExpression<CMSListContent>(item => item.GetValue(sortExpression)));
            }

            CMSList result = this;
            IOrderedEnumerable<CMSListContent> ordered = null;

            // The first key starts the ordering from the list; each later key is applied to the
            // ordering built so far, in the order written.
            for (int i = 0; i < sortExpressions.Count; i++)
            {
                if (ordered == null)
                {
                    ordered = sortExpressions[i].Apply(result);
                }
                else
                {
                    ordered = sortExpressions[i].Apply(ordered, true);
                }
            }

            if (ordered != null)
            {
                // The ordering is lazy and reads from this list, so it is copied out before Clear;
                // clearing first would leave nothing to sort.
                var temp = ordered.ToList();
                result.Clear();
                result.AddRange(temp);
            }

            return result;
        }

        #endregion
    }
}
