// Stand-in for Mono.Android's Android.Widget.RadioGroup: a LinearLayout of radio buttons of which at most one is
// checked; checking one clears the one checked before.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
	public partial class RadioGroup : LinearLayout
	{
		int checkedId = View.NoId;
		bool protecting;
		IOnCheckedChangeListener onCheckedChangeListener;
		EventHandler<CheckedChangeEventArgs> checkedChange;

		public RadioGroup(Context context) : base(context)
		{
			Orientation = Orientation.Vertical;
		}

		public RadioGroup(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			if (attrs == null || attrs.GetAttributeValue(LayoutInflater.AndroidNamespace, "orientation") == null)
				Orientation = Orientation.Vertical;
		}

		protected RadioGroup(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public int CheckedRadioButtonId
		{
			get { return checkedId; }
		}

		public override void OnViewAdded(View child)
		{
			base.OnViewAdded(child);
			RadioButton button = child as RadioButton;
			if (button == null)
				return;
			if (button.Id == View.NoId)
				button.Id = View.GenerateViewId();
			button.OnCheckedChangeWidget = ButtonChanged;
			if (button.Checked)
			{
				if (checkedId != View.NoId)
					SetButtonChecked(checkedId, false);
				SetCheckedId(button.Id);
			}
		}

		public override void OnViewRemoved(View child)
		{
			base.OnViewRemoved(child);
			RadioButton button = child as RadioButton;
			if (button != null)
				button.OnCheckedChangeWidget = null;
		}

		void ButtonChanged(CompoundButton button, bool isChecked)
		{
			if (protecting)
				return;
			protecting = true;
			if (checkedId != View.NoId && checkedId != button.Id)
				SetButtonChecked(checkedId, false);
			protecting = false;
			SetCheckedId(isChecked ? button.Id : (checkedId == button.Id ? View.NoId : checkedId));
		}

		public void Check(int id)
		{
			if (id != View.NoId && id == checkedId)
				return;
			if (checkedId != View.NoId)
				SetButtonChecked(checkedId, false);
			if (id != View.NoId)
				SetButtonChecked(id, true);
			SetCheckedId(id);
		}

		void SetButtonChecked(int id, bool value)
		{
			RadioButton button = FindViewById(id) as RadioButton;
			if (button == null)
				return;
			protecting = true;
			button.Checked = value;
			protecting = false;
		}

		void SetCheckedId(int id)
		{
			if (checkedId == id)
				return;
			checkedId = id;
			if (onCheckedChangeListener != null)
				onCheckedChangeListener.OnCheckedChanged(this, id);
			checkedChange?.Invoke(this, new CheckedChangeEventArgs(id));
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

		public interface IOnCheckedChangeListener : IJavaObject
		{
			void OnCheckedChanged(RadioGroup group, int checkedId);
		}

		public class CheckedChangeEventArgs : EventArgs
		{
			public CheckedChangeEventArgs(int checkedId)
			{
				CheckedId = checkedId;
			}

			public int CheckedId { get; private set; }
		}
	}
}
