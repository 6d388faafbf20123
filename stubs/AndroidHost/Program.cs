// The host's part of a device for the app: it loads the app's assembly, starts the activity that carries
// [Activity(MainLauncher = true)] through the Android stand-in (ActivityThread runs OnCreate, OnStart and OnResume on
// the main looper), and then reads commands from standard input, one a line:
//   tree                 print the view tree of the screen (the top dialog, else the top activity)
//   click <id|text>      click the view with that id (number or resource name) or that text
//   type <id|text> <s>   type s into that field
//   back                 press the back key
//   png <file>           write the screen as a PNG image
//   push <title>|<body>|<key>=<value>|...
//                        a push message reaches the device (empty title and body: a data message)
//   notification         tap the notification posted last
//   network down|up      the device loses its network, or gets it back
//   shake                shake the device
//   quit                 stop
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;

namespace AndroidHost
{
	public static class Program
	{
		const string AppAssembly = "A";

		static Dictionary<int, string> idNames = new Dictionary<int, string>();

		public static int Main(string[] args)
		{
			Assembly app = Assembly.Load(AppAssembly);
			Type launcher = FindLauncher(app);
			if (launcher == null)
			{
				Console.WriteLine("host: the app has no activity with [Activity(MainLauncher = true)].");
				return 1;
			}
			idNames = ReadIdNames(app);

			Console.WriteLine("host: starting " + launcher.FullName);
			try
			{
				ActivityThread.Launch(new Intent(Application.Context, launcher));
			}
			catch (Exception e)
			{
				Console.WriteLine("host: starting " + launcher.Name + " failed: " + (e.InnerException ?? e));
			}
			Settle();
			PrintState();

			string line;
			while ((line = Console.ReadLine()) != null)
			{
				line = line.Trim();
				if (line.Length == 0)
					continue;
				if (line == "quit")
					break;
				try
				{
					Execute(line);
				}
				catch (Exception e)
				{
					Console.WriteLine("host: " + line + ": " + (e is AggregateException && e.InnerException != null ? e.InnerException : e));
				}
			}
			return 0;
		}

