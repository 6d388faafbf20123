/*
 * Holds a list of CMSListContent items together with the list settings inherited from CMSList, and
 * adds operations for copying, converting, creating, filtering, concatenating and sorting those
 * items. Sorting runs through two paths: OrderByField sorts by one field using that field's own
 * parser and comparer from Data, while OrderBy picks a default SortExpression from CmsListTypeId
 * when none is set and passes it to OrderByDynamic. OrderByDynamic parses the expression into sort
 * keys, chains them, and rewrites the contents of this same instance, so callers see the reordered
 * list through every reference they hold.
 */
using A;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;

namespace Pelvedor
{
    [DebuggerDisplay("CMS List: {Name}", Name = "{Name}")]
    sealed class CMSLists : CMSList<CMSListContent>
    {
        /// <summary>
        /// Passing null leaves ApplicationItemId at the Guid.Empty value set by the base
        /// constructor.
        /// </summary>
        public CMSLists() : this(null)
        {
        }

        public CMSLists(ApplicationItem data)
        {
            if (data != null)
            {
                this.ApplicationItemId = data.Id;
            }
        }

        /// <summary>
        /// Exposes only a getter over the base class's Guid-keyed indexer.
        /// </summary>
        public new CMSListContent this[Guid? id]
        {
            get
            {
                return base[id];
            }
        }

        /// <summary>
        /// Each item is wrapped by calling T's constructor that takes a CMSListContent, found at
        /// runtime by Activator; if T has no such constructor, Activator throws
        /// MissingMethodException. The converted items are appended to the list returned by base
        /// Clone&lt;T&gt;.
        /// </summary>
        public CMSList<T> Cast<T>() where T : CMSListContent
        {
            List<T> newContents = new List<T>(this.Count);

            foreach (CMSListContent content in this)
            {
                var cast = (T)Activator.CreateInstance(typeof(T), content);
                newContents.Add(cast);
            }

            var result = base.Clone<T>();
            result.AddRange(newContents);
            return result;
        }

        /// <summary>
        /// Copies the list settings but no content items, so the clone starts with Count 0. Related
        /// lists, relation cache, Data and Metadata are shared by reference, not duplicated.
        /// </summary>
        public new CMSLists Clone()
        {
            CMSLists clone = new CMSLists()
            {
                Id = this.Id,
                Name = this.Name,
                Description = this.Description,
                IsActive = this.IsActive,
                UserId = this.UserId,
                ApplicationItemId = this.ApplicationItemId,
                CmsListTypeId = this.CmsListTypeId,
                DataTableId = this.DataTableId,
                RelatedCmsLists = this.RelatedCmsLists,
                ExternalRelatedCmsLists = this.ExternalRelatedCmsLists,
                RelationCache = this.RelationCache,
                SortExpression = this.SortExpression,
            };

            // Reading this.Data or this.Metadata can trigger a service load on this instance if
            // they are not cached yet.
            clone.Data = this.Data;
            clone.Metadata = this.Metadata;
            // Set last; if true, this raises DataLoadedChangedEvent on the clone, which has no
            // subscribers at this point.
            clone.DataLoaded = this.DataLoaded;

            return clone;
        }

        /// <summary>
        /// Create a new content
        /// </summary>
        /// <param name="name">Name of the content</param>
        /// <returns>Instance of the Content</returns>
        public CMSListContent New(string name = null)
        {
            // The new item is only created, not added to this list.
            var newContent = new CMSListContent()
            {
                ApplicationItemId = ApplicationItemId,
                Name = name,
                Order = 1 + (this.Count == 0 ? 0 : this.Max(x => x.Order)),
                CMSListId = this.Id,
            };

            return newContent;
        }

        public new CMSLists Load()
        {
            // The cast always succeeds because base.Load returns this instance.
            return (CMSLists)base.Load();
        }

        public CMSLists Filter(string filter)
        {
            SearchQuery query = new SearchQueryParser(this).Parse(filter);
            return ListExtensions.Filter(this, query);
        }

        public string Concat(string textTemplate)
        {
            // The template is parsed once and applied to each item, and the results are joined
            // with no separator; an empty list yields an empty string.
            StringReplacer parsed = new StringReplacer(textTemplate);
            StringBuilder result = new StringBuilder();
            foreach(var item in this)
            {
                result.Append(parsed.Replace(item));
            }
            return result.ToString();
        }

        public CMSListContent First
        {
            get
            {
                // Null when the list is empty.
                return this.FirstOrDefault();
            }
        }

        public CMSListContent Last
        {
            get
            {
                // Null when the list is empty.
                return this.LastOrDefault();
            }
        }

        public CMSLists OrderByField(string fieldName)
        {
            // Data is matched case-insensitively by field name; if no field matches, the miss is
            // traced and the list is returned unchanged.
            if (Data != null)
            {
                Field field = Data.FirstOrDefault(x => string.Equals(x.Name, fieldName, StringComparison.OrdinalIgnoreCase));
                if (field == null)
                {
                    TraceMessage.Write(StringResources.OrderBy_field_hasNotBeenFound, new object[] { fieldName, ToString() });
                    return this;
                }
                else
                {
                    // Raw item values are converted by the field's Parse so that they compare with
                    // the field's own comparer.
                    Func<CMSListContent, object> order = (x) => field.Parse(x.GetValue(fieldName));
                    return ListExtensions.Filter(this, Enumerable.OrderBy(this, order, field.GetComparer()));
                }
            }

            return this;
        }

