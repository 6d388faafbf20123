// Stand-in for Mono.Android's Android.Media.MediaPlayer: the player's states and events as on a device, without
// sound: this machine has no decoder, so a prepared source has no known duration (-1), the position runs with the
// clock while started, and playback completes only when stopped by the app.
using System;
using System.Diagnostics;
using Android.Content;
using Android.OS;
using Android.Runtime;

namespace Android.Media
{
	public partial class MediaPlayer : Java.Lang.Object
	{
		enum State { Idle, Initialized, Preparing, Prepared, Started, Paused, Stopped, Released }

		State state = State.Idle;
		readonly Stopwatch clock = new Stopwatch();
		int startPosition;

		public MediaPlayer()
		{
		}

		public event EventHandler Prepared;

		public event EventHandler Completion;

		public event EventHandler<ErrorEventArgs> Error;

		internal string DataSource { get; private set; }

		internal float LeftVolume { get; private set; } = 1f;

		internal float RightVolume { get; private set; } = 1f;

		void Expect(params State[] allowed)
		{
			if (Array.IndexOf(allowed, state) < 0)
				throw new Java.Lang.IllegalStateException("MediaPlayer is " + state);
		}

		public bool IsPlaying
		{
			get { return state == State.Started; }
		}

		/// <summary>Unknown here, as for a live stream.</summary>
		public int Duration
		{
			get { return -1; }
		}

		public int CurrentPosition
		{
			get { return startPosition + (int)clock.ElapsedMilliseconds; }
		}

		public void SetDataSource(string path)
		{
			Expect(State.Idle);
			DataSource = path;
			state = State.Initialized;
		}

		public void SetAudioAttributes(AudioAttributes attributes)
		{
		}

		public void SetAudioStreamType(Stream streamtype)
		{
		}

		/// <summary>A wake lock while playing; this machine does not sleep.</summary>
		public void SetWakeMode(Context context, WakeLockFlags mode)
		{
		}

		public void SetVolume(float leftVolume, float rightVolume)
		{
			LeftVolume = leftVolume;
			RightVolume = rightVolume;
		}

		public void Prepare()
		{
			Expect(State.Initialized, State.Stopped);
			state = State.Prepared;
		}

		/// <summary>Prepares on the main looper, then raises Prepared there.</summary>
		public void PrepareAsync()
		{
			Expect(State.Initialized, State.Stopped);
			state = State.Preparing;
			new Handler(Looper.MainLooper).Post(() =>
			{
				if (state != State.Preparing)
					return;
				state = State.Prepared;
				Prepared?.Invoke(this, EventArgs.Empty);
			});
		}

		public void Start()
		{
			Expect(State.Prepared, State.Started, State.Paused);
			state = State.Started;
			clock.Start();
		}

		public void Pause()
		{
			Expect(State.Started, State.Paused);
			state = State.Paused;
			clock.Stop();
		}

		public void SeekTo(int msec)
		{
			Expect(State.Prepared, State.Started, State.Paused);
			startPosition = Math.Max(0, msec);
			if (clock.IsRunning)
				clock.Restart();
			else
				clock.Reset();
		}

		public void Stop()
		{
			Expect(State.Prepared, State.Started, State.Paused, State.Stopped);
			state = State.Stopped;
			clock.Reset();
			startPosition = 0;
		}

		public void Reset()
		{
			state = State.Idle;
			DataSource = null;
			clock.Reset();
			startPosition = 0;
		}

		public void Release()
		{
			Reset();
			state = State.Released;
		}

		public partial class ErrorEventArgs : EventArgs
		{
			public ErrorEventArgs(MediaError what, int extra)
			{
				What = what;
				Extra = extra;
			}

			public MediaError What { get; }

			public int Extra { get; }

			public bool Handled { get; set; }
		}

		public partial interface IOnCompletionListener : IJavaObject
		{
			void OnCompletion(MediaPlayer mp);
		}

		public partial interface IOnPreparedListener : IJavaObject
		{
			void OnPrepared(MediaPlayer mp);
		}

		public partial interface IOnErrorListener : IJavaObject
		{
			bool OnError(MediaPlayer mp, MediaError what, int extra);
		}
	}
}
