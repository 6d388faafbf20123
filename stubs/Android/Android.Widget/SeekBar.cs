// Stand-in for Mono.Android's Android.Widget.SeekBar: a slider; changes of its progress are told to the
// ProgressChanged event.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace Android.Widget
{
	public partial class SeekBar : AbsSeekBar
	{
		EventHandler<ProgressChangedEventArgs> progressChanged;

		public SeekBar(Context context) : base(context)
		{
		}

		public SeekBar(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		protected SeekBar(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public event EventHandler<ProgressChangedEventArgs> ProgressChanged
		{
			add
			{
				progressChanged += value;
			}
			remove { progressChanged -= value; }
		}

		internal override void OnProgressRefresh(bool fromUser)
		{
			progressChanged?.Invoke(this, new ProgressChangedEventArgs(this, Progress, fromUser));
		}

		public class ProgressChangedEventArgs : EventArgs
		{
			public ProgressChangedEventArgs(SeekBar seekBar, int progress, bool fromUser)
			{
				SeekBar = seekBar;
				Progress = progress;
				FromUser = fromUser;
			}

			public SeekBar SeekBar { get; private set; }
			public int Progress { get; private set; }
			public bool FromUser { get; private set; }
		}
	}
}
