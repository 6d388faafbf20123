/*
 * Builds the transaction-history data model for an application item. NMB keys an item by its
 * AccountId and ServerId. QMB builds an AAB model with a query on Cc_TransactionDetails filtered
 * by account and transaction id. It also passes HistoryResultSet as a second query source and
 * attaches PreprocessDataSet. That handler adds Credit, Debit, ZeroBalance and TotalAmount columns
 * to the TransactionHistory table. HistoryResultSet reads the ApplicationItem property, so that
 * property must be set before the model calls it.
 */
using System;
using System.Linq;

using Pelvedor;
using Pelvedor.Scripting;
using Pelvedor.DataModel;

namespace A
{
	[LWC("InternalCCAccountHistory")]
	internal sealed class InternalCcAccountHistory : GBC<NSB>, WD
	{
		/// <summary>
		/// The model and PreprocessDataSet both find the table by this name, so a change here
		/// affects both.
		/// </summary>
		private const string tableName = "TransactionHistory";

		ApplicationItem applicationItem;

		public InternalCcAccountHistory() : base() { }

		public ApplicationItem ApplicationItem
		{
			get { return applicationItem; }
			set { applicationItem = value; }
		}

		protected override string NMB(ApplicationItem o)
		{
			Guid accountid_ = CDB.C<Guid>(o, "AccountId", Guid.Empty);

			return string.Format("{0}:{1}", accountid_, o.ServerId.Value);
		}

		protected override NSB QMB(ApplicationItem source)
		{
			Guid accountid_ = CDB.C<Guid>(source, "AccountId", Guid.Empty);

			ILB.C(@"accountid_", accountid_);

			FYB api_ = FJB.ct_.R<FYB>();
			Pelvedor.ApplicationInfo ai_ = api_.LC;

			// With no LC there is no model, and callers get null.
			if (ai_ == null) return null;

			AAB model_ = new AAB(new Func<string>(HistoryResultSet), tableName, String.Format("select ProtouchAccountId, TransactionType, TransactionDate, Amount, Gratuity, OrderGuid from Cc_TransactionDetails where (ProtouchAccountId='{0}') and (CcTransactionId = '{1}') order by TransactionDate desc", accountid_, source.ServerId.Value));
			model_.PreProcessDataSetHandler = PreprocessDataSet;
			return model_;
		}

		void PreprocessDataSet(AAB source, System.Data.DataSet data)
		{
			if (data == null) return;

			System.Data.DataTable table = data.Tables[tableName];
			if (table == null) return;

			// The four columns are added once per data set. DataColumnCollection throws on a
			// duplicate name, so running this twice on the same table fails.
			var debitCredit = table.Columns.Add(@"Credit", typeof(bool));
			var totalGrat = table.Columns.Add(@"Debit", typeof(bool));
			var extendedAmount = table.Columns.Add(@"ZeroBalance", typeof(bool));
			var amount = table.Columns.Add(@"TotalAmount", typeof(int));

			foreach (System.Data.DataRow row in table.Rows)
			{
				// Example: Amount -1250 gives TotalAmount 1250 and Credit false. With a non-null
				// Gratuity the row is ZeroBalance; otherwise it is Debit. An Amount of 0 with a
				// null Gratuity leaves all three flags DBNull.
				var i = PHB.amt(row[@"Amount"]);
				row[@"TotalAmount"] = Math.Abs(i);

				if (i > 0)
				{
					row[@"Credit"] = true;
					row[@"Debit"] = false;
					row[@"ZeroBalance"] = false;
				}
				else if (i < 0)
				{
					row[@"Credit"] = false;
					if (!Convert.IsDBNull(row["Gratuity"]))
					{
						row[@"Debit"] = false;
						row[@"ZeroBalance"] = true;
					}
					else
					{
						row[@"Debit"] = true;
						row[@"ZeroBalance"] = false;
					}
				}
				else if (!Convert.IsDBNull(row["Gratuity"]))
				{
					row[@"Credit"] = false;
					row[@"Debit"] = false;
					row[@"ZeroBalance"] = true;
				}
			}
		}

		string HistoryResultSet()
		{
			// Returns an empty query when ServerId is unset or no EWB credential is found.
			if (!ApplicationItem.ServerId.HasValue)
			{
				PJB.R(@"ApplicationItem.Id has no value.", new object[0]);
				return string.Empty;
			}

			Guid accountid_ = CDB.C<Guid>(ApplicationItem, "AccountId", Guid.Empty);

			ILB.C(@"accountid_", accountid_);

			FYB api_ = FJB.ct_.R<FYB>();
			EWB credential_ = FJB.ct_.R<EWB>(api_.LC.Id);
			if (credential_ != null)
			{
				// This query filters by account only and, unlike the one in QMB, has no OrderGuid
				// column.
				return string.Format(@"select ProtouchAccountId, TransactionType, TransactionDate, Amount, Gratuity from Cc_TransactionDetails where (ProtouchAccountId='{0}') order by TransactionDate desc", accountid_);
			}

			return string.Empty;
		}
	}
}
