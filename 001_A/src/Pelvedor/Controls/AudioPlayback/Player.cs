/*
 * Streams audio from a URL on Android: a MediaExtractor pulls compressed samples, a MediaCodec
 * decodes them, and the PCM bytes are written into an AudioTrack. Play records the URL and starts
 * PlayUrl on a background task with a fresh CancellationTokenSource. The caller's thread steers
 * the loop by cancelling that source, changing PlayState or replacing Url, and the loop checks all
 * three on every pass. PlayUrl sends a HEAD request for the content type and headers, reads the
 * first track's format into the public properties, then decodes while raising Started,
 * PositionChanged, Finished, PlaybackError and PlaybackTimerTicked. Cleanup with arguments
 * releases the native objects, while the parameterless Cleanup only resets the shared fields.
 */
using System;
using System.Collections.Generic;
using Android.Media;
using System.Threading.Tasks;
using System.Threading;
using System.Net;
using Java.Nio;
using Android.Runtime;
using Android.OS;
using Pelvedor;
using Pelvedor.Controls.AudioPlayback;

using static System.Log;

namespace Pelvedor.Controls.AudioPlayback
{
	internal sealed class Player
	{

		#region Events
		/* PUBLIC EVENTS */
		public event EventHandler Started;
		public event EventHandler PositionChanged;
		public event EventHandler Finished;
		public event EventHandler PlaybackTimerTicked;
		public event EventHandler<PlaybackErrorEventArgs> PlaybackError;
		#endregion



		#region State
		/* READ-ONLY PROPERTIES */
		public bool IsPaused
		{
			get { return PlayState == PlayState.Paused; }
		}

		public bool IsPlaying
		{
			get { return PlayState == PlayState.Playing; }
		}

		public bool IsStopped
		{
			get { return PlayState == PlayState.Stopped; }
		}
		#endregion
		


		#region
		/* PROPERTIES */
		private int _duration = 0;
		/// <summary>
		/// Holds the KeyDuration value, which MediaFormat gives in microseconds, cast to int; it
		/// stays 0 when the key is absent or reading the format fails.
		/// </summary>
		internal int Duration
		{
			get { return _duration; }
			private set { _duration = value; }
		}
		
		/// <summary>
		/// Because Duration stays 0 when unknown, any stream without a readable duration counts as
		/// live.
		/// </summary>
		public bool IsLiveStream
		{
			get
			{
				return Duration == 0;
			}
		}

		private int _sampleRate = 0;
		public int SampleRate
		{
			get { return _sampleRate; }
			private set { _sampleRate = value; }
		}

		private int _channels = 0;
		public int Channels
		{
			get { return _channels; }
			private set { _channels = value; }
		}

		private int _bitrate = 0;
		public int Bitrate
		{
			get { return _bitrate; }
			private set { _bitrate = value; }
		}

		private string _url;
		public string Url
		{
			get { return _url; }
			private set { _url = value; }
		}

		private string _contentType;
		public string ContentType
		{
			get { return _contentType; }
			private set { _contentType = value; }
		}

		private AudioTrack _track = null;
		public AudioTrack Track
		{
			get { return _track; }
			private set { _track = value; }
		}

		/// <summary>
		/// Last extractor SampleTime in microseconds, also used as the presentation time for each
		/// queued input buffer.
		/// </summary>
		private long _currentPosition = 0;
		public long CurrentPosition
		{
			get { return _currentPosition; }
			private set { _currentPosition = value; }
		}

		private PlayState _state = PlayState.Stopped;
		internal PlayState PlayState
		{
			get { return _state; }
			private set { _state = value; }
		}
		#endregion


		/// <summary>
		/// Replaced on each Play call that starts a new loop and dropped by Stop; the running loop
		/// keeps the reference it was handed.
		/// </summary>
		CancellationTokenSource cancelSource;
		/// <summary>
		/// Extractor of the most recent loop, kept so Seek can reach it; PlayUrl itself works
		/// through its own local copy.
		/// </summary>
		MediaExtractor extractor = null;

		public Player()
		{
			PlayState = PlayState.Stopped;
			try
			{
				Log.Debug("Registering Icy-enabled URL handler.");
				// Java lets the stream handler factory be set only once per process, so a later
				// registration fails and is only logged.
				Java.Net.URL.SetURLStreamHandlerFactory(new IcyUrlStreamHandlerFactory());
			}
			catch (Exception ex)
			{
				Log.Error("Failed to register Icy-enabled URL handler.", ex);
			}
		}

