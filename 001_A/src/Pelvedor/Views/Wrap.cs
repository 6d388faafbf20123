/*
 * Abstract LinearLayout base for views that hold an optional Content item; subclasses must supply
 * key-event handling, collapse and expand behaviour.
 */
#nullable enable
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using Object = System.Object;

namespace Pelvedor.Views;

internal abstract class Wrap : LinearLayout
{
    protected VerticalSwipeLayout? swipeLayout;
    private Content? content;

    internal abstract bool Handle(global::Android.Views.KeyEvent? keyEvent);
    internal abstract void Collapse();
    internal abstract void Expand();

    /// <summary>
    /// Takes its context from AppHost.Instance, so that host must already hold a context before any
    /// Wrap is created this way.
    /// </summary>
    public Wrap() : base((Context)AppHost.Instance.Context)
    {
    }

    public Wrap(Context? context) : base(context)
    {
    }

    public Wrap(Context? context, IAttributeSet? attrs) : base(context, attrs)
    {
    }

    public Wrap(Context? context, IAttributeSet? attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
    {
    }

    public Wrap(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
    {
    }

    /// <summary>
    /// Chains through the parameterless constructor for its context, then logs the content before
    /// storing it.
    /// </summary>
    public Wrap(Content content) : this()
    {
        DebugLog.Write(Strings.Get(38203), (object)content);
        ContentLock = content;
    }

    internal Content? ContentLock { get => this.content; set => this.content = value; }
}
