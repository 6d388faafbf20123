// Stand-in for Mono.Android's Android.Views.ViewTreeObserver: told of scrolls in a view tree.
using System;
using System.Collections.Generic;
using Android.Runtime;

namespace Android.Views
{
	public sealed partial class ViewTreeObserver : Java.Lang.Object
	{
		readonly List<IOnScrollChangedListener> scrollListeners = new List<IOnScrollChangedListener>();

		internal ViewTreeObserver()
		{
		}

		public bool IsAlive
		{
			get { return true; }
		}

		public void AddOnScrollChangedListener(IOnScrollChangedListener listener)
		{
			scrollListeners.Add(listener);
		}

		public void RemoveOnScrollChangedListener(IOnScrollChangedListener victim)
		{
			scrollListeners.Remove(victim);
		}

		internal void DispatchScrollChanged()
		{
			foreach (IOnScrollChangedListener listener in scrollListeners.ToArray())
				listener.OnScrollChanged();
		}

		public interface IOnScrollChangedListener : IJavaObject
		{
			void OnScrollChanged();
		}
	}
}
