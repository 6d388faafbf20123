// Stand-in for Mono.Android's Android.Views.ViewTreeObserver: told of layouts and scrolls in a view tree.
using System;
using System.Collections.Generic;
using Android.Runtime;

namespace Android.Views
{
	public sealed partial class ViewTreeObserver : Java.Lang.Object
	{
		readonly List<IOnScrollChangedListener> scrollListeners = new List<IOnScrollChangedListener>();
		readonly List<IOnGlobalLayoutListener> layoutListeners = new List<IOnGlobalLayoutListener>();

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

		public void AddOnGlobalLayoutListener(IOnGlobalLayoutListener listener)
		{
			layoutListeners.Add(listener);
		}

		public void RemoveOnGlobalLayoutListener(IOnGlobalLayoutListener victim)
		{
			layoutListeners.Remove(victim);
		}

		public void RemoveGlobalOnLayoutListener(IOnGlobalLayoutListener victim)
		{
			RemoveOnGlobalLayoutListener(victim);
		}

		public event EventHandler GlobalLayout;

		public event EventHandler ScrollChanged;

		internal void DispatchGlobalLayout()
		{
			foreach (IOnGlobalLayoutListener listener in layoutListeners.ToArray())
				listener.OnGlobalLayout();
			GlobalLayout?.Invoke(this, EventArgs.Empty);
		}

		internal void DispatchScrollChanged()
		{
			foreach (IOnScrollChangedListener listener in scrollListeners.ToArray())
				listener.OnScrollChanged();
			ScrollChanged?.Invoke(this, EventArgs.Empty);
		}

		public interface IOnScrollChangedListener : IJavaObject
		{
			void OnScrollChanged();
		}

		public interface IOnGlobalLayoutListener : IJavaObject
		{
			void OnGlobalLayout();
		}
	}
}
