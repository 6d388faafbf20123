/*
 * Exposes an ApplicationItem's children and data sources as a plain list through the TCL members,
 * with no loading of its own. The include flags fixed at construction decide which groups
 * DataObject returns. The update, typed-list and refresh members produce nothing: QP is empty, ZFN
 * reports failure and CanRefresh is false.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace A
{
    internal sealed class ChildrenDataSource : TCL
    {
        private Pelvedor.NetworkRequest request;
        private bool includeServerChildren;
        private bool includeClientOnlyChildren;
        private bool includeDataSources;
        private Pelvedor.ApplicationItem item;

        public ChildrenDataSource(Pelvedor.ApplicationItem item, bool includeServerChildren, bool includeClientOnlyChildren, bool includeDataSources)
        {
            this.item = item;
            this.includeServerChildren = includeServerChildren;
            this.includeClientOnlyChildren = includeClientOnlyChildren;
            this.includeDataSources = includeDataSources;
        }

        public Pelvedor.NetworkRequest Request
        {
            get
            {
                return request;
            }
            set
            {
                request = value;
            }
        }

        /// <summary>
        /// Each read builds a new list of server children, then client-only children, then data
        /// sources, taking each group only when its flag is set. A null item gives an empty list,
        /// and assignments are ignored.
        /// </summary>
        public object DataObject
        {
            get
            {
                if (item != null)
                {
                    List<Pelvedor.ApplicationItem> result = new List<Pelvedor.ApplicationItem>();
                    if (includeServerChildren)
                    {
                        result.AddRange(item.Children.Where(child => !child.IsClientOnly));
                    }
                    if (includeClientOnlyChildren)
                    {
                        result.AddRange(item.Children.Where(child => child.IsClientOnly));
                    }
                    if (includeDataSources)
                    {
                        result.AddRange(item.DataSources);
                    }
                    return result;
                }
                return new List<Pelvedor.ApplicationItem>();
            }
            set
            {
            }
        }

        public event Pelvedor.DataSourceUpdateCompletedEventHandler VNL;

        public event Pelvedor.DataSourceUpdateFailedEventHandler QKL;

        public event Action LKL;

        public event Action NKL;

        public void QP(bool value = false)
        {
        }

        /// <summary>
        /// Never produces a list: whatever T is, list comes back null and the result is false.
        /// </summary>
        public bool ZFN<T>(out IList<T> list)
        {
            list = null;
            return false;
        }

        public bool CanRefresh
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Reports the current time on every read.
        /// </summary>
        public DateTime GFN
        {
            get
            {
                return DateTime.Now;
            }
        }
    }
}
