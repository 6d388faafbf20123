/*
 * Supplies a list of CMSListContent items that comes from a table cached in an encrypted file and
 * is refreshed by running a webcall command. Update first publishes the cached table, then decides
 * from age, force flag and missing data whether to start PerformUpdate. PerformUpdate gets the
 * command text from GetCommand, runs it through a WebCallCommandHandler, takes one table from the
 * resulting DataSet and merges it into the cached copy or replaces it. The merged table is saved
 * back to the file and converted into DataObject. Subscribers learn the outcome through the start,
 * completed and failed events.
 */
using System;
using System.Collections.Generic;
using System.Data;
using MitaDex;
using System.Linq;
using System.IO;


using Arg = Pelvedor.Arg;
using Log = System.Log;

#pragma warning disable 612
namespace Pelvedor
{
	internal class WebcallDataSource : IDataSource
	{
        /// <summary>
        /// Provides the current application, which locates the cache file and is passed to the
        /// encrypted read and save calls.
        /// </summary>
        private readonly Pelvedor.Services.IApplicationService applicationService;

		internal string FileName
		{
			get;
			set;
		}

		/// <summary>
		/// Evaluated anew inside each PerformUpdate, so the command text can change between
		/// refreshes.
		/// </summary>
		internal Func<string> GetCommand
		{
			get;
			private set;
		}

		/// <summary>
		/// When blank, the result table is chosen by its "cmscontent_" name prefix instead.
		/// </summary>
		internal string TableName
		{
			get;
			private set;
		}

		/// <summary>
		/// Marked obsolete with error set to true, so any code that uses this property fails to
		/// compile.
		/// </summary>
		[Obsolete("The network request will be ignored and is here because of legacy code", true)]
		public NetworkRequest Request
		{
			get;
			set;
		}

		/// <summary>
		/// When true, each result replaces the cached table instead of being merged into it.
		/// </summary>
		internal bool SkipMerge
		{
			get;
			set;
		}

		/// <summary>
		/// Created on first access; when non-empty, these column names are the keys for the merge.
		/// </summary>
		internal List<string> PrimaryKeys
		{
			get
			{
				if (primaryKeys == null)
				{
					primaryKeys = new List<string>();
				}
				return primaryKeys;
			}
		}


		public event DataSourceUpdateCompletedEventHandler UpdateCompleted;
		public event DataSourceUpdateFailedEventHandler UpdateFailed;

		/// <summary>
		/// Both handlers receive the whole result DataSet: the pre-handler before a table is
		/// selected, the post-handler after DataObject has been updated and before UpdateCompleted
		/// fires.
		/// </summary>
		internal System.Action<WebcallDataSource, DataSet> PreProcessDataSetHandler { get; set; }
		internal System.Action<WebcallDataSource, DataSet> PostProcessDataSetHandler { get; set; }

		public event System.Action DidStartParsing;
		public event System.Action DidStartUpdating;

		private WebCallCommandHandler commandHandler;
		private List<string> primaryKeys;

		public bool CanRefresh
		{
			get;
			set;
		}

		/// <summary>
		/// The cache file's last write time in local time. Without a cache file it is
		/// default(DateTime), which makes the age in Update exceed any practical Timeout.
		/// </summary>
		public System.DateTime DataAge
		{
			get
			{
				if(FileManager.BlobExists(applicationService.CurrentApplication, FileName))
				{
					var date = DateTime.MinValue;
					FileManager.PerformOperation(() =>
					{
                            date = File.GetLastWriteTime(Path.Combine(applicationService.CurrentApplication.CacheFolder, FileName));
					});

					return date;
				}
				return default(DateTime);
			}
		}

		public object DataObject
		{
			get;
			set;
		}

