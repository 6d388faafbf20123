/*
 * Holds two list providers. WGN serves account history: it reads AccountId from the item,
 * defaulting to Guid.Empty, and its pre-processing adds display flags to every row before the data
 * is used. OGN serves registered users with a query built from the id of the manager's G. Each
 * returns null from RKN while G is null. Each BuildQuery returns an empty string when
 * ApplicationItem has no ServerId.
 */
namespace A
{
	using System;
	using System.Data;

	[ON("InternalCCAccountHistory")]
	sealed class WGN: YPL <TCL>, EYL
	{
		GPL applicationItem;

		public WGN ()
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
			// The cache key combines the account id and the server id, so different accounts get
			// separate entries.
			Guid accountId = CSL.Q <Guid>(item, "AccountId", Guid.Empty);
			return string.Format(OJK.N(264374), accountId, item.ServerId.Value);
		}

		protected override TCL RKN (GPL item)
		{
			Guid accountId = CSL.Q <Guid>(item, "AccountId", Guid.Empty);
			PEL.Q(OJK.N(264409), accountId);

            if(Pelvedor.IoC.ServiceLocator.Default.Resolve<QIN>().G == null) return null;

            return new YZL (
                        new Func<string> (BuildQuery),
                        OJK.N(264492),
                        string.Format(OJK.N(264521), accountId, item.ServerId.Value))

                        {
                          PreProcessDataSetHandler = new Action<YZL, DataSet> (PreProcessDataSet)
                        };
		}

		void PreProcessDataSet (YZL sender, DataSet dataSet)
		{
            // A missing data set or table leaves everything unchanged; otherwise each row gets an
            // absolute amount and three flags.
            if (dataSet == null) return;
            DataTable dataTable = dataSet.Tables[OJK.N(264492)];
            if (dataTable == null) return;

            dataTable.Columns.Add(
                                "positive", 
                                typeof(bool)
                                );
            dataTable.Columns.Add(
                                "negative", 
                                typeof(bool)
                                );
            dataTable.Columns.Add(
                                "overtime",
                                typeof(bool)
                                );
            dataTable.Columns.Add(
                                OJK.N(264707),
                                typeof(int)
                                );
            // An amount of 5 sets positive. An amount of -3 sets overtime when validUntil has a
            // value, and negative otherwise. An amount of 0 sets overtime when validUntil has a
            // value; without one, all three flags stay DBNull.
            foreach (DataRow dr in dataTable.Rows)
            {
              int amount = BN.aen(dr["amount"]);
              dr[OJK.N(264707)] = Math.Abs(amount);  // to positive number or 0

              if (amount > 0)
              {
                  dr["positive"] = true;
                  dr["negative"] = false;
                  dr["overtime"]  = false;
              }
              else if (amount < 0)
              {
                  dr["positive"] = false;
                  if (!Convert.IsDBNull(dr["validUntil"]))
                  {
                      dr["negative"] = false;
                     dr["overtime"] = true;
                  }
                  else
                  {
                      dr["negative"] = true;
                      dr["overtime"] = false;
                  }
              }
              else  // == 0  
              {
                  if (!Convert.IsDBNull(dr["validUntil"]))  // overtime with out amount
                  {
                      dr["positive"] = false;
                      dr["negative"] = false;
                      dr["overtime"] = true;
                  }
              }
            }
		}

		/// <summary>
		/// Returns an empty string when ServerId is missing or no store resolves for the manager's
		/// G. Otherwise the query embeds only the account id.
		/// </summary>
		string BuildQuery ()
		{
			if (!ApplicationItem.ServerId.HasValue)
			{
				YK.U(OJK.N(264741));
				return string.Empty;
			}

			Guid accountId = CSL.Q <Guid>(ApplicationItem, "AccountId", Guid.Empty);
			PEL.Q(OJK.N(264409), accountId);

			QIN manager = Pelvedor.IoC.ServiceLocator.Default.Resolve<QIN>();
			if (Pelvedor.IoC.ServiceLocator.Default.Resolve<XMN>(manager.G.Id) != null)
			{
				return string.Format(OJK.N(264913), accountId);
			}

			return string.Empty;
		}
	}
	[ON("InternalCCRegisteredUsers")]
	sealed class OGN: YPL <TCL>, EYL
	{
		GPL applicationItem;

		public OGN ()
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
			return string.Format(OJK.N(263724), item.Id);
		}

		protected override TCL RKN (GPL item)
		{
            if(Pelvedor.IoC.ServiceLocator.Default.Resolve<QIN>().G == null) return null;

            // Unlike WGN, this source sets no data set hook and passes true as an extra argument.
            return new YZL (
                        new Func<string> (BuildQuery),
                        OJK.N(264962),
                        string.Format(OJK.N(264993), item.ServerId.Value), true);
		}

		/// <summary>
		/// The query uses the id of the manager's G; ServerId is only checked for presence.
		/// </summary>
		string BuildQuery ()
		{
			if (!ApplicationItem.ServerId.HasValue)
			{
				YK.U(OJK.N(263841));
				return string.Empty;
			}

			QIN manager = Pelvedor.IoC.ServiceLocator.Default.Resolve<QIN>();
			return string.Format(OJK.N(265056), manager.G.Id);
		}
	}
}
