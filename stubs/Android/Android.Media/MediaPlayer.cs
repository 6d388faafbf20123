// Stand-in for Mono.Android's Android.Media.MediaPlayer: the player's states and events as on a device. Preparing reads
// its source, a file or an http(s) address (through the device's proxy), as MP3 with NLayer; a source that it cannot
// read (an error status, no MP3 in it) raises Error (MEDIA_ERROR_UNKNOWN, MEDIA_ERROR_IO). This machine has no sound
// output, so while started the player decodes at the pace of playing: its position is the time played, and at the
// source's end it raises Completion. A source of known length (a file, a response with a length) has its duration and
// can be sought; a stream of unknown length (live) has duration -1.
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Android.Runtime;
using NLayer;

namespace Android.Media
{
	public partial class MediaPlayer : Java.Lang.Object
	{
		enum State { Idle, Initialized, Preparing, Prepared, Started, Paused, Stopped, PlaybackCompleted, Error, Released }

		/// <summary>MediaPlayer.MEDIA_ERROR_IO: the source could not be read.</summary>
		const int ErrorIO = -1004;

		static readonly HttpClient Http = new HttpClient();

		State state = State.Idle;
		readonly Stopwatch clock = new Stopwatch();
		readonly object gate = new object();
		int startPosition;
		volatile int run;
		System.IO.Stream source;
		MpegFile mpeg;
		int duration = -1;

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

		/// <summary>In milliseconds; -1 where it is not known (no source read, a live stream).</summary>
		public int Duration
		{
			get { return duration; }
		}

		public int CurrentPosition
		{
			get
			{
				int position = startPosition + (int)clock.ElapsedMilliseconds;
				return Duration < 0 ? position : Math.Min(position, Duration);
			}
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

		/// <summary>Opens the source and reads it up to its first MP3 frames.</summary>
		static MpegFile Open(string path, out System.IO.Stream stream)
		{
			if (path.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || path.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
			{
				var response = Http.Send(new HttpRequestMessage(HttpMethod.Get, path), HttpCompletionOption.ResponseHeadersRead);
				if (!response.IsSuccessStatusCode)
					throw new Java.IO.IOException(path + ": " + (int)response.StatusCode + " " + response.ReasonPhrase);
				stream = response.Content.ReadAsStream();
				if (response.Content.Headers.ContentLength != null)
				{
					var whole = new MemoryStream();
					using (stream)
						stream.CopyTo(whole);
					whole.Position = 0;
					stream = whole;
				}
			}
			else
				stream = File.OpenRead(path);
			try
			{
				return new MpegFile(stream);
			}
			catch
			{
				stream.Dispose();
				throw;
			}
		}

		/// <summary>The duration of a source of known length in milliseconds, else -1.</summary>
		static int Length(MpegFile file)
		{
			return file.CanSeek ? (int)file.Duration.TotalMilliseconds : -1;
		}

		void Close()
		{
			lock (gate)
			{
				run++;
				clock.Reset();
				startPosition = 0;
				source?.Dispose();
				source = null;
				mpeg = null;
				duration = -1;
			}
		}

		/// <summary>Raises Error on the main looper, unless the player has moved on since.</summary>
		void Fail(Exception failure, int current)
		{
			new Handler(Looper.MainLooper).Post(() =>
			{
				if (run != current)
					return;
				Android.Util.Log.Error("MediaPlayer", "error (" + (int)MediaError.Unknown + ", " + ErrorIO + "): " + failure.Message);
				Close();
				state = State.Error;
				Error?.Invoke(this, new ErrorEventArgs(MediaError.Unknown, ErrorIO));
			});
		}

		public void Prepare()
		{
			Expect(State.Initialized, State.Stopped);
			mpeg = Open(DataSource, out source);
			duration = Length(mpeg);
			state = State.Prepared;
		}

		/// <summary>Reads the source on a background thread, then raises Prepared, or Error, on the main looper.</summary>
		public void PrepareAsync()
		{
			Expect(State.Initialized, State.Stopped);
			state = State.Preparing;
			int preparing = run;
			var path = DataSource;
			Task.Run(() =>
			{
				MpegFile file;
				System.IO.Stream stream;
				int length;
				try
				{
					file = Open(path, out stream);
					length = Length(file);
				}
				catch (Exception e)
				{
					Fail(e, preparing);
					return;
				}
				new Handler(Looper.MainLooper).Post(() =>
				{
					if (run != preparing)
					{
						stream.Dispose();
						return;
					}
					mpeg = file;
					source = stream;
					duration = length;
					state = State.Prepared;
					Prepared?.Invoke(this, EventArgs.Empty);
				});
			});
		}

		public void Start()
		{
			Expect(State.Prepared, State.Started, State.Paused, State.PlaybackCompleted);
			if (state == State.Started)
				return;
			if (state == State.PlaybackCompleted)
				SeekTo(0);
			state = State.Started;
			clock.Start();
			int playing = ++run;
			new Thread(() => Play(playing)) { IsBackground = true, Name = "MediaPlayer" }.Start();
		}

		/// <summary>Decodes the source as fast as it plays; at its end raises Completion on the main looper.</summary>
		void Play(int playing)
		{
			var samples = new float[1152 * 2];
			while (true)
			{
				long played;
				try
				{
					lock (gate)
					{
						if (run != playing)
							return;
						if (mpeg.ReadSamples(samples, 0, samples.Length) == 0)
							break;
						played = (long)mpeg.Time.TotalMilliseconds - startPosition;
					}
				}
				catch (Exception e)
				{
					Fail(e, playing);
					return;
				}
				long ahead = played - clock.ElapsedMilliseconds;
				if (ahead > 0)
					Thread.Sleep((int)ahead);
			}
			new Handler(Looper.MainLooper).Post(() =>
			{
				if (run != playing)
					return;
				state = State.PlaybackCompleted;
				clock.Stop();
				Completion?.Invoke(this, EventArgs.Empty);
			});
		}

		public void Pause()
		{
			Expect(State.Started, State.Paused);
			run++;
			state = State.Paused;
			clock.Stop();
		}

		public void SeekTo(int msec)
		{
			Expect(State.Prepared, State.Started, State.Paused, State.PlaybackCompleted);
			if (!mpeg.CanSeek)
				return;
			lock (gate)
			{
				msec = Math.Clamp(msec, 0, Duration);
				mpeg.Time = TimeSpan.FromMilliseconds(msec);
				startPosition = msec;
				if (clock.IsRunning)
					clock.Restart();
				else
					clock.Reset();
			}
		}

		public void Stop()
		{
			Expect(State.Prepared, State.Started, State.Paused, State.Stopped, State.PlaybackCompleted);
			state = State.Stopped;
			Close();
		}

		public void Reset()
		{
			state = State.Idle;
			DataSource = null;
			Close();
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
