/*
 * Two data connectors, registered under the names in their DataConnector attributes, each build a
 * WebcallDataSource from a command generator, a table name and a file path. The categories
 * connector sends a fixed command under a key that differs per item. The messages connector keeps
 * a timestamp per server item in the application settings: GenerateCommand sends it and picks a
 * full or an incremental download from it, and SaveModified stores the CreatedOn value of the
 * first returned message for the next call.
 */
using Pelvedor.IoC;
using Pelvedor.Services;
using MitaDex;
using System;
using System.Data;
using System.Linq;
using System.Web.Services;
using Uri = System.Uri;

namespace Pelvedor.Widgets
{
	[DataConnector("MessagesCategories")]
	sealed class MSGCategoriesDataConnector : DataConnector<IDataSource>, ISupportsApplicationItem
	{
		public ApplicationItem ApplicationItem { get; set; }

		public MSGCategoriesDataConnector()
		{
		}

		protected override string MakeKey(ApplicationItem properties)
		{
			// The item id is written as 32 hex digits without hyphens ("N" format) and followed by
			// ".categories", so the keys differ per item.
			return string.Format("{0}.categories", properties.Id.ToString("N"));
		}

		protected override IDataSource MakeDataSource(ApplicationItem properties)
		{
			return new WebcallDataSource(GenerateCommand, 
										  "NotificationCategories", 
										  "files/pushmessages/notificationCategories.dat", 
										  true);
		}

		string GenerateCommand()
		{
			return "NotificationGetCategories()";
		}
	}

	[DataConnector("Messages")]
	sealed class MSGDataConnector : DataConnector<IDataSource>, ISupportsApplicationItem
	{
		readonly IApplicationService applicationService;
		public ApplicationItem ApplicationItem { get; set; }

		/// <summary>
		/// Set by GenerateCommand and read before each answer is stored: only a full download
		/// replaces the cached table, an answer since the timestamp is merged into it.
		/// </summary>
		bool fullDownload = true;

		public MSGDataConnector()
		{
			applicationService = ServiceLocator.Default.Resolve<IApplicationService>();
		}

		protected override string MakeKey(ApplicationItem properties)
		{
			// A fixed key, unlike the categories connector, so every item shares the same key.
			return "messages";
		}

		protected override IDataSource MakeDataSource(ApplicationItem properties)
		{
			var ds = new WebcallDataSource(GenerateCommand, 
										  "NotificationMessages", 
										   "files/pushmessages/messages.dat",
										   fullDownload);
			ds.PreProcessDataSetHandler = (source, result) => source.SkipMerge = fullDownload;
			ds.PostProcessDataSetHandler = SaveModified;
			return ds;
		}

		 string GenerateCommand()
         {
         	// The timestamp is stored per server parent, found among the application's items by
         	// this item's ServerId; without it an empty command is returned.
         	var serverParent = applicationService.CurrentApplication.Items.FirstOrDefault
				(item => item.Id == ApplicationItem.ServerId.Value);

			if (serverParent == null)
			{
				Log.Warning("No valid server parent could be found.");
				return string.Empty;
			}

			var settingsService = ServiceLocator.Default.Resolve<IApplicationSettingsService>(applicationService.CurrentApplication.Id);
			if (settingsService != null)
			{
				// A stored 0, which is also the default when nothing was saved, means a full
				// download; a saved 1500, for example, is sent as ts 1500 with fullDownload false.
				var ts = Global.DBULong(settingsService.LoadValue("Timestamp", 0, serverParent));
				fullDownload = ts == 0;
				
				return string.Format("GetPushMessages([{0}], [{1}], [{2}])", applicationService.CurrentApplication.Id,
					applicationService.CurrentApplication.ApplicationUser, ts);
			}
			return string.Empty;
		}

         void SaveModified(WebcallDataSource datasource, DataSet result)
		{
			Arg.NotNull("datasource", datasource);
			Arg.NotNull("result", result);

			// Answers without a NotificationMessages table leave the stored timestamp unchanged.
			if (!result.Tables.Contains("NotificationMessages"))
			{
				return;
			}

			var serverParent = applicationService.CurrentApplication.Items.FirstOrDefault
				(item => item.Id == ApplicationItem.ServerId.Value);

			if (serverParent == null)
			{
				Log.Warning("No valid server parent could be found.");
				return;
			}

			var messagesTable = result.Tables["NotificationMessages"];
			// Only the first row's CreatedOn is saved, and only when rows came back, so an empty
			// answer keeps the old timestamp for the next command.
			if (messagesTable.Rows.Count > 0)
			{
				var timestamp =
					  Global.DBULong((messagesTable.Rows[0]).FirstField("CreatedOn"));
				ServiceLocator.Default.Resolve<IApplicationSettingsService>(applicationService.CurrentApplication.Id).SaveValue("Timestamp",
							 timestamp, serverParent);
			}
		}
	}
}
