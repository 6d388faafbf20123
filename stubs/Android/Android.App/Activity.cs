// Stand-in for Mono.Android's Android.App.Activity: one screen. Android.App.ActivityThread creates it and runs
// its lifecycle; what it starts, its result and its finishing go back there. Its window, made by the view side,
// holds the content view.
using System;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.App
{
	public partial class Activity : ContextThemeWrapper
	{
		Window window;

		public Activity()
		{
		}

		protected Activity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		/// <summary>The intent that started this activity.</summary>
		public virtual Intent Intent { get; set; }

		public Application Application
		{
			get { return (Application)Application.Context; }
		}

		/// <summary>The activity that embeds this one; none here, as activities are not embedded.</summary>
		public Activity Parent
		{
			get { return null; }
		}

		public bool IsFinishing { get; private set; }

		public bool IsDestroyed { get; internal set; }

		/// <summary>The state this activity is in: 0 created or stopped, 1 started, 2 resumed (set by ActivityThread).</summary>
		internal int State { get; set; }

		/// <summary>Who asked for a result, and under which request code; null when no one did.</summary>
		internal Activity ResultTo { get; set; }

		internal int RequestCode { get; set; }

		internal Result ResultCode { get; private set; } = Result.Canceled;

		internal Intent ResultData { get; private set; }

		public string Title { get; set; }

		public ScreenOrientation RequestedOrientation { get; set; } = ScreenOrientation.Unspecified;

		public Android.Media.Stream VolumeControlStream { get; set; } = Android.Media.Stream.Music;

		public virtual Window Window
		{
			get
			{
				if (window == null)
					CreateWindow(ref window);
				return window;
			}
		}

		/// <summary>The view side's part of this class makes the window.</summary>
		partial void CreateWindow(ref Window window);

		partial void CreateWindow(ref Window window)
		{
			window = new PhoneWindow(this);
		}

		protected virtual void OnCreate(Bundle savedInstanceState)
		{
		}

		// Called when the activity's resume has completed, after OnResume.
		protected virtual void OnPostResume()
		{
		}

		protected virtual void OnPostCreate(Bundle savedInstanceState)
		{
		}

		protected virtual void OnStart()
		{
		}

		protected virtual void OnRestart()
		{
		}

		protected virtual void OnResume()
		{
		}

		protected virtual void OnPause()
		{
		}

		protected virtual void OnStop()
		{
		}

		protected virtual void OnDestroy()
		{
		}

		protected virtual void OnSaveInstanceState(Bundle outState)
		{
		}

		protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data)
		{
		}

		public virtual void OnConfigurationChanged(Configuration newConfig)
		{
		}

		public virtual void OnLowMemory()
		{
		}

		public virtual bool OnCreateOptionsMenu(IMenu menu)
		{
			return true;
		}

		public virtual bool OnOptionsItemSelected(IMenuItem item)
		{
			return false;
		}

		public virtual bool OnTouchEvent(MotionEvent e)
		{
			return false;
		}

		/// <summary>A key: the back key's release goes to OnBackPressed.</summary>
		public virtual bool DispatchKeyEvent(KeyEvent e)
		{
			if (e.KeyCode != Keycode.Back)
				return false;
			if (e.Action == KeyEventActions.Up)
				OnBackPressed();
			return true;
		}

		public virtual void OnBackPressed()
		{
			Finish();
		}

		public virtual void Finish()
		{
			if (IsFinishing)
				return;
			IsFinishing = true;
			ActivityThread.Finish(this);
		}

		public void SetResult(Result resultCode)
		{
			SetResult(resultCode, null);
		}

		public void SetResult(Result resultCode, Intent data)
		{
			ResultCode = resultCode;
			ResultData = data;
		}

		public override void StartActivity(Intent intent)
		{
			ActivityThread.Start(this, intent, -1);
		}

		public virtual void StartActivityForResult(Intent intent, int requestCode)
		{
			ActivityThread.Start(this, intent, requestCode);
		}

		/// <summary>The animation between two activities; there are no window animations here.</summary>
		public void OverridePendingTransition(int enterAnim, int exitAnim)
		{
		}

		/// <summary>Runs the action now when on the main thread, else posts it to the main looper.</summary>
		public void RunOnUiThread(Action action)
		{
			if (Looper.MyLooper() == Looper.MainLooper)
				action();
			else
				new Handler(Looper.MainLooper).Post(action);
		}

		/// <summary>The window draws no title bar or other feature here, so a request is always granted.</summary>
		public bool RequestWindowFeature(WindowFeatures featureId)
		{
			return true;
		}

		public virtual void SetContentView(int layoutResID)
		{
			Window.SetContentView(layoutResID);
		}

		public virtual void SetContentView(View view)
		{
			Window.SetContentView(view);
		}

		public virtual void SetContentView(View view, ViewGroup.LayoutParams @params)
		{
			Window.SetContentView(view, @params);
		}

		public virtual void AddContentView(View view, ViewGroup.LayoutParams @params)
		{
			Window.AddContentView(view, @params);
		}

		public virtual View FindViewById(int id)
		{
			return Window.FindViewById(id);
		}

		public T FindViewById<T>(int id) where T : View
		{
			return (T)FindViewById(id);
		}

		public View CurrentFocus
		{
			get { return Window.CurrentFocus; }
		}

		internal void PerformCreate(Bundle savedInstanceState)
		{
			OnCreate(savedInstanceState);
			OnPostCreate(savedInstanceState);
		}

		internal void PerformStart() { OnStart(); }
		internal void PerformRestart() { OnRestart(); }
		internal void PerformResume()
		{
			OnResume();
			IsResumed = true;
			OnPostResume();
			// As on a device, the resumed window draws its next frame: its views are measured and laid out on the main looper.
			new Handler(Looper.MainLooper).Post(() =>
			{
				if (IsResumed)
					WindowManagerImpl.PerformTraversal(Window.DecorView);
			});
		}
		internal void PerformPause()
		{
			IsResumed = false;
			OnPause();
		}

		// True between the end of a resume and the next pause.
		public bool IsResumed { get; private set; }

		public LayoutInflater LayoutInflater
		{
			get { return LayoutInflater.From(this); }
		}
		internal void PerformStop() { OnStop(); }
		internal void PerformDestroy() { OnDestroy(); }
		internal void PerformActivityResult(int requestCode, Result resultCode, Intent data) { OnActivityResult(requestCode, resultCode, data); }
	}
}
