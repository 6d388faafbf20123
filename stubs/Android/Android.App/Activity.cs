// Stand-in for Mono.Android's Android.App.Activity: one screen. Android.App.ActivityThread creates it and runs
// its lifecycle; what it starts, its result and its finishing go back there.
using System;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.App
{
	public partial class Activity : ContextThemeWrapper
	{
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

		public bool IsFinishing { get; private set; }

		public bool IsDestroyed { get; internal set; }

		/// <summary>The state this activity is in: 0 created, 1 started, 2 resumed (set by ActivityThread).</summary>
		internal int State { get; set; }

		/// <summary>Who asked for a result, and under which request code; null when no one did.</summary>
		internal Activity ResultTo { get; set; }

		internal int RequestCode { get; set; }

		internal Result ResultCode { get; private set; } = Result.Canceled;

		internal Intent ResultData { get; private set; }

		public string Title { get; set; }

		protected virtual void OnCreate(Bundle savedInstanceState)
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

		/// <summary>Runs the action now when on the main thread, else posts it to the main looper.</summary>
		public void RunOnUiThread(Action action)
		{
			if (Looper.MyLooper() == Looper.MainLooper)
				action();
			else
				new Handler(Looper.MainLooper).Post(action);
		}

		internal void PerformCreate(Bundle savedInstanceState) { OnCreate(savedInstanceState); }
		internal void PerformStart() { OnStart(); }
		internal void PerformRestart() { OnRestart(); }
		internal void PerformResume() { OnResume(); }
		internal void PerformPause() { OnPause(); }
		internal void PerformStop() { OnStop(); }
		internal void PerformDestroy() { OnDestroy(); }
		internal void PerformSaveInstanceState(Bundle outState) { OnSaveInstanceState(outState); }
		internal void PerformActivityResult(int requestCode, Result resultCode, Intent data) { OnActivityResult(requestCode, resultCode, data); }
	}
}
