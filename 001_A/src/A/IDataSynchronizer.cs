/*
 * Declares a synchronizer that works through a settable IDataServiceClient. It downloads files or
 * all data, stores or merges DataSets with an int result, and updates an ApplicationInfo.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Net;
using Uri = Android.Net.Uri;
using Java.IO;
using Pelvedor;
using Pelvedor.DataModel;
using Android.Graphics;
using Android.Support.V7.App;
using Android.Support.V4.App;
using System.Collections.Generic;
using System.Data;

namespace A
{
	#region interface
	internal interface IDataSynchronizer

	{
		IDataServiceClient Client { get; set; }


    List<string> DownloadFiles(string url, ProgressCallback progress = null, bool force = false);

    #region GetAllData
    void DownloadAll();
    #endregion

    int Store(DataSet data, ApplicationInfo application);

		#region Store AllData

		int Merge
    (
      DataSet target,
      DataSet source
    );
		
		#endregion

		/// <summary>
		/// updated is an out parameter, so every implementation must assign it on each normal
		/// return, even when nothing changed.
		/// </summary>
		void Update(ApplicationInfo current, out ApplicationInfo updated);
	} 
	#endregion
}
