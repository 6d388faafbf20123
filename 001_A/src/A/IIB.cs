/*
 * Loads the reward list for an application item and adjusts it for the current account. TVI builds
 * an IPI request for "rewardlist", passing BuildQuery as the query method and OnDataSetLoaded as
 * the data set post-processor; YVI names the item as "rewards-" plus its id. After loading, each
 * reward's maxQty is reduced by what the account already took, and the "rewardstotal" record count
 * is written to the application's MHI store as "rewardsCnt". BuildQuery and OnDataSetLoaded read
 * the ApplicationItem property, not the item given to TVI, so that property must be set first.
 */
#region Using Directives

using System.Collections.Generic;
using System.Data;
using System.Linq;

#endregion


namespace A
{
    [RCU("InternalRewards")]
    internal sealed class IIB : GIU<WJI>, HD
    {
        private Pelvedor.ApplicationItem applicationItem;

        public IIB()
        {
        }

        public Pelvedor.ApplicationItem ApplicationItem
        {
            get { return applicationItem; }
            set { applicationItem = value; }
        }

        protected override string YVI(Pelvedor.ApplicationItem item)
        {
            return string.Format(@"rewards-{0}", item.Id);
        }

        /// <summary>
        /// Returns null, so no request is built, when the VQI settings hold no XU. Reading
        /// item.BV.Value throws if BV has no value, as with any Nullable.
        /// </summary>
        protected override WJI TVI(Pelvedor.ApplicationItem item)
        {
            VQI settings = Pelvedor.IoC.ServiceLocator.Default.Resolve<VQI>();
            Pelvedor.ApplicationInfo info = settings.XU;
            if (null == info)
            {
                return null;
            }

            // The third argument carries only rewardGUID; BuildQuery, passed as a method, produces
            // the fuller string that also has accountId.
            IPI request = new IPI(this.BuildQuery, "rewardlist", string.Format("rewardGUID={0}", item.BV.Value));
            request.PostProcessDataSetHandler = this.OnDataSetLoaded;
            return request;
        }

        /// <summary>
        /// Yields "rewardGUID=&lt;guid&gt;&amp;accountId=&lt;id&gt;". It yields an empty string
        /// when BV has no value, when no item in XU.Items has BV as its id, or when no MHI store
        /// resolves for the application id. The account id is read from the store against the
        /// rewards page.
        /// </summary>
        private string BuildQuery()
        {
            if (!ApplicationItem.BV.HasValue)
            {
                ZWI.C("No page guid in rewards", new object[0]);
                return string.Empty;
            }

            VQI settings = Pelvedor.IoC.ServiceLocator.Default.Resolve<VQI>();
            Pelvedor.ApplicationItem rewardsPage = settings.XU.Items.FirstOrDefault(this.IsRewardsPage);
            if (null == rewardsPage)
            {
                ZWI.C("No rewards page in this application setup", new object[0]);
                return string.Empty;
            }

            MHI store = Pelvedor.IoC.ServiceLocator.Default.Resolve<MHI>((object)settings.XU.Id);
            if (null != store)
            {
                ulong accountId = ZRI.amq(store.J("AccountId", 0, rewardsPage));
                return string.Format("rewardGUID={0}&accountId={1}", ApplicationItem.BV.Value, accountId);
            }

            return string.Empty;
        }

        private void OnDataSetLoaded(IPI request, DataSet data)
        {
            // Without "rewardstotal", nothing is adjusted or stored, even when "myrewards" is
            // present.
            if (!data.Tables.Contains("rewardstotal"))
            {
                ZWI.H("No total count found in rewardstotal", new object[0]);
                return;
            }

            if (data.Tables.Contains("myrewards"))
            {
                // Maps each rewardGUID to its takenQty. Two rows with the same rewardGUID make
                // ToDictionary throw.
                var takenCounts = data.Tables["myrewards"].Rows.Cast<DataRow>()
                                                   .Select(AsRow)
                                                   .ToDictionary(row => ZRI.ams(row["rewardGUID"]), row => ZRI.amu(row["takenQty"]));

                var rewards = request.DataObject as List<Pelvedor.CMSListContent>;
                if (null != rewards)
                {
                    foreach (Pelvedor.CMSListContent reward in rewards)
                    {
                        int maxQty = ZRI.amu(reward.GetValue("maxQty"));
                        // Only a positive maxQty is adjusted: with maxQty 10 and takenQty 3 the
                        // reward ends with 7. Rewards absent from myrewards keep their value.
                        if (maxQty > 0)
                        {
                            // remainder
                            if (takenCounts.ContainsKey(reward.Id))
                            {
                                reward["maxQty"] = maxQty - takenCounts[reward.Id];
                            }
                        }
                    }
                }
            }

            VQI settings = Pelvedor.IoC.ServiceLocator.Default.Resolve<VQI>();
            Pelvedor.ApplicationItem rewardsPage = settings.XU.Items.FirstOrDefault(this.MatchesRewardsPage);
            if (null == rewardsPage)
            {
                ZWI.C("No rewards page in this application setup", new object[0]);
                return;
            }

            MHI store = Pelvedor.IoC.ServiceLocator.Default.Resolve<MHI>((object)settings.XU.Id);
            if (null != store)
            {
                DataTable totals = data.Tables["rewardstotal"];
                // The finally block disposes the totals table even if reading or storing the count
                // throws.
                try
                {
                    object recordCount = ZRI.Y(totals, new[] { "RecordCount" });
                    ulong total = ZRI.amq(recordCount);
                    store.UU("rewardsCnt", total, rewardsPage);
                }
                finally
                {
                    if (null != totals)
                    {
                        totals.Dispose();
                    }
                }
            }
        }

        private bool IsRewardsPage(Pelvedor.ApplicationItem item)
        {
            return item.Id == ApplicationItem.BV.Value;
        }

        private static DataRow AsRow(DataRow row)
        {
            return row;
        }

        private bool MatchesRewardsPage(Pelvedor.ApplicationItem item)
        {
            return item.Id == ApplicationItem.BV.Value;
        }
    }
}
