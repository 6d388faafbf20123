/*
 * A tab indicator usable as a layout template control, keeping a Tags list index-aligned with its
 * tabs. Removing a tab spreads the remaining tabs across the window width again. Subscribing to
 * ValueChanged hooks the base tab-change callback, which selects the tapped item before notifying.
 * Disposal raises OnDispose once, then detaches it.
 */
namespace Pelvedor
{
  using global::Android.App;
  using global::Android.Content;
  using global::Android.OS;
  using global::Android.Runtime;
  using global::Android.Support.V4.View;
  using global::Android.Support.V7.Widget;
  using global::Android.Util;
  using global::Android.Views;
  using global::Android.Widget;
  using System;
  using System.Collections.Generic;
  using Pelvedor;
  using global::Android.Support.V7.App;
  using global::Android.Support.V4.App;

  internal class DWTabView : TabPageIndicator, ILayoutTemplateControl
  {
    private bool _disposed;
    public List<int> Tags = new List<int>();

    public DWTabView(IntPtr ptr, JniHandleOwnership owner) : base(ptr, owner) { }
    public DWTabView(Context context, Style style) : base(context) { }

    public event EventHandler ValueChanged
    {
      add { OnTabChanged += new Action<int>((i) => { this.SetCurrentItem(i); value.Invoke(this, EventArgs.Empty); }); }
      remove { }
    }

    public int SelectedIndex { get => mSelectedTabIndex; set => mSelectedTabIndex = value; }

    internal void AddTab(int index, string text, int tag)
    {
      this.AddTab(index, text);
      this.Tags.Add(tag);
    }

    internal void RemoveTab(int index)
    {
      this.Tags.RemoveAt(index);
      mTabLayout.RemoveViewAt(index);
      // Example: with a window 1080 wide and three tabs left, each tab gets a minimum width of
      // 360.
      mTabLayout.ForEachChild<View>(v => v.SetMinimumWidth((int)(Theme.GetWindowDimensions().Width / (float)mTabLayout.ChildCount)));
    }

    IControlDataBinding ILayoutTemplateControl.Binding { get; set; }
    object ILayoutTemplateControl.Value { get; set; }
    public event Action OnDispose;

    protected override void Dispose(bool disposing)
    {
      // The _disposed flag makes a second Dispose(true) skip the OnDispose notification.
      if (disposing && !_disposed)
      {
        _disposed = true;
        this.OnDispose.Dispatch();
        this.OnDispose.Unwire();
        this.OnDispose = null;
      }
      base.Dispose(disposing);
    }
  }
}
