// Stand-in for Mono.Android's Android.Widget.SeekBar: a slider; changes of its progress, and the start and end of a
// drag, are told to the listener and the C# events.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace Android.Widget
{
	public partial class SeekBar : AbsSeekBar
	{
		IOnSeekBarChangeListener listener;
		EventHandler<ProgressChangedEventArgs> progressChanged;
		EventHandler<StartTrackingTouchEventArgs> startTrackingTouch;
		EventHandler<StopTrackingTouchEventArgs> stopTrackingTouch;

		public SeekBar(Context context) : base(context)
		{
		}

		public SeekBar(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		protected SeekBar(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public void SetOnSeekBarChangeListener(IOnSeekBarChangeListener l)
		{
			progressChanged = null;
			startTrackingTouch = null;
			stopTrackingTouch = null;
			listener = l;
		}

		public event EventHandler<ProgressChangedEventArgs> ProgressChanged
		{
			add
			{
				listener = null;
				progressChanged += value;
			}
			remove { progressChanged -= value; }
		}

		public event EventHandler<StartTrackingTouchEventArgs> StartTrackingTouch
		{
			add
			{
				listener = null;
				startTrackingTouch += value;
			}
			remove { startTrackingTouch -= value; }
		}

		public event EventHandler<StopTrackingTouchEventArgs> StopTrackingTouch
		{
			add
			{
				listener = null;
				stopTrackingTouch += value;
			}
			remove { stopTrackingTouch -= value; }
		}

		internal override void OnProgressRefresh(bool fromUser)
		{
			if (listener != null)
				listener.OnProgressChanged(this, Progress, fromUser);
			progressChanged?.Invoke(this, new ProgressChangedEventArgs(this, Progress, fromUser));
		}

		internal override void OnStartTrackingTouch()
		{
			if (listener != null)
				listener.OnStartTrackingTouch(this);
			startTrackingTouch?.Invoke(this, new StartTrackingTouchEventArgs(this));
		}

		internal override void OnStopTrackingTouch()
		{
			if (listener != null)
				listener.OnStopTrackingTouch(this);
			stopTrackingTouch?.Invoke(this, new StopTrackingTouchEventArgs(this));
		}

		public interface IOnSeekBarChangeListener : IJavaObject
		{
			void OnProgressChanged(SeekBar seekBar, int progress, bool fromUser);

			void OnStartTrackingTouch(SeekBar seekBar);

			void OnStopTrackingTouch(SeekBar seekBar);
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

		public class StartTrackingTouchEventArgs : EventArgs
		{
			public StartTrackingTouchEventArgs(SeekBar seekBar)
			{
				SeekBar = seekBar;
			}

			public SeekBar SeekBar { get; private set; }
		}

		public class StopTrackingTouchEventArgs : EventArgs
		{
			public StopTrackingTouchEventArgs(SeekBar seekBar)
			{
				SeekBar = seekBar;
			}

			public SeekBar SeekBar { get; private set; }
		}
	}
}
