/*
 * Two list data sources, registered through the Widget attribute, each build a SqlDataSet and
 * post-process what it loads. The rewards source reads InternalReward rows for the parent channel.
 * After loading, it derives item badges from the Balance table and saves the highest Index as the
 * parent's "LastIndex" setting; its GetQuery callback then reads that setting to ask only for
 * newer rows. The history source loads an account's history rows and, before they are used, adds
 * derived amount and classification columns. Both look up the AppSession through
 * DataService.Current, and their callbacks read ApplicationItem, so it must be set before a load
 * runs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Pelvedor;
using System.Linq;
using Pelvedor.DAO;
using FindInColleagues;
using Android.Support.V7.App;
using Android.Provider;
using Java.Net;
using Pelvedor.Remoting.Protocol;
using Android.Support.V4.App;

namespace Pelvedor.Droid
{
    [Widget("InternalRewards")]
    sealed class FragmentSpinboard : BaseWidgetDataSource<IListDataSource>, IDataChangedAware
    {        
        /// <summary>
        /// OnDataSourceLoaded reads ParentId.Value without checking HasValue, so this item needs a
        /// parent id whenever a load completes.
        /// </summary>
        public WidgetData ApplicationItem { get; set; }

        #region Methods

        /// <summary>
        /// The full type name plus the widget Id gives each widget instance its own task tag.
        /// </summary>
        protected override String GetTaskTag(WidgetData widget) => String.Format("{0}{1}", GetType().FullName, widget.Id);//$NON-NLS-1$

        /// <summary>
        /// This returns null when the session has no application. widget.ParentId must have a
        /// value, because Value is read while building the SQL text.
        /// </summary>
        protected override IListDataSource GetDataSource(WidgetData widget)
        {
            var session = DataService.Current.Get<AppSession>();
            ApplicationInfo application = session.Application;
            if (application == null)
                return null;

            // GetQuery is passed as a delegate next to the fixed query text, and
            // OnDataSourceLoaded runs after the data set is filled.
            var dataSource = new SqlDataSet(GetQuery, "", String.Format(@"Select Reward, Balance From ""InternalReward"" Where ""ChannelId"" = '{0}' Order By ""DateUtc""", widget.ParentId.Value));//$NON-NLS-1$
            dataSource.PostProcessDataSetHandler = OnDataSourceLoaded;
            return dataSource;
        }

        private string GetQuery()
        {
            if (!ApplicationItem.ParentId.HasValue)
            {
                Log.Warning("The InternalRewards widget is missing its ParentId");//NON-LOCALIZABLE
                return String.Empty;
            }

            var session = DataService.Current.Get<AppSession>();
            var parent = session.Application.Items.FirstOrDefault(item => item.Id == ApplicationItem.ParentId.Value);
            if (parent == null)
            {
                Log.Warning("Unable to find parent for channelId: {0} in Balances");//NON-LOCALIZABLE
                return String.Empty;
            }

            var settings = DataService.Current.Get<SettingsInitializer>(session.Application.Id);
            if (settings != null)
            {
                // LastIndex is stored per parent item and defaults to 0, so the first load asks
                // for every row whose Index is above 0.
                var lastIndex = DataConvert.ToUInt64(settings.GetValue("LastIndex", 0, parent));//NON-LOCALIZABLE
                return String.Format(@"Select Balance From ""InternalReward"" Where ""ChannelId"" = '{0}' And ""Index"" > {1} Order By ""DateUtc""", ApplicationItem.ParentId.Value, lastIndex);//$NON-NLS-1$
            }

            return String.Empty;
        }

        private void OnDataSourceLoaded(SqlDataSet dataSource, DataSet dataSet)
        {
            // Without the InternalReward table, neither badges nor LastIndex are updated.
            if (!dataSet.Tables.Contains("InternalReward"))//NON-LOCALIZABLE
            {
                Log.Error("The InternalReward table is missing from the loaded data");//NON-LOCALIZABLE
                return;
            }

            if (dataSet.Tables.Contains("Balance"))//NON-LOCALIZABLE
            {
                // Balance rows are keyed by ChannelId; ToDictionary throws if two rows share a
                // ChannelId.
                var balances = (from DataRow row in dataSet.Tables["Balance"].Rows select row)
                    .ToDictionary(row => DataConvert.ToGuid(row["ChannelId"]), row => DataConvert.ToInt32(row["Balance"]));//NON-LOCALIZABLE
                var items = dataSource.DataObject as List<CMSListContent>;
                if (items != null)
                {
                    foreach (var item in items)
                    {
                        // Only items with a positive Count and a matching balance row get a badge.
                        // For example, Count 7 and Balance 4 give Badge 3.
                        var count = DataConvert.ToInt32(item.GetValue("Count"));//NON-LOCALIZABLE
                        if (count > 0)
                        {
                            if (balances.ContainsKey(item.Id))
                                item["Badge"] = count - balances[item.Id];//NON-LOCALIZABLE
                        }
                    }
                }
            }

            var session = DataService.Current.Get<AppSession>();
            var parent = session.Application.Items.FirstOrDefault(item => item.Id == ApplicationItem.ParentId.Value);
            if (parent == null)
            {
                Log.Warning("Unable to find parent for channelId: {0} in Balances");//NON-LOCALIZABLE
                return;
            }

            var settings = DataService.Current.Get<SettingsInitializer>(session.Application.Id);
            if (settings != null)
            {
                // The highest loaded Index is saved as LastIndex, which raises the lower bound
                // used by the next GetQuery. The using block disposes the table when it ends.
                using (var table = dataSet.Tables["InternalReward"])//NON-LOCALIZABLE
                {
                    var lastIndex = DataConvert.ToUInt64(DataConvert.GetMaxValue(table, new[] { "Index" }));//NON-LOCALIZABLE
                    settings.SetValue("LastIndex", lastIndex, parent);//NON-LOCALIZABLE
                }
            }
        }
        #endregion
    }


    [Widget("InternalCCAccountHistory")]
    sealed class FragmentSpinboardHistory : BaseWidgetDataSource<IListDataSource>, IDataChangedAware
    {        
        public WidgetData ApplicationItem { get; set; }

        #region Methods

        protected override string GetTaskTag(WidgetData widget)
        {
            // A missing AccountId property falls back to Guid.Empty, so widgets without one share
            // a tag per parent. ParentId must have a value.
            var accountId = widget.GetProperty<Guid>("AccountId", Guid.Empty);
            return string.Format("{0}{1}{2}", GetType().FullName, accountId, widget.ParentId.Value);//$NON-NLS-1$
        }
        protected override IListDataSource GetDataSource(WidgetData widget)
        {
            var accountId = widget.GetProperty<Guid>("AccountId", Guid.Empty);
            Tracer.Write("GetDataSource - AccountId {0}", accountId);//$NON-NLS-1$
            var session = DataService.Current.Get<AppSession>();
            ApplicationInfo application = session.Application;
            if (application == null)
                return null;

            // History rows are grouped by DateUtc, Balance and LocationId, with the smallest Index
            // kept as TransactionIndex and the newest first. Results land in the "update" table,
            // which the pre-process handler reads.
            var dataSource = new SqlDataSet(CustomOverrideQueryMethod, "update", string.Format(@"Select CreditCardHistoryByUser.*, LangId, MIN(""Index"") As TransactionIndex From CreditCardHistoryByUser Where AccountId = '{0}' Group By DateUtc, Balance, LocationId Order By DateUtc DESC", accountId, widget.ParentId.Value));//$NON-NLS-1$
            dataSource.PreProcessDataSetHandler = OnDataSourceLoaded;
            return dataSource;
        }

        private void OnDataSourceLoaded(SqlDataSet dataSource, DataSet dataSet)
        {
            if (dataSet == null)
                return;

            var table = dataSet.Tables["update"];
            if (table == null)
                return;

            // The columns are added on each call, and DataColumnCollection.Add throws if the table
            // already has a column with one of these names.
            var accumulationColumn = table.Columns.Add("IsAccumulation", typeof(Boolean));//NON-LOCALIZABLE
            var customAccDateColumn = table.Columns.Add("IsCustomAccDate", typeof(Boolean));//NON-LOCALIZABLE
            var perceivedTransactionColumn = table.Columns.Add("IsPerceivedTransaction", typeof(Boolean));//NON-LOCALIZABLE
            var amountColumn = table.Columns.Add("Amount", typeof(Int32));//NON-LOCALIZABLE
            // Rows are classified by Reward. Reward 50 gives Amount 50 and IsAccumulation. Reward
            // -20 gives Amount 20 and IsPerceivedTransaction when LocationId is set, or
            // IsCustomAccDate when it is DBNull. Reward 0 with a LocationId counts as a perceived
            // transaction; with no LocationId, the three flags stay DBNull.
            foreach (DataRow row in table.Rows)
            {
                var reward = DataConvert.ToInt32(row["Reward"]);
                row["Amount"] = Math.Abs(reward);
                if (reward > 0)
                {
                    row["IsAccumulation"] = true;//NON-LOCALIZABLE
                    row["IsCustomAccDate"] = false;//NON-LOCALIZABLE
                    row["IsPerceivedTransaction"] = false;//NON-LOCALIZABLE
                }
                else if (reward < 0)
                {
                    row["IsAccumulation"] = false;//NON-LOCALIZABLE
                    var isDBNullValue = Convert.IsDBNull(row["LocationId"]);
                    if (!isDBNullValue)
                    {
                        row["IsCustomAccDate"] = false;//NON-LOCALIZABLE
                        row["IsPerceivedTransaction"] = true;//NON-LOCALIZABLE
                    }
                    else
                    {
                        row["IsCustomAccDate"] = true;//NON-LOCALIZABLE
                        row["IsPerceivedTransaction"] = false;//NON-LOCALIZABLE
                    }
                }
                else if (!Convert.IsDBNull(row["LocationId"]))
                {
                    row["IsAccumulation"] = false;//NON-LOCALIZABLE
                    row["IsCustomAccDate"] = false;//NON-LOCALIZABLE
                    row["IsPerceivedTransaction"] = true;//NON-LOCALIZABLE
                }
            }
        }

        /// <summary>
        /// This needs ApplicationItem with a parent id. It uses the same AccountId fallback as
        /// GetTaskTag. The settings object only decides whether a query is returned, since none of
        /// its values appear in the SQL.
        /// </summary>
        private string CustomOverrideQueryMethod()
        {
            if (!ApplicationItem.ParentId.HasValue)
            {
                Log.Warning("The CCAccountHistoryWidget is missing its ParentId");//NON-LOCALIZABLE
                return String.Empty;
            }
            var accountId = ApplicationItem.GetProperty<Guid>("AccountId", Guid.Empty);//$NON-NLS-1$
            Tracer.Write("GetDataSource - AccountId {0}", accountId);//$NON-NLS-1$

            var session = DataService.Current.Get<AppSession>();
            var settings = DataService.Current.Get<SettingsInitializer>(session.Application.Id);
            if (settings != null)
            {
                return string.Format(@"Select ""DateUtc"", ""Reward"", ""Balance"", ""LangId"" From ""CreditCardHistoryByUser"" Where ""AccountId"" = '{0}' Order By ""DateUtc"" DESC", accountId);//$NON-NLS-1$
            }
            return string.Empty;
        }
        #endregion
    }
}
