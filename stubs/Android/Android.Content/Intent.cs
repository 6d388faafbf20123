// Stand-in for Mono.Android's Android.Content.Intent: an action, a target class, data and extras, in memory.
// Starting one goes through Android.App.ActivityThread, which keeps the activity stack.
using System;
using System.Collections.Generic;
using Android.OS;
using Android.Runtime;

namespace Android.Content
{
	public partial class Intent : Java.Lang.Object, IParcelable
	{
		public const string ActionEdit = "android.intent.action.EDIT";
		public const string ActionGetContent = "android.intent.action.GET_CONTENT";
		public const string ActionInsert = "android.intent.action.INSERT";
		public const string ActionInsertOrEdit = "android.intent.action.INSERT_OR_EDIT";
		public const string ActionMain = "android.intent.action.MAIN";
		public const string ActionMediaButton = "android.intent.action.MEDIA_BUTTON";
		public const string ActionSend = "android.intent.action.SEND";
		public const string ActionView = "android.intent.action.VIEW";
		public const string ExtraKeyEvent = "android.intent.extra.KEY_EVENT";
		public const string ActionChooser = "android.intent.action.CHOOSER";
		public const string CategoryLauncher = "android.intent.category.LAUNCHER";
		public const string ExtraIntent = "android.intent.extra.INTENT";
		public const string ExtraText = "android.intent.extra.TEXT";
		public const string ExtraTitle = "android.intent.extra.TITLE";
		public const string ExtraSubject = "android.intent.extra.SUBJECT";
		public const string ExtraHtmlText = "android.intent.extra.HTML_TEXT";

		readonly List<string> categories = new List<string>();
		Bundle extras;

		public Intent()
		{
		}

		public Intent(string action)
		{
			Action = action;
		}

		public Intent(string action, Android.Net.Uri uri)
		{
			Action = action;
			Data = uri;
		}

		public Intent(Context packageContext, Type type)
		{
			Component = new ComponentName(packageContext, type);
		}

		public Intent(Intent o)
		{
			Action = o.Action;
			Data = o.Data;
			Type = o.Type;
			Component = o.Component;
			Flags = o.Flags;
			Package = o.Package;
			categories.AddRange(o.categories);
			if (o.extras != null)
				extras = new Bundle(o.extras);
		}

		public string Action { get; set; }

		public Android.Net.Uri Data { get; set; }

		public string Type { get; set; }

		public ComponentName Component { get; set; }

		public ActivityFlags Flags { get; set; }

		public string Package { get; set; }

		public ICollection<string> Categories
		{
			get { return categories.Count == 0 ? null : categories.AsReadOnly(); }
		}

		/// <summary>A copy of the extras, or null when there are none.</summary>
		public Bundle Extras
		{
			get { return extras == null ? null : new Bundle(extras); }
		}

		Bundle Put()
		{
			return extras ?? (extras = new Bundle());
		}

		public Intent SetAction(string action)
		{
			Action = action;
			return this;
		}

		public Intent SetData(Android.Net.Uri data)
		{
			Data = data;
			Type = null;
			return this;
		}

		public Intent SetPackage(string packageName)
		{
			Package = packageName;
			return this;
		}

		public Intent SetType(string type)
		{
			Type = type;
			Data = null;
			return this;
		}

		public Intent SetDataAndType(Android.Net.Uri data, string type)
		{
			Data = data;
			Type = type;
			return this;
		}

		public Intent SetFlags(ActivityFlags flags)
		{
			Flags = flags;
			return this;
		}

		public Intent AddFlags(ActivityFlags flags)
		{
			Flags |= flags;
			return this;
		}

		public Intent SetComponent(ComponentName component)
		{
			Component = component;
			return this;
		}

		public Intent AddCategory(string category)
		{
			if (!categories.Contains(category))
				categories.Add(category);
			return this;
		}

		/// <summary>The activity that takes this intent, or null when none does.</summary>
		public ComponentName ResolveActivity(Android.Content.PM.PackageManager pm)
		{
			return pm.QueryIntentActivities(this, 0).Count > 0 ? Component : null;
		}

