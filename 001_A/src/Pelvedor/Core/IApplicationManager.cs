/*
 * Contract for tracking registered applications under string keys, the current application and its
 * settings, and for scheduling, checking and applying updates per cache type. ScheduleUpdate and
 * CheckForUpdates come in overloads that add a target application (as an object or an id), a
 * delay, a completion callback or a force flag. Update outcomes come back through the
 * UpdateCompleted and UpdateFailed events, and WhenReady takes a callback that receives the
 * manager itself.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace Pelvedor.Core
{
	internal interface IApplicationManager
	{
		Dictionary<string, ApplicationInfo> Applications { get; }
		ApplicationInfo CurrentApplication { get; }
		Pelvedor.ApplicationItem Settings { get; }
		DateTime NextUpdateCheck { get; set; }
		TimeSpan NextUpdateCheckInterval { get; set; }

		event EventHandler<Services.ApplicationChangedEventArgs> UpdateCompleted;
		event EventHandler<Services.ApplicationItemChangedEventArgs> UpdateFailed;

		bool IsInstalled(string applicationId);
		void ScheduleUpdate(Services.ApplicationCacheType kind);
		void ScheduleUpdate(Services.ApplicationCacheType kind, TimeSpan delay);
		void ScheduleUpdate(ApplicationInfo application, Services.ApplicationCacheType kind);
		void ScheduleUpdate(ApplicationInfo application, Services.ApplicationCacheType kind, TimeSpan delay);
		void ScheduleUpdate(string applicationId, Services.ApplicationCacheType kind);
		void ScheduleUpdate(string applicationId, Services.ApplicationCacheType kind, TimeSpan delay);
		void CancelUpdate(string applicationId);
		long GetLastUpdate(Services.ApplicationCacheType kind);
		long GetLastUpdate(Services.ApplicationCacheType kind, ApplicationInfo application);
		string GetUpdateKey(ApplicationInfo application, Services.ApplicationCacheType kind);
		void CheckForUpdates();
		void CheckForUpdates(bool force);
		void CheckForUpdates(Action completed);
		void CheckForUpdates(Action completed, bool force);
		/// <summary>
		/// Takes the current application as input and hands the updated one back through the out
		/// parameter, with progress reported through the callback.
		/// </summary>
		void ApplyUpdate(DataSet data, ApplicationInfo current, out ApplicationInfo updated, ProgressCallback progress);
		void Load();
		bool Remove(string applicationId);
		void SetCurrentApplication(ApplicationInfo application);
		void WhenReady(Action<IApplicationManager> callback);
		void Save();
		void Register(ApplicationInfo application);
		void ApplySettings(Pelvedor.ApplicationItem settings);
		void ApplySettings(Pelvedor.ApplicationItem settings, bool save);
	}
}