		#region Controls
		/// <summary>
		/// For the same URL, returns false without restarting: it does nothing while playing and
		/// flips Paused back to Playing. Otherwise it stops, stores the URL and launches a new
		/// loop, returning true.
		/// </summary>
		public bool Play(string url) // throws ArgumentException
		{
			if (url == Url && PlayState == PlayState.Playing)
			{
				return false;
			}
			if (url == Url && PlayState == PlayState.Paused)
			{
				PlayState = PlayState.Playing;
				return false;
			}
			// Stop runs before Url changes: it cancels the old token, and the old loop also exits
			// because its url no longer equals Url.
			Stop();
			Url = url;

			try
			{
				cancelSource = new CancellationTokenSource();
				Task.Run(() => PlayUrl(url, cancelSource), cancelSource.Token);
			}
			catch (Exception ex)
			{
				Log.Error($"Play: Failed to start loop: {ex.ToString()}");
				return false;
			}
			return true;
		}

		/// <summary>
		/// Native objects are not released here; the background loop sees the cancellation or
		/// Stopped state and runs its own Cleanup with the objects.
		/// </summary>
		public void Stop()
		{
			if (cancelSource != null)
			{
				cancelSource.Cancel();
				cancelSource = null;
			}
			PlayState = PlayState.Stopped;
			Cleanup();
		}

		/// <summary>
		/// While Paused the loop keeps spinning but skips all reading and decoding.
		/// </summary>
		public void Pause()
		{
			if (PlayState == PlayState.Playing)
				PlayState = PlayState.Paused;
		}

		/// <summary>
		/// From Stopped with a remembered URL, playback restarts from the beginning through Play.
		/// </summary>
		public void Resume()
		{
			if (PlayState == PlayState.Playing)
			{
				return;
			}
			if (PlayState == PlayState.Paused)
			{
				PlayState = PlayState.Playing;
				return;
			}
			if (!string.IsNullOrWhiteSpace(Url))
			{
				Play(Url);
				return;
			}
		}
		
		public void Seek(long position)
		{
			// Position is in microseconds like SampleTime; ClosestSync moves to the sync sample
			// nearest to it.
			extractor.NotDisposed(x => x.SeekTo(position, MediaExtractorSeekTo.ClosestSync));
		}

		/// <summary>
		/// A plain int argument picks this percent overload. Casting to long first keeps the
		/// product in range: Duration 180,000,000 at 25 gives 4,500,000,000 / 100 = 45,000,000 µs.
		/// </summary>
		public void Seek(int percent)
		{
			Seek((long)percent * Duration / 100);
		}

		/// <summary>
		/// Clearing Url stops Resume from restarting the last stream.
		/// </summary>
		public void Reset()
		{
			Stop();
			Url = null;
		}
		#endregion

		static WebResponse GetResponse(string url)
		{
			// A HEAD request reads only the headers. Any failure yields null, and the caller
			// disposes the response.
			var _httpReq = HttpWebRequest.Create(new System.Uri(url));
			_httpReq.Method = "HEAD";
			WebResponse _httpRes;
			try
			{
				_httpRes = _httpReq.GetResponse();
			}
			catch { _httpRes = null; }
			return _httpRes;
		}