		public Intent PutExtra(string name, string value) { Put().PutString(name, value); return this; }
		public Intent PutExtra(string name, bool value) { Put().PutBoolean(name, value); return this; }
		public Intent PutExtra(string name, int value) { Put().PutInt(name, value); return this; }
		public Intent PutExtra(string name, long value) { Put().PutLong(name, value); return this; }
		public Intent PutExtra(string name, float value) { Put().PutFloat(name, value); return this; }
		public Intent PutExtra(string name, double value) { Put().PutDouble(name, value); return this; }
		public Intent PutExtra(string name, string[] value) { Put().PutStringArray(name, value); return this; }
		public Intent PutExtra(string name, IParcelable value) { Put().PutParcelable(name, value); return this; }
		// Text with styling is kept as its characters.
		public Intent PutExtra(string name, Java.Lang.ICharSequence value) { Put().PutString(name, value?.ToString()); return this; }

		public string GetStringExtra(string name) { return extras?.GetString(name); }
		public bool GetBooleanExtra(string name, bool defaultValue) { return extras == null ? defaultValue : extras.GetBoolean(name, defaultValue); }

		/// <summary>An intent that asks the user to pick the target among those that can take <paramref name="target"/>.</summary>
		public static Intent CreateChooser(Intent target, string title)
		{
			var chooser = new Intent(ActionChooser);
			chooser.PutExtra(ExtraIntent, target);
			if (title != null)
				chooser.PutExtra(ExtraTitle, title);
			return chooser;
		}

		/// <summary>Makes an intent from a URI: an intent: URI's fields (#Intent;action=...;S.key=value;end), or
		/// any other URI as the data of a VIEW intent.</summary>
		public static Intent ParseUri(string uri, IntentUriType flags)
		{
			if (uri == null)
				throw new Java.Lang.NullPointerException();
			int hash = uri.IndexOf("#Intent;", StringComparison.Ordinal);
			if (hash < 0)
				return new Intent(ActionView, Android.Net.Uri.Parse(uri));
			var intent = new Intent(ActionView);
			var data = uri.Substring(0, hash);
			if (data.StartsWith("intent:", StringComparison.Ordinal))
				data = data.Substring("intent:".Length);
			foreach (var part in uri.Substring(hash + "#Intent;".Length).Split(';'))
			{
				if (part == "end")
					break;
				int eq = part.IndexOf('=');
				if (eq < 0)
					throw new Java.Net.URISyntaxException(uri, "bad intent field " + part);
				var key = part.Substring(0, eq);
				var value = System.Uri.UnescapeDataString(part.Substring(eq + 1));
				switch (key)
				{
					case "action": intent.Action = value; break;
					case "category": intent.AddCategory(value); break;
					case "type": intent.Type = value; break;
					case "package": intent.Package = value; break;
					case "scheme": data = value + ":" + data; break;
					case "launchFlags": intent.Flags = (ActivityFlags)Convert.ToInt32(value, 16); break;
					default:
						if (key.Length > 2 && key[1] == '.')
						{
							var name = key.Substring(2);
							switch (key[0])
							{
								case 'S': intent.PutExtra(name, value); break;
								case 'B': intent.PutExtra(name, bool.Parse(value)); break;
								case 'i': intent.PutExtra(name, int.Parse(value)); break;
								case 'l': intent.PutExtra(name, long.Parse(value)); break;
							}
						}
						break;
				}
			}
			if (data.Length > 0)
				intent.Data = Android.Net.Uri.Parse(data);
			return intent;
		}

		public override string ToString()
		{
			return "Intent { act=" + Action + (Data == null ? "" : " dat=" + Data) + (Type == null ? "" : " typ=" + Type) + (Component == null ? "" : " cmp=" + Component.FlattenToString()) + (extras == null ? "" : " (has extras)") + " }";
		}

		public int DescribeContents()
		{
			return 0;
		}

		public void WriteToParcel(Parcel dest, ParcelableWriteFlags flags)
		{
			dest.WriteValue(this);
		}
	}
}
