/*
 * Declares list display modes, sync operation codes and a listener for sync events.
 * OnHashtableOperation and OnDataOperation take the operation as a plain int. It matches
 * SyncOperation's values from None = 0 to Lock = 7 when cast.
 */
using System;
using System.Collections.Generic;
using Pelvedor;

namespace A
{

	internal enum ItemListMode : int
	{
		Standard,
		Compact,
	}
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
		void OnHashtableOperation (int operation, SyncMessage result);
		
		void OnDataOperation (int operation, object[] parameters);
		
		void OnBatchDataOperation ();

		void OnBatchHashtableOperation ();

		void OnForceLoadBalancingComplete (string masterserver);
		
		void OnClusterServerConnectionEstablished(int clusterid);
		
		void OnRemoteStats (int clusterid);
	}


}