		/// <summary>
		/// Every public constructor chains here, so each instance has its own handler, restricted
		/// to PelvedorMethodAttribute methods on the resolved usage service, plus a 30-minute
		/// refresh timeout.
		/// </summary>
		private WebcallDataSource()
		{
		    this.applicationService = IoC.ServiceLocator.Default.Resolve<Pelvedor.Services.IApplicationService>();

			commandHandler = new WebCallCommandHandler("WebcallDataSource", typeof (PelvedorMethodAttribute));
			commandHandler.RegisterCommandLibraryInstance(IoC.ServiceLocator.Default.Resolve<IPelvedorUsageService>());

			CanRefresh = true;
			Timeout = TimeSpan.FromMinutes(30);
		}

		/// <summary>
		/// 	Initializes a new instance of the <see cref="WebcallDataSource" /> class using the supplied parameters.
		/// </summary>
		/// <param name = "getCommand">The webcall command.</param>
		public WebcallDataSource(Func<string> getCommand, string tableName, string filename) : this(getCommand, tableName, filename, false)
		{
		}

		/// <summary>
		/// 	Initializes a new instance of the <see cref="WebcallDataSource" /> class using the supplied parameters.
		/// </summary>
		/// <param name = "getCommand">The webcall command.</param>
		public WebcallDataSource (Func<string> getCommand, string tableName, string filename, bool skipMerge) : this()
		{
			Arg.NotNull("getCommand", getCommand);

			GetCommand = getCommand;
			TableName = tableName;
			FileName = filename;
			SkipMerge = skipMerge;
		}


		#region IDataSource Members

		/// <summary>
		/// 	Updates the data object of the <see cref="IDataSource" />.
		/// </summary>
		public virtual void Update(bool forceRefresh = false)
		{
			if (GetCommand == null)
			{
				Log.Warning("Cannot perform the update because no command has been specified.");
				return;
			}

			// Use the cached data if we haven't got any data yet
			if (DataObject == null)
			{
				DataTable datatable = FromFile ();
				if (datatable != null)
				{
					DataObject = datatable.ConvertTo<CMSListContent>("ExtraFields");
					FireUpdateComplete ();
				}
			}

			// Refreshes when there is still no data, when forced, or when the cache is at least
			// Timeout old. For example, a file written 40 minutes ago with the default 30-minute
			// Timeout triggers a refresh. When cached data was just published, UpdateCompleted can
			// therefore fire twice: once here and once after the refresh.
			if (DataObject == null || forceRefresh || DateTime.Now - DataAge >= this.Timeout)
			{
				AppData.MitaDex.StartTask(PerformUpdate);
			}
		}

