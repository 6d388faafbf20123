// Stand-in for Mono.Android's Android.App.Application: the app's process-wide context. The app has no subclass
// of its own, so the first one asked for is a plain Application.
using System;
using System.Reflection;
using Android.Content;
using Android.Runtime;

namespace Android.App
{
	public partial class Application : ContextWrapper
	{
		static readonly object sync = new object();
		static Application current;

		public Application() : base((Context)null)
		{
			lock (sync)
				current = current ?? this;
		}

		protected Application(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
			lock (sync)
				current = current ?? this;
		}

		/// <summary>The application's context.</summary>
		public static Context Context
		{
			get
			{
				lock (sync)
					return current ?? new Application();
			}
		}

		public override Context ApplicationContext
		{
			get { return this; }
		}

		/// <summary>The app's package name: the name of the program that runs it, in lower case.</summary>
		internal static string PackageNameOfApp
		{
			get { return (Assembly.GetEntryAssembly()?.GetName().Name ?? "app").ToLowerInvariant(); }
		}

		public virtual void OnCreate()
		{
		}

		public virtual void OnLowMemory()
		{
		}
	}
}
