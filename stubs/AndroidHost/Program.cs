// The host's part of a device for the app: it loads the app's assembly, starts the activity that carries
// [Activity(MainLauncher = true)] through the Android stand-in (ActivityThread runs OnCreate, OnStart and OnResume on
// the main looper), and then reads commands from standard input, one a line:
//   tree                 print the view tree of the screen (the top dialog, else the top activity)
//   click <id|text>      click the view with that id (number or resource name) or that text; the button or item of
//                        the dialog up, or the item of the popup menu up, with that text
//   type <id|text> <s>   type s into that field ("s" in quotes where it has spaces)
//   enter <id|text>      press the keyboard's action key (Done, Go, Search: the field's own) in that field
//   back                 press the back key
//   png <file>           write a PNG image of the screen's size with only what views that draw themselves (a signature
//                        pad) draw, at the image's top left corner: no backgrounds, text or pictures (tree reads the screen)
//   longpress <view>     press the view long (a finger held on it past the long-press timeout where it has no listener)
//   drag [<view>] <x,y> <x,y>...  a finger put down at the first point, moved through the others and lifted at the last,
//                        in pixels from the view's top left corner (else the screen's)
//   push <title>|<body>|<key>=<value>|...
//                        a push message reaches the device (empty title and body: a data message)
//   notification         tap the notification posted last
//   network down|up      the device loses its network, or gets it back
//   shake                shake the device
//   scan <text>          the camera sees a QR code with that text (each scanner's preview on the screen gets the frame)
//   location <lat>,<lon> the device gets a location fix there
//   beacon <uuid> <major> <minor> <rssi>
//                        the device's Bluetooth LE scanner receives that iBeacon's advertisement at that signal strength
//   quit                 stop
// A view that has neither id nor text is named by its class and index: Class[n] is the n-th (from 0) visible view of
// that class (or a subclass) in the tree, e.g. EditText[0].
// Beside the tree, the host prints one line for each thing the screen shows that is no view of the app: after a command,
// each intent sent to another app ("host: intent ...": action, data, type, package, extras), each toast shown ("host:
// toast ..."); with the tree and after a command, the dialog up ("host: dialog": title, message, [buttons], {items})
// and the popup menu up ("host: popup menu": [items]). A web view's line in the tree carries its address and the
// text of the page loaded into it, a pager's the page that it shows.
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
				// Only the start is trimmed: a scanned code may end in spaces (one of spaces alone is blank).
				line = line.TrimStart();
				if (line.Length == 0)
					continue;
				if (line.TrimEnd() == "quit")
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
			PrintShown(true);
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
					PrintShown(false);
					break;
				case "click":
					if (Choose(rest))
					{
						Console.WriteLine("chose " + rest);
						Settle();
						PrintState();
						break;
					}
					ActivityThread.RunOnMain(() =>
					{
						View view = Find(rest);
						// A tap lands on the next frame: the screen is laid out again and the view looked up anew. A switch or
						// check box toggles on its click itself: that was the tap.
						Console.WriteLine(view.PerformClick() || view is Android.Widget.ICheckable ? "clicked" : Tap(Find(rest)) ? "tapped" : "clicked (no listener)");
					});
					Settle();
					PrintState();
					break;
				case "type":
					int split = rest.EndsWith("\"") && rest.Length > 1 ? rest.LastIndexOf('"', rest.Length - 2) - 1 : rest.LastIndexOf(' ');
					if (split < 0)
						throw new ArgumentException("type <id|text> <text>");
					string target = rest.Substring(0, split), text = rest.Substring(split + 1);
					if (text.Length > 1 && text.StartsWith("\"") && text.EndsWith("\""))
						text = text.Substring(1, text.Length - 2);
					ActivityThread.RunOnMain(() =>
					{
						var field = Find(target) as TextView;
						if (field == null)
							throw new InvalidOperationException(target + " is not a text field");
						field.Text = text;
					});
					break;
				case "enter":
					ActivityThread.RunOnMain(() =>
					{
						var field = Find(rest) as TextView ?? throw new InvalidOperationException(rest + " is not a text field");
						field.OnEditorAction(field.ImeOptions == Android.Views.InputMethods.ImeAction.None || field.ImeOptions == Android.Views.InputMethods.ImeAction.Unspecified ? Android.Views.InputMethods.ImeAction.Done : field.ImeOptions);
					});
					Settle();
					PrintState();
					break;
				case "back":
					ActivityThread.Back();
					Settle();
					PrintState();
					break;
				case "longpress":
					LongPress(rest);
					Settle();
					PrintState();
					break;
				case "drag":
					Drag(rest);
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
				case "scan":
					Scan(line.Length > command.Length ? line.Substring(command.Length + 1) : rest);
					Settle();
					PrintState();
					break;
				case "beacon":
					string[] seen = rest.Split(' ');
					Android.Bluetooth.LE.BluetoothLeScanner.See(Guid.Parse(seen[0]), int.Parse(seen[1]), int.Parse(seen[2]), int.Parse(seen[3]));
					Settle();
					PrintState();
					break;
				case "location":
					string[] at = rest.Split(',');
					var client = new Android.Gms.Common.Apis.GoogleApiClient.Builder(Application.Context).AddApi(Android.Gms.Location.LocationServices.Api).Build();
					client.Connect();
					Android.Gms.Location.LocationServices.FusedLocationApi.SetMockMode(client, true);
					Android.Gms.Location.LocationServices.FusedLocationApi.SetMockLocation(client, new Android.Locations.Location("gps") { Latitude = double.Parse(at[0], System.Globalization.CultureInfo.InvariantCulture), Longitude = double.Parse(at[1], System.Globalization.CultureInfo.InvariantCulture) });
					Settle();
					PrintState();
					break;
				default:
					Console.WriteLine("commands: tree, click <id|text>, type <id|text> <text>, enter <id|text>, back, png <file>, longpress <view>, drag [<view>] <x,y> <x,y>..., push <title>|<body>|<key>=<value>..., notification, network down|up, shake, scan <text>, location <lat>,<lon>, beacon <uuid> <major> <minor> <rssi>, quit");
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
			if (view is Android.Support.V4.View.ViewPager pager && pager.Adapter != null)
				line += " (page " + (pager.CurrentItem + 1) + " of " + pager.Adapter.Count + ")";
			if (view is Android.Webkit.WebView web && web.Url != null)
				line += " <" + web.Url + ">" + (string.IsNullOrEmpty(web.Data) ? "" : " \"" + PageText(web.Data) + "\"");
			if (view is Android.Gms.Maps.MapView map && map.Map != null)
				foreach (var marker in map.Map.Markers.Where(m => m.Visible))
					line += " [" + marker.Title + "]";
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
				?? All(root).FirstOrDefault(v => v.Visibility == ViewStates.Visible && v is TextView && ((TextView)v).Text == key)
				?? OfClass(root, key);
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

		// A camera frame (NV21, luminance first) that shows the QR code of the text, handed to each scanner's preview on
		// the screen from the camera's thread.
		static void Scan(string text)
		{
			const int size = 400;
			var code = new ZXing.QrCode.QRCodeWriter().encode(text, ZXing.BarcodeFormat.QR_CODE, size, size);
			var frame = new byte[size * size * 3 / 2];
			for (int i = 0; i < frame.Length; i++)
				frame[i] = i < size * size && code[i % size, i / size] ? (byte)0 : (i < size * size ? (byte)255 : (byte)128);
			var previews = new List<ZXing.Mobile.ZXingSurfaceView>();
			ActivityThread.RunOnMain(() => previews.AddRange(All(Screen()).OfType<ZXing.Mobile.ZXingSurfaceView>()));
			Console.WriteLine(previews.Count == 0 ? "(no camera preview on the screen)" : "scanned \"" + text + "\"");
			foreach (var preview in previews)
				preview.OnPreviewFrame(frame, size, size);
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

		// Class[n]: the n-th visible view of that class or a subclass, in the order of the tree.
		static View OfClass(View root, string key)
		{
			var match = System.Text.RegularExpressions.Regex.Match(key, @"^(\w+)\[(\d+)\]$");
			if (!match.Success)
				return null;
			Func<Type, bool> named = null;
			named = t => t != null && (t.Name == match.Groups[1].Value || named(t.BaseType));
			return All(root).Where(v => v.Visibility == ViewStates.Visible && named(v.GetType())).ElementAtOrDefault(int.Parse(match.Groups[2].Value));
		}

		// The button or list item of the dialog up, else the item of the popup menu up, with that text: tapped as a
		// finger taps it. False when neither has it.
		static bool Choose(string text)
		{
			bool chosen = false;
			ActivityThread.RunOnMain(() =>
			{
				if (ActivityThread.Dialogs.LastOrDefault() is AlertDialog alert)
				{
					foreach (DialogButtonType which in new[] { DialogButtonType.Positive, DialogButtonType.Negative, DialogButtonType.Neutral })
						if (!chosen && alert.GetButtonText((int)which) == text)
							chosen = alert.PerformButtonClick((int)which);
					int item = alert.Items == null ? -1 : alert.Items.IndexOf(text);
					if (!chosen && item >= 0)
					{
						alert.PerformItemClick(item);
						chosen = true;
					}
				}
				var popup = Android.Support.V7.Widget.PopupMenu.Showing.LastOrDefault();
				if (!chosen && popup != null)
					chosen = popup.Choose(text);
			});
			return chosen;
		}

		static int intentsPrinted, toastsPrinted;

		// What the screen shows beside the view tree, one line each: the intents sent to other apps and the toasts shown
		// since the last print (when asked), the dialog up and the popup menu up.
		static void PrintShown(bool news)
		{
			if (news)
			{
				var started = ActivityThread.Started;
				foreach (Intent intent in started.Skip(intentsPrinted).Where(i => i.Component?.Type == null || !typeof(Activity).IsAssignableFrom(i.Component.Type)))
					Console.WriteLine("host: intent " + Describe(intent));
				intentsPrinted = started.Count;
				var toasts = Toast.History;
				foreach (Toast toast in toasts.Skip(toastsPrinted))
					Console.WriteLine("host: toast \"" + toast + "\"");
				toastsPrinted = toasts.Count;
			}
			if (ActivityThread.Dialogs.LastOrDefault() is AlertDialog alert)
				Console.WriteLine("host: dialog \"" + alert.Title + "\" \"" + alert.Message + "\""
					+ string.Concat(new[] { DialogButtonType.Positive, DialogButtonType.Negative, DialogButtonType.Neutral }.Select(b => alert.GetButtonText((int)b)).Where(b => b != null).Select(b => " [" + b + "]"))
					+ (alert.Items == null ? "" : " {" + string.Join("|", alert.Items) + "}"));
			var popup = Android.Support.V7.Widget.PopupMenu.Showing.LastOrDefault();
			if (popup != null)
				Console.WriteLine("host: popup menu" + string.Concat(Enumerable.Range(0, popup.Menu.Size()).Select(i => popup.Menu.GetItem(i)).Where(i => i.IsVisible).Select(i => " [" + i.TitleFormatted + "]")));
		}

		static string Describe(Intent intent)
		{
			string line = intent.Action ?? "(no action)";
			if (intent.Data != null)
				line += " " + intent.Data;
			if (intent.Type != null)
				line += " type=" + intent.Type;
			if (intent.Package != null)
				line += " package=" + intent.Package;
			if (intent.Extras != null)
				foreach (string key in intent.Extras.KeySet())
				{
					var value = intent.Extras.Get(key);
					line += " " + key + "=" + (value is Intent inner ? "{" + Describe(inner) + "}" : "\"" + value + "\"");
				}
			return line;
		}

		// The text of an HTML page, on one line.
		static string PageText(string html)
		{
			string text = System.Text.RegularExpressions.Regex.Replace(html, "<(script|style)[^>]*>.*?</\\1>|<[^>]*>", " ", System.Text.RegularExpressions.RegexOptions.Singleline | System.Text.RegularExpressions.RegexOptions.IgnoreCase);
			return System.Text.RegularExpressions.Regex.Replace(System.Net.WebUtility.HtmlDecode(text), @"\s+", " ").Trim();
		}

		// A finger held on the view's middle past the long-press timeout, unless the view takes the long click itself.
		static void LongPress(string key)
		{
			bool taken = false;
			float x = 0, y = 0;
			ActivityThread.RunOnMain(() =>
			{
				View view = Find(key);
				taken = view.PerformLongClick();
				var at = new int[2];
				view.GetLocationInWindow(at);
				x = at[0] + view.Width / 2f;
				y = at[1] + view.Height / 2f;
			});
			if (taken)
			{
				Console.WriteLine("long-pressed");
				return;
			}
			long down = Environment.TickCount64;
			ActivityThread.RunOnMain(() => Screen().DispatchTouchEvent(MotionEvent.Obtain(down, down, MotionEventActions.Down, x, y, MetaKeyStates.None)));
			Thread.Sleep(View.LongPressTimeout + 200);
			ActivityThread.RunOnMain(() => Screen().DispatchTouchEvent(MotionEvent.Obtain(down, Environment.TickCount64, MotionEventActions.Up, x, y, MetaKeyStates.None)));
			Console.WriteLine("held");
		}

		// A finger put down at the first point, moved through the others and lifted at the last, a frame (16 ms) apart.
		static void Drag(string rest)
		{
			var words = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries).ToList();
			var points = new List<float[]>();
			while (words.Count > 0 && System.Text.RegularExpressions.Regex.IsMatch(words[words.Count - 1], @"^-?\d+(\.\d+)?,-?\d+(\.\d+)?$"))
			{
				var xy = words[words.Count - 1].Split(',');
				points.Insert(0, new[] { float.Parse(xy[0], System.Globalization.CultureInfo.InvariantCulture), float.Parse(xy[1], System.Globalization.CultureInfo.InvariantCulture) });
				words.RemoveAt(words.Count - 1);
			}
			if (points.Count < 2)
				throw new ArgumentException("drag [<view>] <x,y> <x,y>...");
			string key = string.Join(" ", words);
			var origin = new int[2];
			if (key.Length > 0)
				ActivityThread.RunOnMain(() => Find(key).GetLocationInWindow(origin));
			long down = Environment.TickCount64;
			for (int i = 0; i < points.Count; i++)
			{
				var action = i == 0 ? MotionEventActions.Down : i == points.Count - 1 ? MotionEventActions.Up : MotionEventActions.Move;
				float x = origin[0] + points[i][0], y = origin[1] + points[i][1];
				if (i > 0)
					Thread.Sleep(16);
				ActivityThread.RunOnMain(() => Screen().DispatchTouchEvent(MotionEvent.Obtain(down, Environment.TickCount64, action, x, y, MetaKeyStates.None)));
			}
			Console.WriteLine("dragged");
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