		static Type FindLauncher(Assembly app)
		{
			Type[] types;
			try
			{
				types = app.GetTypes();
			}
			catch (ReflectionTypeLoadException e)
			{
				types = e.Types.Where(t => t != null).ToArray();
			}
			return types.FirstOrDefault(t => typeof(Activity).IsAssignableFrom(t) && t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
		}

		// The names of the view ids from the app's Resource.Id class, to print and to click by name.
		static Dictionary<int, string> ReadIdNames(Assembly app)
		{
			var names = new Dictionary<int, string>();
			Type ids = app.GetTypes().FirstOrDefault(t => t.Name == "Id" && t.DeclaringType != null && t.DeclaringType.Name == "Resource");
			if (ids == null)
				return names;
			foreach (FieldInfo field in ids.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
				names[(int)field.GetValue(null)] = field.Name;
			return names;
		}

		// Waits until the stack of activities and dialogs has not changed for two and a half seconds, longer than a splash
		// screen stays (at most 15 seconds).
		static void Settle()
		{
			string last = null;
			int stable = 0;
			for (int i = 0; i < 150 && stable < 25; i++)
			{
				Thread.Sleep(100);
				string now = string.Join(",", ActivityThread.Activities.Select(a => a.GetType().Name)) + "|" + ActivityThread.Dialogs.Count;
				stable = now == last ? stable + 1 : 0;
				last = now;
			}
		}

		static void PrintState()
		{
			Console.WriteLine("host: activities: " + (ActivityThread.Activities.Count == 0 ? "none" : string.Join(" > ", ActivityThread.Activities.Select(a => a.GetType().Name))));
			if (ActivityThread.Dialogs.Count > 0)
				Console.WriteLine("host: dialogs: " + ActivityThread.Dialogs.Count);
		}

		static void Execute(string line)
		{
			string command = line.Split(' ')[0];
			string rest = line.Substring(command.Length).Trim();
			switch (command)
			{
				case "tree":
					ActivityThread.RunOnMain(() =>
					{
						View root = Screen();
						if (root == null)
							Console.WriteLine("(no screen)");
						else
							PrintTree(root, 0);
					});
					break;
				case "click":
					ActivityThread.RunOnMain(() =>
					{
						View view = Find(rest);
						// A tap lands on the next frame: the screen is laid out again and the view looked up anew.
						Console.WriteLine(view.PerformClick() ? "clicked" : Tap(Find(rest)) ? "tapped" : "clicked (no listener)");
					});
					Settle();
					PrintState();
					break;
				case "type":
					int split = rest.LastIndexOf(' ');
					if (split < 0)
						throw new ArgumentException("type <id|text> <text>");
					string target = rest.Substring(0, split), text = rest.Substring(split + 1);
					ActivityThread.RunOnMain(() =>
					{
						var field = Find(target) as TextView;
						if (field == null)
							throw new InvalidOperationException(target + " is not a text field");
						field.Text = text;
					});
					break;
				case "back":
					ActivityThread.Back();
					Settle();
					PrintState();
					break;
				case "png":
					if (rest.Length == 0)
						throw new ArgumentException("png <file>");
					ActivityThread.RunOnMain(() => WritePng(rest));
					Console.WriteLine("wrote " + System.IO.Path.GetFullPath(rest));
					break;
				case "push":
					string[] fields = rest.Split('|');
					Firebase.Messaging.FirebaseMessagingService.Deliver(fields[0].Length > 0 ? fields[0] : null, fields.Length > 1 && fields[1].Length > 0 ? fields[1] : null,
						fields.Skip(2).Where(f => f.Contains('=')).ToDictionary(f => f.Substring(0, f.IndexOf('=')), f => f.Substring(f.IndexOf('=') + 1)));
					Settle();
					PrintState();
					break;
				case "notification":
					Notification tapped = Android.Support.V4.App.NotificationManagerCompat.TapLatest();
					Console.WriteLine(tapped == null ? "(no notification)" : "tapped notification \"" + tapped.Extras.GetString(Notification.ExtraTitle) + "\": \"" + tapped.Extras.GetString(Notification.ExtraText) + "\"");
					Settle();
					PrintState();
					break;
				case "network":
					Android.Net.ConnectivityManager.SetConnected(rest != "down");
					Settle();
					break;
				case "shake":
					Android.Hardware.SensorManager.Shake();
					Settle();
					PrintState();
					break;
				default:
					Console.WriteLine("commands: tree, click <id|text>, type <id|text> <text>, back, png <file>, push <title>|<body>|<key>=<value>..., notification, network down|up, shake, quit");
					break;
			}
		}

		// The top dialog's view, else the top activity's window, measured and laid out at the display's size as the
		// device's screen does before it draws (a list makes its rows then).
		static View Screen()
		{
			Dialog dialog = ActivityThread.Dialogs.LastOrDefault(d => d.IsShowing && d.ContentView != null);
			View root = dialog != null ? dialog.ContentView : ActivityThread.Top?.Window?.DecorView;
			if (root != null)
			{
				var display = Android.Util.DisplayMetrics.Device;
				root.Measure(View.MeasureSpec.MakeMeasureSpec(display.WidthPixels, MeasureSpecMode.Exactly), View.MeasureSpec.MakeMeasureSpec(display.HeightPixels, dialog != null ? MeasureSpecMode.AtMost : MeasureSpecMode.Exactly));
				root.Layout(0, 0, root.MeasuredWidth, root.MeasuredHeight);
			}
			return root;
		}

		static void PrintTree(View view, int depth)
		{
			string line = new string(' ', depth * 2) + view.GetType().Name;
			if (view.Id > 0)
				line += " #" + (idNames.TryGetValue(view.Id, out string name) ? name : view.Id.ToString());
			var text = view as TextView;
			if (text != null && !string.IsNullOrEmpty(text.Text))
				line += " \"" + text.Text + "\"";
			if (view.Visibility != ViewStates.Visible)
				line += " (" + view.Visibility.ToString().ToLowerInvariant() + ")";
			Console.WriteLine(line);
			var group = view as ViewGroup;
			if (group != null)
				for (int i = 0; i < group.ChildCount; i++)
					PrintTree(group.GetChildAt(i), depth + 1);
		}

		static View Find(string key)
		{
			View root = Screen() ?? throw new InvalidOperationException("no screen");
			int id;
			if (!int.TryParse(key.TrimStart('#'), out id))
				id = idNames.FirstOrDefault(kv => kv.Value == key.TrimStart('#')).Key;
			View found = All(root).FirstOrDefault(v => id != 0 && v.Id == id && v.Visibility == ViewStates.Visible)
				?? All(root).FirstOrDefault(v => v.Visibility == ViewStates.Visible && v is TextView && ((TextView)v).Text == key);
			return found ?? throw new InvalidOperationException("no view " + key + " on the screen");
		}

		// A view without a click listener of its own is touched at its middle, as a finger does: the screen hands the
		// touch down to the view that takes it (a list row's tap becomes the list's item click).
		static bool Tap(View view)
		{
			View root = view;
			while (root.Parent is View parent)
				root = parent;
			var at = new int[2];
			view.GetLocationInWindow(at);
			float x = at[0] + view.Width / 2f, y = at[1] + view.Height / 2f;
			long now = Environment.TickCount64;
			if (!root.DispatchTouchEvent(MotionEvent.Obtain(now, now, MotionEventActions.Down, x, y, MetaKeyStates.None)))
				return false;
			return root.DispatchTouchEvent(MotionEvent.Obtain(now, now, MotionEventActions.Up, x, y, MetaKeyStates.None));
		}

		static IEnumerable<View> All(View view)
		{
			yield return view;
			var group = view as ViewGroup;
			if (group != null)
				for (int i = 0; i < group.ChildCount; i++)
					foreach (View child in All(group.GetChildAt(i)))
						yield return child;
		}

		static void WritePng(string file)
		{
			View root = Screen() ?? throw new InvalidOperationException("no screen");
			int width = Math.Max(1, root.Width), height = Math.Max(1, root.Height);
			using (Bitmap bitmap = Bitmap.CreateBitmap(width, height, Bitmap.Config.Argb8888))
			{
				root.Draw(new Canvas(bitmap));
				using (var stream = File.Create(file))
					bitmap.Compress(Bitmap.CompressFormat.Png, 100, stream);
			}
		}
	}
}