	    private void PerformUpdate(ProgressCallback progress, object userState)
	    {
            FireDidStartUpdating();

            var isadministrator = false;

            var command = GetCommand();

            Log.InfoWithCategory("servercall", "UsageSvc:{0}", command);

            // Any result other than a DataSet, including null, ends in UpdateFailed with null and
            // leaves DataObject unchanged.
            var commandresult = this.commandHandler.HandleCommandWithResult(command, out isadministrator);

            if (commandresult != null)
            {
                var ds = commandresult as DataSet;
                if (ds != null)
                {
                    var preprocess = this.PreProcessDataSetHandler;
                    if (preprocess != null)
                    {
                        preprocess(this, ds);
                    }

                    DataTable dt = null;

                    if (!string.IsNullOrWhiteSpace(TableName))
                    {
                        if (!ds.Tables.Contains(TableName))
                        {
                            FireUpdateFailed(null);

                            Log.Warning("Requested table '{0}' not available in the result dataset.", TableName);
                            return;
                        }

                        dt = ds.Tables[TableName];
                    }
                    else
                    {
                        // Names are lowercased and compared ordinally, so "CMSContent_News"
                        // matches; when several tables match, the first in the DataSet's table
                        // order is used.
                        var tableNames =
                            ds.Tables.Cast<DataTable>()
                              .Where(table => table.TableName.ToLower().StartsWith("cmscontent_", StringComparison.Ordinal))
                              .Select(table => table.TableName)
                              .ToList();

                        if (tableNames.Count == 0)
                        {
                            FireUpdateFailed(null);
                            return;
                        }

                        dt = ds.Tables[tableNames.FirstOrDefault()];
                    }

                    // A replacement sets this to 1 so the save and conversion below still happen;
                    // a merge uses the count returned by MergeTable.
                    var rowsMerged = 0;
                    var target = FromFile();
                    if (target == null || SkipMerge)
                    {
                        target = dt;
                        rowsMerged = 1;
                    }
                    else
                    {
                        // Add missing columns if applicable
                        foreach (DataColumn column in dt.Columns.Cast<DataColumn>())
                        {
                            if (!target.Columns.Contains(column.ColumnName))
                            {
                                Log.Debug("Missing column '{0}' in the local copy.", column.ColumnName);
                                target.Columns.Add(column.ColumnName, column.DataType);
                            }
                        }

                        if (PrimaryKeys.Count > 0)
                        {
                            rowsMerged = MitaDex.DBHelper.MergeTable(target, dt, primaryKeys.ToArray());
                        }
                        else if (target.Columns.Contains("Id") && dt.Columns.Contains("Id"))
                        {
                            // Without primary keys, a webcall result is only merged when both tables have an "Id" column.
                            rowsMerged = MitaDex.DBHelper.MergeTable(target, dt);
                        }
                        else
                        {
                            target = dt;
                            rowsMerged = 1;
                        }
                    }

                    // When the merge changes nothing, the file is not rewritten and DataObject
                    // keeps its current items, unless it was still null.
                    if (rowsMerged > 0)
                    {
                        AppData.MitaDex.SaveEncryptedDataTable(target, FileName, Session.Current.CurrentCrypto, applicationService.CurrentApplication);
                    }

                    if (rowsMerged > 0 || DataObject == null)
                    {
                        DataObject = target.ConvertTo<CMSListContent>("ExtraFields");
                    }

                    var postprocess = this.PostProcessDataSetHandler;
                    if (postprocess != null)
                    {
                        postprocess(this, ds);
                    }

                    FireUpdateComplete();
                }
                else
                {
                    FireUpdateFailed(null);
                }
            }
            else
            {
                FireUpdateFailed(null);
            }
        }

	    /// <summary>
	    /// Each Fire method copies the event to a local first, so the null check and the call use
	    /// the same delegate.
	    /// </summary>
	    private void FireUpdateFailed(object o)
	    {
	        var handler = UpdateFailed;

            if (handler != null)
            {
                handler(o);
            }
        }

        private void FireDidStartUpdating()
	    {
	        var handler = DidStartUpdating;
            if (handler != null)
            {
                handler();
            }
        }

        private void FireUpdateComplete()
	    {
            var handler = this.UpdateCompleted;

            if (handler != null)
            {
                handler();
            }
        }

        /// <summary>
        /// Maximum age of the cached file before Update starts a refresh; 30 minutes unless
        /// changed.
        /// </summary>
        internal TimeSpan Timeout
		{
			get;
			set;
		}

		/// <summary>
		/// Returns null when the application has no cache file of that name, which Update and
		/// PerformUpdate read as "no cached data".
		/// </summary>
		private DataTable FromFile ()
		{
			if (FileManager.BlobExists(applicationService.CurrentApplication, FileName))
			{
				return AppData.MitaDex.ReadEncryptedDataTable (FileName, Session.Current.CurrentCrypto, applicationService.CurrentApplication);
			}

			return null;
		}

		/// <summary>
		/// 	Parses the data contained in the <see cref = "IDataSource" /> into an items of type<see cref = "T" />.
		/// </summary>
		/// <typeparam name = "T">A type implementing <see cref = "IDataItem" /> to parse the items in the data object into.</typeparam>
		/// <param name = "list">A list of items of type<see cref = "T" /></param>
		/// <returns>bool indicating whether the <see cref = "IDataSource" /> contains data items of the specified type.</returns>
		public bool TryParseDataAsList<T>(out IList<T> list)
		{
			// Only CMSListContent is supported, and it succeeds only when DataObject implements
			// IList<CMSListContent>; any other T yields null and false.
			if (typeof(T).Equals(typeof(CMSListContent)))
			{
				list = DataObject as IList<T>;
				return list != null;
			}

			list = null;
			return false;
		}


		#endregion
	}
}
