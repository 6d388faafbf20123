/*
 * Holds one sort condition: the relation chain to follow, the filters going with it, and the name
 * of the field to sort on.
 */
using System.Collections.Generic;

using Pelvedor.DataModel;

namespace Pelvedor.XForms
{
    /// <summary>
    /// 	Class for CMS condition used to sort
    /// </summary>
    internal sealed class SortObject
    {
        #region Properties

        public List<CMSListRelation> Relations
        {
            get;
            set;
        }
        public List<Pelvedor.CMSListFilter> Filters
        {
            get;
            set;
        }
        public string Field
        {
            get;
            set;
        }
        #endregion
    }
}
