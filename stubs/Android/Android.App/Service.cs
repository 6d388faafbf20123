// Stand-in for Mono.Android's Android.App.Service: work the app runs without a screen. StartService makes one
// instance per class, calls OnCreate once and OnStartCommand for every start, on the main looper.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Runtime;

namespace Android.App
{
	public abstract partial class Service : ContextWrapper
	{
		static readonly Dictionary<Type, Service> running = new Dictionary<Type, Service>();
		int lastStartId;

		protected Service() : base((Context)null)
		{
		}

		protected Service(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public Application Application
		{
			get { return (Application)Application.Context; }
		}

		public virtual void OnCreate()
		{
		}

		public virtual StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
		{
			return StartCommandResult.Sticky;
		}

		public abstract IBinder OnBind(Intent intent);

		public virtual void OnDestroy()
		{
		}

		public void StopSelf()
		{
			lock (running)
				if (!running.Remove(GetType()))
					return;
			OnDestroy();
		}

		/// <summary>Starts the service class the intent names; null when it names none.</summary>
		internal static ComponentName Start(Context context, Intent intent)
		{
			var type = intent.Component?.Type;
			if (type == null || !typeof(Service).IsAssignableFrom(type))
				return null;
			new Handler(Looper.MainLooper).Post(() =>
			{
				Service service;
				bool created = false;
				lock (running)
				{
					if (!running.TryGetValue(type, out service))
					{
						running[type] = service = (Service)Activator.CreateInstance(type, true);
						created = true;
					}
				}
				if (created)
					service.OnCreate();
				service.OnStartCommand(intent, 0, ++service.lastStartId);
			});
			return intent.Component;
		}
	}
}
