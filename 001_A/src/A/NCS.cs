using System;
using System.Collections.Generic;
using Pelvedor;

namespace A
{
	/// <summary>
	/// Items exposed through this contract must implement IListItem, so every list entry carries
	/// image, thumbnail, caption and a string GUID.
	/// </summary>
	[JZH(AllMembers = true)]
	internal interface IItemList<T> where T: IListItem
	{
		List<T> ListItems { get; }
		void RefreshList ();
		/// <summary>
		/// Raised after RefreshList succeeds; failures go through ListRefreshFailed, which hands
		/// over the error as a plain object.
		/// </summary>
		event NotificationHandler ListRefreshed;

		event ExceptionHandler ListRefreshFailed;
	}

	internal enum ItemListMode : int
	{
		Standard,
		Compact,
	}
	/// <summary>
	/// Values count up from 0 in declaration order. Callers such as OnHashtableOperation pass them
	/// as a raw int, so inserting or reordering members changes what existing numbers mean.
	/// </summary>
	internal enum SyncOperation : int
	{
		None,
		Get,
		Set,
		Add,
		Remove,
		Update,
		Clear,
		Lock,
	}
	internal interface ISyncListener
	{
		/// <summary>
		/// The operation argument is an int that holds a SyncOperation value, not the enum type
		/// itself.
		/// </summary>
		void OnHashtableOperation (int operation, SyncMessage result);
		
		void OnDataOperation (int operation, object[] parameters);
		
		void OnBatchDataOperation ();

		void OnBatchHashtableOperation ();

		void OnForceLoadBalancingComplete (string masterserver);
		
		void OnClusterServerConnectionEstablished(int clusterid);
		
		void OnRemoteStats (int clusterid);
	}

	/// <summary>
	/// Owns the set of known applications, the current selection and the cached data and images
	/// behind them.
	/// </summary>
	internal interface IApplicationManager
	{
		Dictionary<string, ApplicationInfo> AvailableApplications { get; }
		
		ApplicationInfo CurrentApplication { get; }
		
		KZS ActiveCacheDelivery { get; }
		
		DateTime NextUpdateCheck { get; set; }
		
		TimeSpan NextUpdateCheckInterval { get; set; }
		
		bool IsCachedDataInformationAvailable (string provider);
		
		void ClearCachedData (CacheEndpoint endpoint);
		/// <summary>
		/// Each ClearCachedData overload narrows the scope: to all data, to one application or to
		/// one provider. The expiration variants take an age limit for what is cleared.
		/// </summary>
		void ClearCachedData (CacheEndpoint endpoint, TimeSpan expiration);
		
		void ClearCachedData (ApplicationInfo applicationInfo, CacheEndpoint endpoint);

		void ClearCachedData (ApplicationInfo applicationInfo, CacheEndpoint endpoint, TimeSpan expiration);
		
		void ClearCachedData (string provider, CacheEndpoint endpoint);
		
		void ClearCachedData (string provider, CacheEndpoint endpoint, TimeSpan expiration);
		
		void ClearCachedFiles (string files);
		
		long GetSizeOfCache (CacheEndpoint endpoint);
		
		long GetSizeOfCache (CacheEndpoint endpoint, ApplicationInfo appInfo);

		string ProcessFileUrl (ApplicationInfo appInfo, CacheEndpoint endpoint);
		
		void ExecuteResetSystem ();
		void ExecuteResetSystem (bool resetConfiguration);
		
		void ExecuteResetSystem (System.Action afterExecute);
		
		void ExecuteResetSystem (System.Action afterExecute, bool forceConfigReload);
		
		/// <summary>
		/// The application that ends up selected is returned through actuallySelectedApp and may
		/// differ from the appInfo passed in.
		/// </summary>
		void ExecutePostInitializionTasks (System.Data.DataSet initialLoad, ApplicationInfo appInfo, out ApplicationInfo actuallySelectedApp, ProgressCallback progressCallBack);
		
		void ExecuteRunCacheCleanup ();
		
		bool IsApplicationDataStale (string provider);
		
		void MarkDataRefreshComplete (ApplicationInfo info);
		
		/// <summary>
		/// Queues work that receives this manager as its argument.
		/// </summary>
		void EnqueueTask (Action<IApplicationManager> task);
		
		void ResetCurrentApplication();
		
		void MarkDataStale (ApplicationInfo info);
		
		void SetNextUpdateCheckInterval (KZS strategy);
		
		void SetNextUpdateCheckInterval (KZS strategy, bool reset);
		
		event EventHandler<IBS> IsFirstUseDetected;
		
		event EventHandler<QBS> PerformingUpdateCheck;
	}

	internal delegate void ErrorCallback (AAH e);
}