		public void PlayUrl(string url, CancellationTokenSource cancel)
		{
			try
			{
				if (string.IsNullOrWhiteSpace(url))
				{
					Stop();
					return;
				}
				var extractor = new MediaExtractor();

				MediaFormat format = null;
				// Published before the data source is set, so Seek can reach it as soon as the
				// loop is reading.
				this.extractor = extractor;

				try
				{
					// Stays null when the HEAD request fails, which selects the SetDataSource
					// overload without headers.
					Dictionary<string, string> headers = null;
					var contentType = "";
					try
					{
						using (var response = GetResponse(url))
						{
							if (response != null)
							{
								var contentLength = response.ContentLength;
								contentType = response.ContentType;
								ContentType = contentType;
								headers = new Dictionary<string, string>();
								foreach (var key in response.Headers.AllKeys)
								{
									headers[key] = response.Headers[key];
								}
							}
						}
					}
					catch (Exception webErr)
					{
						Log.Debug(webErr);
					}

					if (cancel.IsCancellationRequested)
					{
						Cleanup(extractor, null, null);
						return;
					}

					// A JSON body is rejected by throwing into the catch below, which reports it
					// through PlaybackError.
					if ((contentType ?? string.Empty).IndexOf("application/json", StringComparison.OrdinalIgnoreCase) >= 0)
					{
						throw new Exception($"Invalid content type: {contentType}");
					}

					if (extractor.IsDisposed())
					{
						return;
					}
					if (headers != null)
					{
						extractor.NotDisposed(x => x.SetDataSource(url, headers));
					}
					else
					{
						extractor.NotDisposed(x => x.SetDataSource(url));
					}
				}
				catch (Exception ex)
				{
					Log.Debug(ex);
					Cleanup(extractor, null, null);
					SystemExtensions.Dispatch(PlaybackError, this, () => new PlaybackErrorEventArgs(ex));
					return;
				}

				if (cancel.IsCancellationRequested)
				{
					Cleanup(extractor, null, null);
					return;
				}

				try
				{
					// Only track 0 is used. A missing key throws, skipping every later field,
					// including Duration, but format stays set.
					format = extractor.GetTrackFormat(0);
					ContentType = format.GetString(MediaFormat.KeyMime);
					SampleRate = format.GetInteger(MediaFormat.KeySampleRate);
					Channels = format.GetInteger(MediaFormat.KeyChannelCount);
					Bitrate = format.GetInteger(MediaFormat.KeyBitRate);
					if (format.ContainsKey(MediaFormat.KeyDuration))
					{
						Duration = (int)format.GetLong(MediaFormat.KeyDuration);
					}
				}
				catch (Exception e)
				{
					Log.Warning($"Failed to get track format data: {e.ToString()}");
				}

				Debug($"Done getting track format data: {ContentType}, {SampleRate}, {Channels}, {Bitrate}, {Duration}");

				// Short-circuiting on format == null keeps ContentType from being tested when
				// GetTrackFormat failed.
				if (format == null || !ContentType.StartsWith("audio"))
				{
					Cleanup(extractor, null, null);
					var message = format == null ? "Failed to get track format" : $"Invalid content type: {ContentType}";
					SystemExtensions.Dispatch(PlaybackError, this, () => new PlaybackErrorEventArgs(new Exception(message)));
					return;
				}

				MediaCodec codec = MediaCodec.CreateDecoderByType(ContentType);
				if (codec == null)
				{
					Cleanup(extractor, null, null);
					var message = "Failed to create codec";
					SystemExtensions.Dispatch(PlaybackError, this, () => new PlaybackErrorEventArgs(new Exception(message)));
					return;
				}

				if (cancel.IsCancellationRequested)
				{
					Cleanup(extractor, codec, null);
					return;
				}
				SystemExtensions.Dispatch(Started, this);

				codec.Configure(format, null, null, MediaCodecConfigFlags.None);
				codec.Start();
				ByteBuffer[] codecInputBuffers = codec.GetInputBuffers();
				ByteBuffer[] codecOutputBuffers = codec.GetOutputBuffers();
				// Any channel count other than 1 is played as stereo.
				ChannelOut channelConfiguration = Channels == 1 ? ChannelOut.Mono : ChannelOut.Stereo;
				int minBufferSize = AudioTrack.GetMinBufferSize(SampleRate, channelConfiguration, global::Android.Media.Encoding.Pcm16bit);
				AudioTrack audioTrack = new AudioTrack(global::Android.Media.Stream.Music, SampleRate, 
					channelConfiguration, global::Android.Media.Encoding.Pcm16bit, 
					minBufferSize, AudioTrackMode.Stream);
				Track = audioTrack;

				if (cancel.IsCancellationRequested)
				{
					Cleanup(extractor, codec, audioTrack);
					return;
				}
				audioTrack.Play();
				extractor.SelectTrack(0);
				// Each dequeue call waits at most 1000 µs (1 ms).
				long timeoutUs = 1000;

				var info = new MediaCodec.BufferInfo();
				var inputComplete = false;
				var outputDone = false;
				// Counts consecutive Playing passes without a non-empty decoded buffer; reaching
				// 10 ends the loop with a decode error.
				var frameFails = 0;
				var frameFailsMax = 10;

				PlayState = PlayState.Playing;
				try
				{
					// Exits on end of stream, cancellation, ten failed passes, Stop, or a
					// different URL stored by a newer Play call.
					while (!outputDone && !cancel.IsCancellationRequested && frameFails < frameFailsMax && PlayState != PlayState.Stopped && url == Url)
					{
						if (PlayState != PlayState.Playing)
						{
							continue;
						}

						frameFails++;

						if (!inputComplete)
						{
							var inputIndex = codec.DequeueInputBuffer(timeoutUs);
							if (inputIndex >= 0)
							{
								ByteBuffer buffer = codecInputBuffers[inputIndex];
								var sampleSize = extractor.ReadSampleData(buffer, 0);
								// A negative size means the extractor is exhausted; an empty
								// buffer flagged EndOfStream is queued so the codec drains its
								// remaining output.
								if (sampleSize < 0)
								{
									Log.Debug($"No more samples!");
									inputComplete = true;
									sampleSize = 0;
								}
								else
								{
									CurrentPosition = extractor.SampleTime;
									SystemExtensions.Dispatch(PositionChanged, this);
								}
								codec.QueueInputBuffer(inputIndex, 0, sampleSize, CurrentPosition,
									inputComplete ? MediaCodecBufferFlags.EndOfStream : MediaCodecBufferFlags.None);
								// Advancing only after a real sample keeps the extractor from
								// moving past its end.
								if (!inputComplete)
									extractor.Advance();
							}
						}

						var decoderStatus = codec.DequeueOutputBuffer(info, timeoutUs);
						if (decoderStatus >= 0)
						{
							if (info.Size > 0)
							{
								frameFails = 0;
							}

							// FLAC output goes through DecodeFlac, which prefixes a header; every
							// other type is copied as is.
							var decodedBytes = ContentType.IndexOf("flac", StringComparison.OrdinalIgnoreCase) >= 0
								? DecodeFlac(codecOutputBuffers, info, decoderStatus)
								: DecodeDefault(codecOutputBuffers, info, decoderStatus);
							if (decodedBytes.Length > 0)
							{
								var bw = audioTrack.Write(decodedBytes, 0, decodedBytes.Length);
							}

							// Returns the buffer to the codec; false means it is not rendered to a
							// surface.
							codec.ReleaseOutputBuffer(decoderStatus, false);

							if ((info.Flags & MediaCodecBufferFlags.EndOfStream) != 0)
							{
								Log.Debug("All frames processed");
								outputDone = true;
							}
						}
						else if (decoderStatus == (int)MediaCodecInfoState.OutputBuffersChanged)
						{
							// The array must be refreshed here, or later indexes would point into
							// stale buffers.
							codecOutputBuffers = codec.GetOutputBuffers();
							Log.Debug("decoderStatus==MediaCodec.InfoOutputBuffersChanged");
						}
						else if (decoderStatus == (int)MediaCodecInfoState.OutputFormatChanged)
						{
							Log.Debug($"New format: {codec.OutputFormat}");
						}
						else
						{
							Log.Debug($"No valid frame to decode: {decoderStatus}");
						}
					}
				}
				catch (Exception e)
				{
					Log.Warning($"Main playback loop exception: {e.ToString()}");
				}

				Log.Debug($"Exit loop. Url: {url}");

				// Only the loop for the current URL marks the player Stopped, so a newer
				// playback's state is not overwritten.
				if (url == Url)
				{
					PlayState = PlayState.Stopped;	
				}

				Cleanup(extractor, codec, audioTrack);
				if (outputDone)
				{
					SystemExtensions.Dispatch(Finished, this);
				}
				// When the fail limit is hit, only the error is raised; otherwise
				// PlaybackTimerTicked follows, after Finished when the stream ended.
				if (frameFails >= frameFailsMax)
				{
					// Reached max frame fails => error
					SystemExtensions.Dispatch(PlaybackError, this, () => new PlaybackErrorEventArgs(new Exception("Stream could not be decoded")));
				}
				else
				{
					// Call play timer ticked to tell the view the Done state was reached
					SystemExtensions.Dispatch(PlaybackTimerTicked, this); 
				}
			}
			catch (Exception ex)
			{
				Error($"PlayUrl exception", ex);
			}
		}

