// Stand-in for Mono.Android's Android.App.LocalActivityManager: activities embedded in a parent screen, each under
// an id, with its own window, taken through their lifecycle by the parent (not by ActivityThread). In single mode
// only the current one (the last one started) is resumed; starting another pauses it.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Views;

namespace Android.App
{
	public class LocalActivityManager : Java.Lang.Object
	{
		sealed class Record
		{
			internal string Id;
			internal Intent Intent;
			internal Activity Activity;
			// 0 created or stopped, 1 started, 2 resumed
			internal int State;
		}

		readonly bool singleMode;
		readonly Dictionary<string, Record> records = new Dictionary<string, Record>();
		Record current;
		bool resumed;

		/// <summary>parent: the screen that shows the embedded activities' views.</summary>
		public LocalActivityManager(Activity parent, bool singleMode)
		{
			this.singleMode = singleMode;
		}

		public Activity CurrentActivity
		{
			get { return current?.Activity; }
		}

		public string CurrentId
		{
			get { return current?.Id; }
		}

		public Activity GetActivity(string id)
		{
			Record record;
			return id != null && records.TryGetValue(id, out record) ? record.Activity : null;
		}

		/// <summary>
		/// Starts the activity of the intent under id, or brings back the one already there for the same class, makes it
		/// the current one and moves it to the manager's state (resumed when the manager is). Returns its window.
		/// </summary>
		public Window StartActivity(string id, Intent intent)
		{
			if (id == null)
				throw new ArgumentNullException(nameof(id));
			var type = intent?.Component?.Type;
			if (type == null || !typeof(Activity).IsAssignableFrom(type))
				throw new ArgumentException("The intent names no activity class of the app: " + intent?.Component?.ClassName);
			Record record;
			if (records.TryGetValue(id, out record) && record.Activity.GetType() != type)
			{
				DestroyActivity(id, true);
				record = null;
			}
			if (record == null)
			{
				var activity = (Activity)Activator.CreateInstance(type, true);
				activity.Intent = intent;
				record = new Record { Id = id, Intent = intent, Activity = activity };
				records[id] = record;
				activity.PerformCreate(null);
			}
			if (singleMode && current != null && current != record)
				MoveTo(current, Math.Min(current.State, 1));
			current = record;
			MoveTo(record, resumed ? 2 : 1);
			return record.Activity.Window;
		}

		public void DispatchResume()
		{
			resumed = true;
			foreach (var record in Targets())
				MoveTo(record, 2);
		}

		public void DispatchPause(bool finishing)
		{
			resumed = false;
			foreach (var record in Targets())
				MoveTo(record, Math.Min(record.State, 1));
		}

		public void DispatchStop()
		{
			resumed = false;
			foreach (var record in records.Values.ToList())
				MoveTo(record, 0);
		}

		/// <summary>Takes the activity under id down and forgets it; returns its window, or null when there is none.</summary>
		public Window DestroyActivity(string id, bool finish)
		{
			Record record;
			if (id == null || !records.TryGetValue(id, out record))
				return null;
			MoveTo(record, 0);
			records.Remove(id);
			if (current == record)
				current = null;
			if (finish)
				record.Activity.Finish();
			record.Activity.PerformDestroy();
			record.Activity.IsDestroyed = true;
			return record.Activity.Window;
		}

		public void DispatchDestroy(bool finishing)
		{
			foreach (var id in records.Keys.ToList())
				DestroyActivity(id, finishing);
		}

		IEnumerable<Record> Targets()
		{
			return singleMode ? (current != null ? new[] { current } : new Record[0]) : records.Values.ToList();
		}

		static void MoveTo(Record record, int state)
		{
			var activity = record.Activity;
			while (record.State < state)
			{
				if (record.State == 0)
					activity.PerformStart();
				else
					activity.PerformResume();
				record.State++;
			}
			while (record.State > state)
			{
				if (record.State == 2)
					activity.PerformPause();
				else
					activity.PerformStop();
				record.State--;
			}
		}
	}
}
