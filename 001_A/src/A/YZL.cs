/*
 * Keeps a locally cached, encrypted DataTable in step with data returned by running a command, and
 * exposes it as a list of CMSListContent. QP first fills DataObject from the cache file, then
 * queues a background DownloadData when there is no data, a refresh is forced, or the cache is
 * older than Timeout. DownloadData runs the command, picks one table from the resulting DataSet,
 * merges it into the cached table or replaces it, saves it when something changed and rebuilds
 * DataObject. Listeners get a started event before the download, then either a data-changed or a
 * failed event.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using A;
using Pelvedor;
using Newtonsoft.Json;

namespace A
{
	internal sealed class YZL : TCL
	{
		private readonly Pelvedor.Services.IApplicationService appSettings;
		private MZL service;
		private List<string> keyColumns;
		private bool canRefresh;
		private object dataObject;
		private string fileName;
		private Func<string> getCommand;
		private string tableName;
		private bool skipMerge;
		private Action<YZL, DataSet> preProcessDataSetHandler;
		private Action<YZL, DataSet> postProcessDataSetHandler;
		private TimeSpan timeout;

		[Obsolete("The network request will be ignored and is here because of legacy code", true)]
		public NetworkRequest Request { get; set; }

		public event Pelvedor.DataSourceUpdateCompletedEventHandler VNL;
		public event Pelvedor.DataSourceUpdateFailedEventHandler QKL;
		public event Action LKL;
		public event Action NKL;

		public bool CanRefresh
		{
			get
			{
				return this.canRefresh;
			}
			set
			{
				this.canRefresh = value;
			}
		}

		public DateTime GFN
		{
			get
			{
				// A missing cache file yields DateTime.MinValue, so the age check in QP always
				// exceeds Timeout and a download is queued.
				if (FileManager.BlobExists(this.appSettings.G, this.FileName))
				{
					var lastWriteTime = DateTime.MinValue;

					FileManager.PerformOperation(() => lastWriteTime = File.GetLastWriteTime(Path.Combine(this.appSettings.G.CacheFolder, this.FileName)));
					return lastWriteTime;
				}

				return DateTime.MinValue;
			}
		}


		public object DataObject
		{
			get
			{
				return this.dataObject;
			}
			set
			{
				this.dataObject = value;
			}
		}

		internal string FileName
		{
			get
			{
				return this.fileName;
			}
			set
			{
				this.fileName = value;
			}
		}

		internal Func<string> GetCommand
		{
			get
			{
				return this.getCommand;
			}
			private set
			{
				this.getCommand = value;
			}
		}

		internal string TableName
		{
			get
			{
				return this.tableName;
			}
			private set
			{
				this.tableName = value;
			}
		}

		internal bool SkipMerge
		{
			get
			{
				return this.skipMerge;
			}
			private set
			{
				this.skipMerge = value;
			}
		}

		internal Action<YZL, DataSet> PreProcessDataSetHandler
		{
			get
			{
				return this.preProcessDataSetHandler;
			}
			set
			{
				this.preProcessDataSetHandler = value;
			}
		}

		internal Action<YZL, DataSet> PostProcessDataSetHandler
		{
			get
			{
				return this.postProcessDataSetHandler;
			}
			set
			{
				this.postProcessDataSetHandler = value;
			}
		}

		/// <summary>
		/// Created on first read; DownloadData reads keyColumns directly only after au_.Count has
		/// run, so the list exists by then.
		/// </summary>
		internal List<string> au_
		{
			get
			{
				if (this.keyColumns == null)
				{
					this.keyColumns = new List<string>();
				}

				return this.keyColumns;
			}
		}

		internal TimeSpan Timeout
		{
			get
			{
				return this.timeout;
			}
			set
			{
				this.timeout = value;
			}
		}

		/// <summary>
		/// Both public constructors chain here, so the services, CanRefresh = true and the
		/// 30-minute Timeout are set before the command, table and file are assigned.
		/// </summary>
		private YZL()
		{
			this.appSettings = Pelvedor.IoC.ServiceLocator.Default.Resolve<Pelvedor.Services.IApplicationService>();
			this.service = new MZL(OJK.N(124724), typeof(Pelvedor.Addins.CommandMethodAttribute));
			this.service.RegisterCommandLibraryInstance(Pelvedor.IoC.ServiceLocator.Default.Resolve<Pelvedor.IPelvedorUsageService>());
			this.CanRefresh = true;
			Timeout = TimeSpan.FromMinutes(30);
		}

		public YZL(Func<string> getCommand, string tableName, string fileName) : this(getCommand, tableName, fileName, false)
		{
		}

		/// <summary>
		/// With skipMerge true, every download replaces the cached table instead of merging into
		/// it.
		/// </summary>
		public YZL(Func<string> getCommand, string tableName, string fileName, bool skipMerge) : this()
		{
			Guard.NotNull(OJK.N(124759), getCommand);
			GetCommand = getCommand;
			TableName = tableName;
			FileName = fileName;
			SkipMerge = skipMerge;
		}

		public void QP(bool force = false)
		{
			if (GetCommand == null)
			{
				YK.U(OJK.N(124329));
				return;
			}

			// The cache is read only while DataObject is still null, and listeners are told at
			// once so cached rows show before any download finishes.
			if (DataObject == null)
			{
				DataTable cachedTable = this.LoadCachedTable();
				if (cachedTable != null)
				{
					DataObject = AN.D<CMSListContent>(cachedTable, OJK.N(124459));
					this.RaiseDataChanged();
				}
			}

			// Example: with Timeout at 30 minutes, a cache written 10 minutes ago and force false,
			// nothing is queued; at 31 minutes a download starts.
			if (DataObject == null || force || DateTime.Now - this.GFN >= Timeout)
			{
				AppData.MitaDex.StartTask(this.DownloadData, null, null, 1, 0);
			}
		}

		private void DownloadData(ProgressCallback progress, object state)
		{
			this.RaiseStarted();

			var flag = false;
			var command = this.GetCommand();
			YK.H(OJK.N(124482), OJK.N(124503), command);

			// Any result that is null or not a DataSet falls through to RaiseFailed at the end.
			var obj = this.service.V(command, out flag);
			if (obj != null)
			{
				var dataSet = obj as DataSet;
				if (dataSet != null)
				{
					var preProcessDataSetHandler = PreProcessDataSetHandler;
					if (preProcessDataSetHandler != null)
					{
						preProcessDataSetHandler(this, dataSet);
					}

					DataTable dataTable;
					// A named table must exist in the DataSet; otherwise the first table whose
					// lowercased name starts with a fixed prefix is taken, in the DataSet's own
					// table order.
					if (!string.IsNullOrWhiteSpace(TableName))
					{
						if (!dataSet.Tables.Contains(TableName))
						{
							this.RaiseFailed(null);
							YK.U(OJK.N(124528), TableName);
							return;
						}

						dataTable = dataSet.Tables[TableName];
					}
					else
					{
						var dataTableNameSortedList = dataSet.Tables.Cast<DataTable>().Where((dt) => dt.TableName.ToLower().StartsWith(OJK.N(567093))).Select((dt) => dt.TableName).ToList();
						if (dataTableNameSortedList.Count == 0)
						{
							this.RaiseFailed(null);
							return;
						}

						dataTable = dataSet.Tables[dataTableNameSortedList.FirstOrDefault()];
					}

					// num holds the merge result; setting it to 1 on replacement makes the save
					// and rebuild below run.
					var num = 0;
					var existingDataTable = LoadCachedTable();
					if (existingDataTable == null || SkipMerge)
					{
						existingDataTable = dataTable;
						num = 1;
					}
					else
					{
						// New columns are added to the cached table first so the merge can copy
						// their values.
						foreach (DataColumn dataColumn in dataTable.Columns)
						{
							if (!existingDataTable.Columns.Contains(dataColumn.ColumnName))
							{
								YK.H(OJK.N(124645), dataColumn.ColumnName);
								existingDataTable.Columns.Add(dataColumn.ColumnName, dataColumn.DataType);
							}
						}

						// Key columns, when given, drive the merge; otherwise a merge by one
						// shared column is tried, and if either table lacks that column the
						// downloaded table replaces the cache.
						if (this.au_.Count > 0)
						{
							num = AN.R(existingDataTable, dataTable, this.keyColumns.ToArray());
						}
						else
						{
							if (existingDataTable.Columns.Contains(OJK.N(10694)) && (dataTable.Columns.Contains(OJK.N(10694))))
							{
								num = global::MitaDex.DBHelper.MergeTable(existingDataTable, dataTable);
							}
							else
							{
								existingDataTable = dataTable;
								num = 1;
							}
						}
					}

					// The cache file is rewritten only when the merge reported changes or the
					// table was replaced.
					if (num > 0)
					{
						AppData.MitaDex.SaveEncryptedDataTable(existingDataTable, FileName, YXL.D.R, this.appSettings.G);
					}

					// DataObject is also rebuilt when still null, so a first download with no
					// changes still produces a list.
					if (num > 0 || DataObject == null)
					{
						DataObject = AN.D<CMSListContent>(existingDataTable, OJK.N(124459));
					}

					// The post handler receives the raw DataSet after DataObject has been updated.
					var postProcessDataSetHandler = PostProcessDataSetHandler;
					if (postProcessDataSetHandler != null)
					{
						postProcessDataSetHandler(this, dataSet);
					}

					this.RaiseDataChanged();
					return;
				}
			}

			this.RaiseFailed(null);
		}

		private void RaiseFailed(object error)
		{
			// The handler is copied to a local first so an unsubscribe between the null check and
			// the call cannot cause a null invocation.
			var handler = this.QKL;
			if (handler != null)
			{
				handler(error);
			}
		}

		private void RaiseStarted()
		{
			var handler = this.NKL;
			if (handler != null)
			{
				handler();
			}
		}

		private void RaiseDataChanged()
		{
			var handler = this.VNL;
			if (handler != null)
			{
				handler();
			}
		}

		/// <summary>
		/// Returns null when no cache file exists, which callers treat as "nothing cached".
		/// </summary>
		private DataTable LoadCachedTable()
		{
			if (FileManager.BlobExists(this.appSettings.G, this.FileName))
			{
				return AppData.MitaDex.ReadEncryptedDataTable(this.FileName, YXL.D.R, this.appSettings.G);
			}

			return null;
		}

		/// <summary>
		/// Only a request for CMSListContent can succeed; it returns false when DataObject is null
		/// or not such a list.
		/// </summary>
		public bool ZFN<Q>(out IList<Q> items)
		{
			if (typeof(Q).Equals(typeof(CMSListContent)))
			{
				items = (this.DataObject as IList<Q>);
				return items != null;
			}

			items = null;
			return false;
		}
	}
}