		/// <summary>
		/// Copies info.Size bytes from the buffer's current position. Clear then resets position
		/// and limit so the codec can reuse the buffer.
		/// </summary>
		private byte[] DecodeDefault(ByteBuffer[] bufferArray, MediaCodec.BufferInfo bufferInfo, int index)
		{
			ByteBuffer buffer = bufferArray[index];
			byte[] chunk = new byte[bufferInfo.Size];
			ByteBuffer unused1 = buffer.Get(chunk);
			var unused2 = buffer.Clear();
			return chunk;
		}

		/// <summary>
		/// Returns a 7-byte header followed by the PCM bytes. For Size 4096, length is 4103 and the
		/// PCM is copied from index 7 onward.
		/// </summary>
		private byte[] DecodeFlac(ByteBuffer[] bufferArray, MediaCodec.BufferInfo bufferInfo, int index)
		{
			var pcmLength = bufferInfo.Size;
			var length = pcmLength + 7;
			ByteBuffer buffer = bufferArray[index];
			// Position and Limit restrict the copy to the valid region the codec reported.
			var unused1 = buffer.Position(bufferInfo.Offset);
			var unused2 = buffer.Limit(bufferInfo.Offset + pcmLength);

			byte[] chunk = new byte[length];
			WriteFlacSyncWord(chunk, length);
			ByteBuffer unused3 = buffer.Get(chunk, 7, pcmLength);

			var unused4 = buffer.Position(bufferInfo.Offset);
			var unused5 = buffer.Clear();

			Debug($"pcmLength={pcmLength}");
			Debug($"length={length}");

			return chunk;
		}