        public CMSLists OrderBy()
        {
            // Defaults apply only when no SortExpression is set; list types not named below leave
            // order empty, and OrderByDynamic then returns the list unsorted.
            if (string.IsNullOrEmpty(SortExpression))
            {
                string order = "";
                if (CmsListTypeId == Constants.CMSListTypes.TimeLine)
                {
                    order = CMSListContent.CreatedTimestampFieldName;
                }
                else if (CmsListTypeId == Constants.CMSListTypes.GEOPolygons)
                {
                    order = CMSListContent.ModifiedTimestampFieldName;
                }
                else if (CmsListTypeId == Constants.CMSListTypes.Generic || CmsListTypeId == Constants.CMSListTypes.GEOPoints || CmsListTypeId == Constants.CMSListTypes.GEOMap
                    || CmsListTypeId == Constants.CMSListTypes.GEOPlaces || CmsListTypeId == Constants.CMSListTypes.GEOLines
                    || CmsListTypeId == Constants.CMSListTypes.Inquiry || CmsListTypeId == Constants.CMSListTypes.PersonalCard
                    || CmsListTypeId == Constants.CMSListTypes.ContentLibrary || CmsListTypeId == Constants.CMSListTypes.Folders || CmsListTypeId == Constants.CMSListTypes.Users
                    || CmsListTypeId == Constants.CMSListTypes.LogBook || CmsListTypeId == Constants.CMSListTypes.TableView)
                {
                    order = CMSListContent.OrderFieldName;
                }
                else if (CmsListTypeId == Constants.CMSListTypes.Chat)
                {
                    order = CMSListContent.ModifiedTimestampFieldName;
                }
                else if (CmsListTypeId == Constants.CMSListTypes.Questions)
                {
                    order = CMSListContent.NameFieldName;
                }

                if (!string.IsNullOrEmpty(order))
                {
                    TraceMessage.Write(StringResources.OrderBy_sortExpression_hasNotBeenSet, new object[] { Id, CmsListTypeId });
                    // Stored on the list, so later calls skip this default selection.
                    SortExpression = order;
                }
            }

            return OrderBy(SortExpression);
        }


        public CMSLists OrderBy(string fieldName)
        {
            return OrderByDynamic(fieldName);
        }

        private CMSLists OrderByDynamic(string orderExpression)
        {
            if (string.IsNullOrEmpty(orderExpression))
            {
                return this;
            }

            List<ListExtensions.OrderByFunc<CMSListContent>> funcs = new List<ListExtensions.OrderByFunc<CMSListContent>>();

            string[] separators = { " , ", ", " };
            // Entries are split only on a comma followed by a space: "Name DESC, Order" gives
            // "Name DESC" and "Order", while "A,B" stays one entry.
            string[] fields = orderExpression.Split(separators, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < fields.Length; i++)
            {
                var item = fields[i];
                string fieldName = item;

                // Split the ordeItem item by space charachter
                string[] orderPart = fieldName.Trim().Split(' ');
                // A single word is taken as the field name, with no direction argument passed.
                if (orderPart.Length == 1)
                {
                    // Only field name provided, return field value
                    funcs.Add(new ListExtensions.OrderByFunc<CMSListContent>(x => x.GetValue(orderPart[0])));
                }
                else
                {
                    // With several words, the last word is read as the direction and the rest are
                    // joined back with spaces: "Created Date DESC" sorts on "Created Date"
                    // descending.
                    string dependentFieldName = string.Join(" ", orderPart.Except(new string[] { orderPart.Last() }));
                    string order = orderPart.Last();

                    // Check wether last part is "ASC" or "DESC"
                    if (order.Equals("DESC"))
                    {
                        funcs.Add(new ListExtensions.OrderByFunc<CMSListContent>(SortDirection.Descending, x => x.GetValue(dependentFieldName)));
                    }
                    else if (order.Equals("ASC"))
                    {
                        funcs.Add(new ListExtensions.OrderByFunc<CMSListContent>(SortDirection.Ascending, x => x.GetValue(dependentFieldName)));
                    }
                    else
                    {
                        // If the last word is not exactly "DESC" or "ASC" (case-sensitive), the
                        // whole untrimmed entry is used as the field name.
                        funcs.Add(new ListExtensions.OrderByFunc<CMSListContent>(x => x.GetValue(fieldName)));
                    }
                }
            }


            IOrderedEnumerable<CMSListContent> sortedData = null;
            CMSLists sortedElements = this;

            for (int i = 0; i < funcs.Count; i++)
            {
                // The first key starts the ordering, and each later key is applied to the ordered
                // sequence built so far.
                if (sortedData == null)
                {
                    sortedData = funcs[i].GetIOrderedEnumerable(sortedElements);
                }
                else
                {
                    sortedData = funcs[i].GetIOrderedEnumerable(sortedData, true);
                }
            }

            if (sortedData != null)
            {
                // The sorted sequence is lazy over this same list, so it must be copied before
                // Clear; otherwise clearing would empty its source.
                List<CMSListContent> sorted = sortedData.ToList();
                sortedElements.Clear();
                sortedElements.AddRange(sorted);
            }

            // Returns this instance, sorted in place when any key was parsed.
            return sortedElements;
        }
    }
}
