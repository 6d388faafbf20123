// Stand-in for Mono.Android's Android.Widget.CompoundButton: a button with a checked state, flipped by a click; the
// listener and the CheckedChange event hear each change.
using System;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;

namespace Android.Widget
{
	public abstract partial class CompoundButton : Button, ICheckable
	{
		bool isChecked, broadcasting;
		IOnCheckedChangeListener onCheckedChangeListener;
		EventHandler<CheckedChangeEventArgs> checkedChange;

		protected CompoundButton(Context context) : this(context, null)
		{
		}

		protected CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			if (attrs != null)
				isChecked = attrs.GetAttributeBooleanValue(Android.Views.LayoutInflater.AndroidNamespace, "checked", false);
		}

		protected CompoundButton(Context context, IAttributeSet attrs, int defStyle) : this(context, attrs)
		{
		}

		protected CompoundButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public virtual bool Checked
		{
			get { return isChecked; }
			set
			{
				if (isChecked == value)
					return;
				isChecked = value;
				Invalidate();
				if (broadcasting)
					return;
				broadcasting = true;
				if (onCheckedChangeListener != null)
					onCheckedChangeListener.OnCheckedChanged(this, isChecked);
				checkedChange?.Invoke(this, new CheckedChangeEventArgs(isChecked));
				OnCheckedChangeWidget?.Invoke(this, isChecked);
				broadcasting = false;
			}
		}

		// For a RadioGroup that watches its buttons beside the app's own listener.
		internal Action<CompoundButton, bool> OnCheckedChangeWidget;

		public virtual void Toggle()
		{
			Checked = !Checked;
		}

		public override bool PerformClick()
		{
			Toggle();
			return base.PerformClick();
		}

		public void SetOnCheckedChangeListener(IOnCheckedChangeListener listener)
		{
			checkedChange = null;
			onCheckedChangeListener = listener;
		}

		public event EventHandler<CheckedChangeEventArgs> CheckedChange
		{
			add
			{
				onCheckedChangeListener = null;
				checkedChange += value;
			}
			remove { checkedChange -= value; }
		}

		public Drawable ButtonDrawable { get; private set; }

		public virtual void SetButtonDrawable(Drawable d)
		{
			ButtonDrawable = d;
			RequestLayout();
		}

		public interface IOnCheckedChangeListener : IJavaObject
		{
			void OnCheckedChanged(CompoundButton buttonView, bool isChecked);
		}

		public class CheckedChangeEventArgs : EventArgs
		{
			public CheckedChangeEventArgs(bool isChecked)
			{
				IsChecked = isChecked;
			}

			public bool IsChecked { get; private set; }
		}
	}
}
