using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;

using AException=System.Exception;

namespace Pelvedor
{
	/// <summary>
	/// Data Connection Object for Rest API calls
	/// </summary>
	// ReSharper disable once UnusedMember.Global
	sealed class DataProvider
	{
		/// <summary>
		/// The requests read back from the cache.
		/// </summary>
		List<string> _cachedObjects = new List<string>();

		/// <summary>
		/// The last time the cache tried to clear out
		/// </summary>
		DateTime _cachedObjectsLastReviewDeadline = DateTime.UtcNow.AddDays(-1);

		/// <summary>
		/// The period of time between when the object cache is force reviewed.
		/// </summary>
		TimeSpan _objectReviewWindow = new TimeSpan(0, 5, 0);

		/// <summary>
		/// Stores to what extent we were able to upload requests 
		/// </summary>
		int[] _total = new int[2];

		/// <summary>
		/// The instance of <see cref="IApplicationSettings"/>.
		/// </summary>
		readonly IApplicationSettings _settings;

		/// <summary>
		/// Initializes a new instance of the <see cref="DataProvider" /> class.
		/// </summary>
		public DataProvider()
		{
			// Resolved once at construction, so Shared fixes the settings instance used for all
			// resends.
			_settings = ServiceLocator.Current.GetInstance<IApplicationSettings>();
		}

		/// <summary>
		/// Created during static initialization, so the service locator must be ready before
		/// DataProvider is first touched.
		/// </summary>
		internal static DataProvider Shared = new DataProvider();

		/// <summary>
		/// Uploads the log.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The e.</param>
		internal static void UploadLog(object sender, Logger.LogItem e)
		{
			Logger.LogItem item = e;
			try
			{
				// Count upload attempts
				Shared._total[1]++;

				// Upload request.
				ApplicationInfo malApplicationInfo = AppHost.MitaDex.CurrentApplication;
				// Slashes are removed from the session so it cannot add path segments to the
				// upload url.
				string url = string.Format(Strings.Get(120892), DateTime.UtcNow, (item.Session ?? string.Empty).Replace("/", ""));
				App.Upload(malApplicationInfo, url, path =>
				{
					// Write the uploaded item to the output.
					System.IO.File.AppendAllText(path, item.ToString());
				}, path =>
				{
					// Write to output that request failed.
					System.IO.File.AppendAllText(path, string.Format("Unable to upload the request which occurred at {0}\n\t for user {1} \n\t for app {2} {3}.", DateTime.UtcNow, item.Session ?? Strings.Get(566795), BuildInfo.AppTitle, BuildInfo.BuildConfiguration));
				});
			}
			catch
			{
				// Suppress errors since we are not guarenteed id the device is really connected to the internet.
			}
		}

		/// <summary>
		/// Gets the print debugging info.
		/// </summary>
		/// <returns>System.String.</returns>
		internal string GetPrintDebuggingInfo()
		{
			StringBuilder builder = new StringBuilder();
			try
			{
				// Counts and deadline are read without the lock ResendRequests holds, so a running
				// resend can make them inconsistent.
				builder.AppendFormat("MALs Cached Right Now: {0}\nMALs Caching Deadline                 {1}\n", _cachedObjects.Count, _cachedObjectsLastReviewDeadline);
				builder.AppendFormat("MALs Uploaded/Attempted Uploads: {0}/{1}\n",  _total[0], _total[1]);
			}
			catch(AException ex)
			{
				builder.AppendFormat("Exception was encountered when trying to print the MAL info.  Exception info: {0}\n", ex.ToString());
			}
			return builder.ToString();
		}

		/// <summary>
		/// Setups this instance.
		/// </summary>
		public void Setup()
		{
		}

		/// <summary>
		/// Completes a synchronization run.
		/// </summary>
		public void CompleteSync()
		{
		}

		/// <summary>
		/// Resends the cached requests when the device is online.
		/// </summary>
		public void Synchronize()
		{
			try
			{
				if (NetworkState.IsOnline)
				{
					// Always works on Shared, not on the instance this method was called on.
					Shared.ResendRequests();
					Shared.CompleteSync();
				}
			}
			catch (AException ex)
			{
				Logger.Failure(Strings.Get(121136), ex.ToString());
			}
		}

		/// <summary>
		/// Resends the requests.
		/// </summary>
		void ResendRequests()
		{
		    lock (this)
		    {
			    int count = _cachedObjects.Count;
			    // Run with the flag false and its result ignored, unlike the per-application calls
			    // below.
			    App.LocalIO(ApplicationInfo.Empty, @"Cache", 480, false, 3);

			    // All is used as a loop; the lambda always returns true so every application is
			    // visited.
			    _settings.Applications.All(r =>
			    {
			        List<string> retryRoams = App.LocalIO(r.Value, @"Cache", 480, true, 3);
			        if (retryRoams.Count > 0)
			        {
			            _cachedObjects.AddRange(retryRoams);
			        }
			        return true;
			    });

                // Raise the counter
                _total[0] += _cachedObjects.Count - count;
		    }
		}

		/// <summary>
		/// Resends the pending requests once the review deadline has passed.
		/// </summary>
		void FlushObjects()
		{
			// Resends at most once per review window; the initial deadline a day in the past makes
			// the first call run.
			if (_cachedObjectsLastReviewDeadline >= DateTime.UtcNow)
			{
				return;
			}
			try
			{
				AppHost.MitaDex.ResendRequests();
			}
			catch (ThreadAbortException)
			{

			}
			catch (AException ex)
			{

				Logger.Warning(string.Format(Strings.Get(121214), ex.Message));
			}
			finally
			{
				// 5 Minutes
				_cachedObjectsLastReviewDeadline = DateTime.UtcNow.Add(_objectReviewWindow);
		    }
        }
    }
}
