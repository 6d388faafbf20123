using System.Linq;
using System.Collections.Generic;

namespace Pelvedor
{
    using Pelvedor.DataModel;

    /// <summary>
    /// Relation filter filters the contents by checking if the value from the cell exist in the filter result from filtering foreign table.
    /// </summary>
    class AMRelationFilter : IAMFilter
    {
        private HashSet<string> filterValues;
        private string lastFilterString = null;
        private AMForeignKey relation;
        private IAMFilter foreignFilter;

        /// <summary>
        /// Gets the datatable.
        /// </summary>
        /// <value>the datatable</value>
        public AMDataTable DataTable
        {
            get { return relation.ForeignCMSList.DataTable; }
        }

        /// <summary>
        /// Gets or sets the foreign filter.
        /// </summary>
        /// <value>the foreign filter</value>
        public IAMFilter ForeignFilter
        {
            get { return foreignFilter; }
            set { foreignFilter = value; }
        }

        /// <summary>
        /// Gets the relation.
        /// </summary>
        /// <value>the relation</value>
        public AMForeignKey Relation
        {
            get { return relation; }
        }

        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        /// <param name="relation">The relation</param>
        /// <param name="foreignFilter">the foreign filter</param>
        public AMRelationFilter(AMForeignKey relation, IAMFilter foreignFilter)
        {
            // foreignFilter is not checked, but UpdateHashSet calls ToString on it, so it must be
            // non-null.
            Arg.NotNull(relation);

            this.relation = relation;
            this.foreignFilter = foreignFilter;
            UpdateHashSet();
        }

        /// <summary>
        /// Updates the foreign hast set table values. How often? When the filter test changes.
        /// </summary>
        private void UpdateHashSet()
        {
            string filterAsStr = foreignFilter.ToString();

            if (!string.Equals(filterAsStr, lastFilterString))
            {
                lastFilterString = filterAsStr;
                filterValues = new HashSet<string>();

                // An empty foreign filter leaves the set empty, so no local row passes.
                if (!foreignFilter.IsEmpty)
                {
                    foreach (var line in relation.ForeignCMSList.Where(foreignFilter.Function))
                    {
                        // Null cells become "". Values are compared as text, so 1 and "1" match.
                        string value = (line.GetValue(relation.ForeignColumn.Name) ?? string.Empty).ToString();
                        filterValues.Add(value);
                    }
                }
            }
        }

        /// <summary>
        /// Check if the given string value is exist in foreign hast set filter from the foreign filtering.
        /// </summary>
        /// <param name="item">the given contents</param>
        /// <returns>true - if so, false - if not</returns>
        private bool EvaluationFilter(CMSListContent item)
        {
            string value = (item.GetValue(relation.LocalColumn.Name) ?? string.Empty).ToString();
            return filterValues.Contains(value);
        }

        System.Func<CMSListContent, bool> IAMFilter.Function
        {
            get
            {
                // Refreshes the cache each time the delegate is requested, not on each evaluation.
                UpdateHashSet();
                return EvaluationFilter;
            }
        }

        /// <summary>
        /// Gets the listdefinition of the filter.
        /// </summary>
        /// <value>the listdefinition of the filter</value>
        public CMSList ListDefinition
        {
            get { return relation.LocalCMSList; }
        }


        /// <summary>
        /// Gets a value indicating whether filterstring is empty..
        /// </summary>
        /// <value>true - if empty, false - not empty</value>
        bool IAMFilter.IsEmpty
        {
            get { return foreignFilter.IsEmpty; }
        }

        /// <summary>
        /// Gets the filter as string.
        /// </summary>
        /// <returns>the filter as string</returns>
        public override string ToString()
        {
            return string.Format("[{0}] in ({1}.{2})", relation.LocalColumn.Name, DataTable.Name, foreignFilter);
        }
    }
}
