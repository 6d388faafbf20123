/*
 * Exposes an application item's children and data sources as a read-only IDataSource list, with no
 * network or cache behind it. The three flags from the constructor decide which groups end up in
 * the list, while Update, refresh and parsing are all no-ops.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelvedor
{
	internal class ApplicationItemDataSource : IDataSource
	{
		public NetworkRequest Request
		{
			get;
			set;
		}

		ApplicationItem applicationItem;
		bool includeServerSide;
		bool includeClientSide;
		bool includeDataSources;

        /// <summary>
        /// Built fresh on every read: server-side children first, then client-only children, then
        /// data sources, each group only if its flag is set. A null item yields an empty list, and
        /// assignments are ignored.
        /// </summary>
        public object DataObject
        {
            get
			{
                if (applicationItem != null) 
				{
                    List<ApplicationItem> all = new List<ApplicationItem>();
                    if (this.includeServerSide)
						all.AddRange(applicationItem.Children.Where(item => !item.IsClientOnly));
					if (this.includeClientSide)
						all.AddRange(applicationItem.Children.Where(item => item.IsClientOnly));
					if (this.includeDataSources)
                        all.AddRange(applicationItem.DataSources);
					return all;
                }
                return new List<ApplicationItem>();
			}
            set
			{
			}
        }

		public ApplicationItemDataSource (ApplicationItem item, bool includeServerSideItems, bool includeClientSideItems, bool includeDataSources)
		{
			applicationItem = item;
			this.includeServerSide = includeServerSideItems;
			this.includeClientSide = includeClientSideItems;
			this.includeDataSources = includeDataSources;
		}

		public event DataSourceUpdateCompletedEventHandler UpdateCompleted;
		public event DataSourceUpdateFailedEventHandler UpdateFailed;
		public event Action DidStartParsing;
		public event Action DidStartUpdating;

		public void Update (bool forceRefresh = false)
		{
			// nothing
		}

        /// <summary>
        /// Always fails with a null list; callers must read DataObject directly.
        /// </summary>
        public bool TryParseDataAsList<T>(out IList<T> list)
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
		/// Reports the current time, so the data always looks new.
		/// </summary>
		public DateTime DataAge
		{
			get
			{
				return DateTime.Now;
			}
		}
	}
}