		void WriteFlacSyncWord(byte[] chunk, int frameLength)
		{
			// Frame length is spread over bytes 3 to 5 as a 13-bit field. For 4103 (0x1007), byte
			// 2 = 64 + 16 + 0 = 0x50, byte 3 = 0x80 + 2 = 0x82, byte 4 = 0x00 and byte 5 = (7 <<
			// 5) + 0x1F = 0xFF.
			int profile = 2, sampleRateCode = 4 /* 44.1k */, channelConfig = 2 /* 2 channel */; // Assume PCM is 44.1k stereo.

			// sync
			chunk[0] = 0xff;
			chunk[1] = 0xf9;
			// rest of header
			chunk[2] = (byte)(((profile - 1) << 6) + (sampleRateCode << 2) + (channelConfig >> 2));
			chunk[3] = (byte)(((channelConfig & 3) << 6) + (frameLength >> 11));
			chunk[4] = (byte)((frameLength & 0x7FF) >> 3);
			chunk[5] = (byte)(((frameLength & 7) << 5) + 0x1F);
			chunk[6] = 0xFC;
		}

		/// <summary>
		/// Callers pass null for objects not yet created. Each object is released in its own try,
		/// so one failure still lets the rest be released and disposed.
		/// </summary>
		private void Cleanup(MediaExtractor extractor, MediaCodec codec, AudioTrack audioTrack)
		{
			if (!extractor.IsDisposed())
			{
				try
				{
					extractor.Release();
				}
				catch (Exception ex)
				{
					ex.Debug("Extractor release error", true);
				}
				extractor.NotDisposed(x => x.Dispose());
			}
			if (!codec.IsDisposed())
			{
				try
				{
					codec.Stop();
					codec.Release();
				}
				catch (Exception ex)
				{
					ex.Debug("Codec stop/release error", true);
				}
				codec.NotDisposed(x => x.Dispose());
			}
			if (!audioTrack.IsDisposed())
			{
				try
				{
					audioTrack.Flush();
					// The listener is cleared before Release so no position callback reaches a
					// released track.
					audioTrack.SetPlaybackPositionUpdateListener(null);
					audioTrack.Release();
				}
				catch (Exception ex)
				{
					ex.Debug("Track stop/release error", true);
				}
				audioTrack.NotDisposed(x => x.Dispose());
			}
		}

		/// <summary>
		/// Resets only the shared fields; native objects belong to the loop that created them.
		/// </summary>
		private void Cleanup()
		{
			extractor = null;
			Track = null;
			ContentType = null;
			Duration = 0;
			CurrentPosition = 0;
			SampleRate = 0;
			Channels = 0;
			Bitrate = 0;
		}
	}
}
