using System;

namespace Pelvedor
{
    /// <summary>
    /// The not filter can be used to reverse the output of given filter.
    /// </summary>
    class AMNotFilter : IAMFilter
    {
        private IAMFilter filter;

        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        /// <param name="filter">given filter, will be negated</param>
        public AMNotFilter(IAMFilter filter)
        {
            this.filter = filter;
        }

        public System.Func<CMSListContent, bool> Function
        {
            get
            {
                // The inner Function is fetched again for each item, so work done in its getter,
                // such as a relation filter refresh, repeats per item.
                return (CMSListContent item) =>
                {
                    return !this.filter.Function.Invoke(item);
                };
            }
        }

        /// <summary>
        /// Gets the list definition of the given filter.
        /// </summary>
        /// <value>the definition of the given filter</value>
        public CMSList ListDefinition
        {
            get { return filter.ListDefinition; }
        }

        /// <summary>
        /// Gets a value indicating whether filterstring is empty..
        /// </summary>
        /// <value>true - if empty, false - not empty</value>
        public bool IsEmpty
        {
            get { return filter.IsEmpty; }
        }

        /// <summary>
        /// Gets the filter as string.
        /// </summary>
        /// <returns>the filter as string</returns>
        public override string ToString()
        {
            return string.Format("not {0}", filter.ToString());
        }
    }
}
