/*
 * Downloads packages and single files through a byte-array cache, and defines event sources that
 * build feed readers from a content item. AGE asks its cache for a named package or for a single
 * file under a GUID key, and BJW consumes the cached bytes for such a key. For a file key, BJW
 * writes the bytes to the recorded target path. For a package key, it extracts into a temporary
 * folder, checks the result and swaps it into place before raising the update event. BGE, UGE, XGE
 * and CGE each derive an identifier from an item in NVW and wrap it in an RLE in AVW; UGE and XGE
 * share one static string cache per class.
 */
namespace A
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using System.Threading;
	using System.Web;

	using Pelvedor;
	using Pelvedor.DataModels;
	using GoogleCalendarRootObject = Pelvedor.GoogleCalendarRootObject;

	internal sealed class PGE
	{
	}

	/// <summary>
	/// Fetches packages and single files through Cache and reports outcomes through the EKE
	/// (updated) and WKE (failed) events.
	/// </summary>
	internal sealed class AGE : XSE<string>
	{
		private JQE<string, byte[]> cache;

		private EventHandler packageUpdated;

		private EventHandler packageFailed;

		private string packageFolder;

		/// <summary>
		/// Maps each GUID key of a queued single-file download to its normalized target path; it is
		/// read and written only while locked on itself.
		/// </summary>
		private readonly Dictionary<string, string> pendingDownloads = new Dictionary<string, string>();

		public AGE()
		{
			packageFolder = string.Empty;
			// Results are byte arrays with an empty array as the default, and each downloaded
			// stream is converted with ToArray; a one-hour TimeSpan is passed as well.
			Cache = new JQE<string, byte[]>(10, HRV.W(63482), new byte[0], stream => stream.ToArray(), TimeSpan.FromHours(1d), 8, null);
		}

		private static readonly string MarkerFileName = HRV.W(177734);

		/// <summary>
		/// Static, so it is shared by every instance; it holds the key of the package being
		/// extracted and is cleared in BJW's finally block.
		/// </summary>
		private static string currentPackage = string.Empty;

		public JQE<string, byte[]> Cache
		{
			get
			{
				return cache;
			}
			private set
			{
				cache = value;
			}
		}

		/// <summary>
		/// Lock-free subscription: the combined delegate is stored only if the field still holds
		/// the value it was built from, otherwise the loop retries, so concurrent subscribers are
		/// not lost.
		/// </summary>
		public event EventHandler EKE
		{
			add
			{
				EventHandler current = packageUpdated;
				EventHandler previous;
				do
				{
					previous = current;
					var combined = (EventHandler)Delegate.Combine(previous, value);
					current = Interlocked.CompareExchange(ref packageUpdated, combined, previous);
				}
				while (current != previous);
			}
			remove
			{
				EventHandler current = packageUpdated;
				EventHandler previous;
				do
				{
					previous = current;
					var combined = (EventHandler)Delegate.Remove(previous, value);
					current = Interlocked.CompareExchange(ref packageUpdated, combined, previous);
				}
				while (current != previous);
			}
		}

		public event EventHandler WKE
		{
			add
			{
				EventHandler current = packageFailed;
				EventHandler previous;
				do
				{
					previous = current;
					var combined = (EventHandler)Delegate.Combine(previous, value);
					current = Interlocked.CompareExchange(ref packageFailed, combined, previous);
				}
				while (current != previous);
			}
			remove
			{
				EventHandler current = packageFailed;
				EventHandler previous;
				do
				{
					previous = current;
					var combined = (EventHandler)Delegate.Remove(previous, value);
					current = Interlocked.CompareExchange(ref packageFailed, combined, previous);
				}
				while (current != previous);
			}
		}

		/// <summary>
		/// Sets packageFolder before requesting, so IsPackageAvailable checks this package's
		/// folder; the package name doubles as the cache key, and failures reach
		/// OnPackageDownloadFailed.
		/// </summary>
		public byte[] TDW(string name, bool force = false)
		{
			packageFolder = Path.Combine(ILE.MitaDex.YE.CacheFolder, HRV.W(63482), name);
			return Cache.H(name, new HSE(string.Format(HRV.W(177347), ILE.MitaDex.BaseUrl, name), name, "", null, null), this, force, new BSE(OnPackageDownloadFailed));
		}

		/// <summary>
		/// False until TDW(name) has set a folder, then true only once the marker file written
		/// during extraction exists there.
		/// </summary>
		public bool IsPackageAvailable
		{
			get
			{
				if (string.IsNullOrEmpty(packageFolder))
				{
					return false;
				}
				return File.Exists(Path.Combine(packageFolder, MarkerFileName));
			}
		}

		public void TDW(string scope, string path, string source)
		{
			try
			{
				string key = null;
				lock (pendingDownloads)
				{
					// Normalizes separators and forces a leading separator before prefixing the
					// scope, so "a/b" and "/a/b" produce the same target path.
					string targetPath = (path ?? string.Empty).Replace(HRV.W(92394), HRV.W(25970));
					if (!targetPath.StartsWith(HRV.W(25970)))
					{
						targetPath = HRV.W(25970) + targetPath;
					}
					targetPath = string.Format(HRV.W(177390), scope, targetPath);
					// An empty source means no download; pending entries for the same target are
					// dropped so a late completion cannot write the file, and the path is handed
					// to UDE.Q.
					if (string.IsNullOrEmpty(source))
					{
						if (pendingDownloads.ContainsValue(targetPath))
						{
							(from entry in pendingDownloads
							 where entry.Value.Equals(targetPath, StringComparison.OrdinalIgnoreCase)
							 select entry.Key).ToList<string>().ForEach(RemovePendingDownload);
						}
						UDE.Q(ILE.MitaDex.YE, targetPath);
						return;
					}
					// A fresh GUID per request means repeated requests for one path get separate
					// entries and cache keys.
					Guid guid = Guid.NewGuid();
					key = guid.ToString(HRV.W(99636));
					pendingDownloads.Add(key, targetPath);
				}
				// Runs outside the lock with force set to true; key is non-null here because the
				// empty-source branch has already returned.
				Cache.H(key, new HSE(string.Format(HRV.W(99639), ILE.MitaDex.WebDesignerUrl, source.Replace(HRV.W(92394), HRV.W(25970))), key, "", null, null), this, true, new BSE(OnPendingDownloadFailed));
			}
			catch (Exception exception)
			{
				// Errors are logged and not rethrown to the caller.
				MV.X(exception);
			}
		}

		/// <summary>
		/// The exception travels as the sender argument; exceptions thrown by handlers are logged
		/// rather than propagated.
		/// </summary>
		private void RaisePackageFailed(Exception exception)
		{
			try
			{
				if (packageFailed != null)
				{
					packageFailed(exception, EventArgs.Empty);
				}
			}
			catch (Exception handlerException)
			{
				MV.C(handlerException);
			}
		}

		private void RaisePackageUpdated()
		{
			try
			{
				if (packageUpdated != null)
				{
					packageUpdated(null, EventArgs.Empty);
				}
			}
			catch (Exception exception)
			{
				MV.C(exception);
			}
		}

		/// <summary>
		/// Handles a key whose data is in the cache: a queued file key is written to its target
		/// path, and any other key is treated as a package to extract.
		/// </summary>
		public void BJW(string key)
		{
			var extracted = false;
			lock (pendingDownloads)
			{
				if (pendingDownloads.ContainsKey(key))
				{
					string targetPath = pendingDownloads[key];
					pendingDownloads.Remove(key);
					byte[] fileData = Cache.H(key, (USE)null);
					// The entry has already been removed, so an empty or missing payload is logged
					// and the file is not retried.
					if (fileData == null || fileData.Length < 1)
					{
						MV.IE(HRV.W(177421), new object[0]);
						return;
					}
					UDE.J(ILE.MitaDex.YE, targetPath, fileData, false);
					RaisePackageUpdated();
					return;
				}
			}
			byte[] packageData = Cache.H(key, (USE)null);
			if (packageData == null)
			{
				return;
			}
			MV.IE(HRV.W(177482), new object[]
			{
					DF.V(packageData.Length)
			});
			Pelvedor.ApplicationInfo applicationInfo = ILE.MitaDex.YE;
			// The temp folder sits beside the target folder, so the final swap is a move within
			// the cache folder.
			string targetFolder = applicationInfo.CacheFolder + HRV.W(177523) + key;
			string tempFolder = targetFolder + HRV.W(177544);
			// An existing temp folder stops this call before any extraction, leaving that folder
			// untouched.
			if (Directory.Exists(tempFolder))
			{
				MV.IE(HRV.W(177561), new object[0]);
				return;
			}
			currentPackage = key;
			string markerPath = Path.Combine(tempFolder, MarkerFileName);
			UDE.ani(markerPath);
			// The marker records local and UTC time; IsPackageAvailable tests only that the file
			// exists.
			Action writeMarker = () => File.WriteAllText(markerPath, string.Format(HRV.W(570398), DateTime.Now, DateTime.UtcNow));
			// Moves the old folder to a backup, moves the new one in, then deletes the backup; a
			// backup left over from an earlier run is removed first so the move can succeed.
			Action swapFolders = () =>
			{
				if (Directory.Exists(targetFolder))
				{
					string backupFolder = targetFolder + HRV.W(570594);
					if (Directory.Exists(backupFolder))
					{
						Directory.Delete(backupFolder, true);
					}
					Directory.Move(targetFolder, backupFolder);
					Directory.Move(tempFolder, targetFolder);
					Directory.Delete(backupFolder, true);
					return;
				}
				Directory.Move(tempFolder, targetFolder);
			};
			try
			{
				using (var memoryStream = new MemoryStream(packageData))
				{
					EXE.I(memoryStream, tempFolder, true);
				}
				UDE.J(tempFolder, true);
				UDE.J(writeMarker);
				// EnumerateFiles is not recursive and the marker counts as one file, so success
				// needs at least one more top-level file: marker plus one file gives 2 and passes.
				extracted = new DirectoryInfo(tempFolder).EnumerateFiles().Count<FileInfo>() >= 2;
			}
			catch (Exception exception)
			{
				RaisePackageFailed(exception);
				extracted = false;
			}
			finally
			{
				// The swap runs only after a successful extraction; if it fails, it is logged and
				// treated as no update.
				if (extracted)
				{
					try
					{
						UDE.J(swapFolders);
					}
					catch
					{
						MV.C(HRV.W(177626), new object[0]);
						extracted = false;
					}
				}
				// After a successful swap the temp folder has been moved away, so this cleanup
				// matters only for failed or rejected extractions.
				if (Directory.Exists(tempFolder))
				{
					Directory.Delete(tempFolder, true);
				}
				currentPackage = string.Empty;
			}
			if (extracted)
			{
				MV.G(HRV.W(63482), HRV.W(177699), new object[0]);
				RaisePackageUpdated();
			}
		}

		/// <summary>
		/// Sender is passed on as the exception; a sender that is not an Exception becomes null.
		/// </summary>
		private void OnPackageDownloadFailed(object sender, ASE args)
		{
			RaisePackageFailed(sender as Exception);
		}

		private void RemovePendingDownload(string key)
		{
			pendingDownloads.Remove(key);
		}

		private void OnPendingDownloadFailed(object sender, ASE args)
		{
			RaisePackageFailed(sender as Exception);
		}
	}

	[AW("Events", 1, "Pelvedor CMS")]
	internal sealed class BGE : HQE<RLE>
	{
		protected override string NVW(FQE item)
		{
			// The identifier is the item's Id inserted into a format string.
			return string.Format(HRV.W(177757), item.Id);
		}

		protected override RLE AVW(FQE item)
		{
			return new VLE(item, RR.CQ.ME, true);
		}
	}

	[AW("Events", 2, "Bands In Town")]
	internal sealed class UGE : HQE<RLE>
	{
		/// <summary>
		/// Static cache shared by all instances; each response stream is read fully into a string.
		/// </summary>
		internal static JQE<string, string> QL = new JQE<string, string>(10, HRV.W(177989), string.Empty, stream =>
		{
			using (var reader = new StreamReader(stream))
			{
				return reader.ReadToEnd();
			}
		}, TimeSpan.FromHours(1d), 8, null);
		internal const string QKE = "http://api.bandsintown.com/artists/{0}/events.json?api_version=2.0&app_id=YOUR_APP_ID&date={1},{2}";

		protected HSE CreateRequest(FQE item)
		{
			string artist = NVW(item);
			// The query window runs from six months before to one year after the current local
			// time.
			string text = DateTime.Now.AddMonths(-6).ToString(HRV.W(177778));
			string text2 = DateTime.Now.AddYears(1).ToString(HRV.W(177778));
			// The request's cache key is the hash of the artist string.
			return new HSE(string.Format(HRV.W(177799), KHE.Q(artist), text, text2), artist.GetHashCode().ToString(), "", null, null);
		}

		protected override string NVW(FQE item)
		{
			return item[HRV.W(64897)] ?? HRV.W(130782);
		}

		protected override RLE AVW(FQE item)
		{
			HSE request = CreateRequest(item);
			JQE<string, string> cache = QL;
			// The reader keys results by the hash of the request URL, not by the artist hash used
			// in CreateRequest.
			OLE<List<BandsInTownRootObject>, string, string>.ZLE keySelector = new OLE<List<BandsInTownRootObject>, string, string>.ZLE(source => source.Url.GetHashCode().ToString());
			return new OLE<List<BandsInTownRootObject>, string, string>(request, cache, keySelector);
		}
	}

	[AW("Events", 5, "GoogleCalendar")]
	[TV(AllMembers = true)]
	internal sealed class XGE : HQE<RLE>
	{
		private const string DefaultApiKey = "YOUR_GOOGLE_API_KEY";

		private const string EventsUrlFormat = "https://www.googleapis.com/calendar/v3/calendars/{0}/events?&maxResults=2500&orderBy=startTime&singleEvents=true&timeMin={2}&timeMax={3}&key={1}";

		/// <summary>
		/// Static string cache shared by all instances, reading each response fully into a string.
		/// </summary>
		internal static JQE<string, string> QL = new JQE<string, string>(10, HRV.W(178488), string.Empty, stream =>
		{
			using (var reader = new StreamReader(stream))
			{
				return reader.ReadToEnd();
			}
		}, TimeSpan.FromHours(1d), 8, null);

		protected HSE CreateRequest(FQE item)
		{
			string url = string.Format(HRV.W(178022), new object[]
			{
				NVW(item),
				GetApiKey(),
				HttpUtility.UrlEncode(DateTime.Now.Date.AddMonths(-6).ToString(HRV.W(178312))),
				HttpUtility.UrlEncode(DateTime.Now.Date.AddMonths(12).ToString(HRV.W(178312)))
			});
			// The key hashes the whole URL, so a new day or a different API key yields a new cache
			// key.
			return new HSE(url, url.GetHashCode().ToString(), "", null, null);
		}

		/// <summary>
		/// Prefers one item field, falls back to a second, and returns an empty string when both
		/// are absent.
		/// </summary>
		protected override string NVW(FQE item)
		{
			string result;
			if (string.IsNullOrEmpty(item[HRV.W(178361)]))
			{
				result = item[HRV.W(64897)];
				if (result == null)
				{
					return "";
				}
			}
			else
			{
				result = item[HRV.W(178361)];
			}
			return result;
		}

		protected override RLE AVW(FQE item)
		{
			HSE request = CreateRequest(item);
			JQE<string, string> cache = QL;
			OLE<GoogleCalendarRootObject, string, string>.ZLE keySelector = new OLE<GoogleCalendarRootObject, string, string>.ZLE(source => source.Url.GetHashCode().ToString());
			return new OLE<GoogleCalendarRootObject, string, string>(request, cache, keySelector);
		}

		/// <summary>
		/// Reads the key from the first child of the visual root whose widget is DTE.J; with no
		/// such child it returns empty, and an empty stored value yields a fallback string.
		/// </summary>
		private string GetApiKey()
		{
			FQE settingsItem = ILE.MitaDex.YE.VisualRoot.Children.FirstOrDefault(child => child.Widget == DTE.J);
			if (settingsItem == null)
			{
				return string.Empty;
			}
			string text = HW.aeo(settingsItem[HRV.W(178384)]);
			if (string.IsNullOrEmpty(text))
			{
				return HRV.W(178409);
			}
			return text;
		}
	}


	[AW("Events", 3, "LastFM")]
	[TV(AllMembers = true)]
	internal sealed class CGE : HQE<RLE>
	{
		protected override string NVW(FQE item)
		{
			return item[HRV.W(64897)] ?? string.Empty;
		}

		protected override RLE AVW(FQE item)
		{
			// The item's field, or an empty string, is passed straight to IWW.
			return new IWW(NVW(item));
		}
	}
}
