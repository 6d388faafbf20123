/*
 * Supplies the data source for items registered as InternalRewards. RKN returns a YZL list source
 * whose query is built later by BuildQuery and embeds the item's server id and an experience value
 * loaded from a store for the matching container. When data arrives, PostProcessDataSet writes
 * each costed entry's remaining currency into the list. It also saves the returned experience back
 * to the same store, so the next query uses the new value. Both steps read ApplicationItem, which
 * must be set with a ServerId.
 */
namespace A
{
	using System;
	using System.Linq;
	using System.Data;
	using System.Collections.Generic;

	[ON("InternalRewards")]
	sealed class RGN: YPL <TCL>, EYL
	{
		GPL applicationItem;

		public RGN ()
		{
		}

		public GPL ApplicationItem
		{
			set
			{
				this.applicationItem = value;
			}

			get
			{
				return this.applicationItem;
			}
		}


		protected override string CKN (GPL item)
		{
			return string.Format (OJK.N(263724), item.Id);
		}

		/// <summary>
		/// Returns null while the manager has no G. BuildQuery is passed as a delegate, so it reads
		/// ApplicationItem when the query is built, not the item given here.
		/// </summary>
		protected override TCL RKN (GPL item)
		{
			if (Pelvedor.IoC.ServiceLocator.Default.Resolve<QIN> ().G == null)
			{
				return null;
			}

			return new YZL (
                        new Func<string> (BuildQuery),
                        "Lijst",
                        string.Format (OJK.N(263768), item.ServerId.Value))
			{
                PostProcessDataSetHandler = new Action<YZL, DataSet> (PostProcessDataSet)
			};
		}

		/// <summary>
		/// Returns an empty string when ServerId is missing, no container matches it, or no store
		/// resolves. The stored experience defaults to 0 when nothing has been saved.
		/// </summary>
		string BuildQuery ()
		{
			if (!ApplicationItem.ServerId.HasValue)
			{
				YK.U (OJK.N(263841));
				return string.Empty;
			}

			QIN manager = Pelvedor.IoC.ServiceLocator.Default.Resolve<QIN> ();
			GPL container = manager.G.Items.FirstOrDefault (IsCurrentContainer);

			if (container == null)
			{
				YK.U ("Dataprovider_containerinstance_not_found");
				return string.Empty;
			}

			XMN store = Pelvedor.IoC.ServiceLocator.Default.Resolve<XMN> (manager.G.Id);

			if (store != null)
			{
				ulong experience = BN.aej (store.LoadValue (OJK.N(214662), 0, container));
				return string.Format (OJK.N(264094), ApplicationItem.ServerId.Value, experience);
			}

			return string.Empty;
		}

		/// <summary>
		/// If the experience table is missing, nothing happens, and the currency step is skipped as
		/// well.
		/// </summary>
		void PostProcessDataSet (YZL sender, DataSet dataSet)
		{
            if(!dataSet.Tables.Contains(OJK.N(24877)))
            {
                YK.G (OJK.N(264147));

                return;
            }


            /** 
              * Copy the Users' Currency into the list data.
             **/

            if(dataSet.Tables.Contains (OJK.N(264311)))
            {
                // Maps each LeaderboardId to an amount; ToDictionary throws if a LeaderboardId
                // repeats.
                Dictionary <Guid, int> idsAmounts = dataSet.Tables[OJK.N(264311)].Rows
                    .Cast <DataRow> ()
                    .Select (row => row)
                    .ToDictionary (
                        row => BN /* SafeConvert */.ael (row["LeaderboardId"]), 
                        row => BN /* SafeConvert */.aen (row[OJK.N(264311)]));

                var relatedDataCms = sender.DataObject as List<Pelvedor.CMSListContent>;
                {
                    if (relatedDataCms != null)
                    {
                        foreach(Pelvedor.CMSListContent listContent in relatedDataCms)
                        {
                            int cost = BN /* SafeConvert */.aen (listContent.GetValue ("Cost"));

                            // Only entries with a positive cost and a matching id change. For
                            // example, a cost of 100 and an amount of 30 store 70.
                            if(cost > 0) 
                            {
                                if(idsAmounts.ContainsKey (listContent.Id)) 
                                {
                                    listContent["ApplicationUserCurrency"] = cost - idsAmounts[listContent.Id];
                                }
                            }
                        }
                    }
                }
            }


            QIN manager = Pelvedor.IoC.ServiceLocator.Default.Resolve<QIN> ();
            GPL container = manager.G.Items.FirstOrDefault (IsPostProcessContainer);

            if (container == null)
            {
                YK.U ("Dataprovider_containerinstance_not_found");
                return;
            }

            XMN store = Pelvedor.IoC.ServiceLocator.Default.Resolve<XMN> (manager.G.Id);

            if (store != null)
            {
                /** 
                  * Store the users' experience balance.
                 **/

                using(DataTable dataTable = dataSet.Tables [OJK.N(24877)])
                {
                    // Reads the experience column through BN.R and saves the converted value for
                    // the container matching ServerId.
                    ulong experience = BN.aej (BN.R (dataTable, new string[] { "experience" }));
                    store.SaveValue (OJK.N(214662), experience, container);
                }
            }
		}

        /// <summary>
        /// Both predicates match on ServerId.Value, so ServerId must be set when they run.
        /// </summary>
        bool IsCurrentContainer (GPL container) => container.Id == ApplicationItem.ServerId.Value;
        bool IsPostProcessContainer (GPL container) => container.Id == ApplicationItem.ServerId.Value;
	}
}
