/*
 * Decodes a network audio stream on a background task and plays it as 16-bit PCM. Play stops any
 * previous run, records Url and starts Run. Run probes the URL with a HEAD request, opens it with
 * a MediaExtractor, creates a MediaCodec decoder for the first track and writes the decoded output
 * to an AudioTrack. Pause, Resume and Stop only change PlayState or cancel the token; the decoding
 * loop reads PlayState, the token and Url on every pass, and that is how callers steer it. Results
 * come back through the OnPlay, OnUpdate, OnComplete, OnStop and OnError events, which are raised
 * on the background task.
 */
#region

using System;
using Android.Media;
using System.Collections.Generic;
using Java.Lang;
using Java.Nio;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

#endregion

using JavaNetURL = Java.Net.URL;


namespace Pelvedor.Controls.AudioPlayback
{

    class StreamingPlayer
    {
        public event EventHandler OnPlay;
        public event EventHandler OnUpdate;
        public event EventHandler OnComplete;
        public event EventHandler OnStop;
        public event EventHandler<PlaybackErrorEventArgs> OnError;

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

        /// <summary>
        /// A stream whose format carries no duration leaves Duration at 0 and is therefore treated
        /// as live.
        /// </summary>
        public bool IsLive
        {
            get { return Duration == 0; }
        }

        /// <summary>
        /// Holds microseconds as read from the track format; Clear resets it to 0.
        /// </summary>
        internal int Duration { get; private set; }

        public int SampleRate { get; private set; }

        public int Channels { get; private set; }

        public int Bitrate { get; private set; }

        public string Url { get; private set; }

        public string ContentType { get; private set; }

        public AudioTrack Track { get; private set; }

        /// <summary>
        /// Holds the sample time of the last sample read from the extractor, in microseconds.
        /// </summary>
        public long CurrentPosition { get; private set; }

        internal PlayState PlayState { get; private set; }

        private MediaExtractor _extractor;
        private string _stop;

        CancellationTokenSource _cancellationToken;

        /// <summary>
        /// Java allows the URL stream handler factory to be set only once per process, so every
        /// construction after the first fails here and the failure is only logged.
        /// </summary>
        public StreamingPlayer()
        {
            PlayState = PlayState.Stopped;


            // Initialize Decoder for ICY streams (shoutcast)
            try
            {
                Log.Debug("Register ICY stream handler (shoutcast)");
                JavaNetURL.SetURLStreamHandlerFactory(new IcyUrlStreamHandlerFactory());

            }
            catch (System.Exception ex)
            {
                Log.Info("Cannot set the ICY URLStreamHandler - maybe already set ? - {0}", ex);
            }
        }

        /// <summary>
        /// Both early exits return false, so true means a new run was scheduled, not that audio is
        /// already playing; for a paused URL, flipping PlayState lets the existing loop carry on.
        /// </summary>
        public bool Play(string url)
        {
            if (Url == url && IsPlaying)
            {
                return false;
            }

            if (Url == url && IsPaused)
            {
                PlayState = PlayState.Playing;
                return false;
            }

            // Stop cancels the previous run's token and then Url changes, and the old loop exits
            // on either check.
            Stop();
            Url = url;

            try
            {
                _cancellationToken = new CancellationTokenSource();
                // Run receives the token source itself and checks it between setup steps and on
                // every loop pass; the token given to Task.Run only prevents a task that has not
                // started yet.
                Task.Run(() =>
                {
                    Run(url, _cancellationToken);
                }, _cancellationToken.Token);


                return true;
            }
            catch (System.Exception ex)
            {
                Log.Warning("Unhandled Audio playback error: {0}", ex.ToString());
            }

            return false;
        }

        /// <summary>
        /// Clear also drops the extractor and track references; the running loop keeps its own
        /// local copies and releases them itself once it sees the cancellation.
        /// </summary>
        public void Stop()
        {

            if (_cancellationToken != null)
            {
                _cancellationToken.Cancel();
                _cancellationToken = null;
            }
            PlayState = PlayState.Stopped;
            Clear();
        }

        /// <summary>
        /// Only a playing stream can pause; the loop then keeps spinning without reading or
        /// decoding until PlayState changes.
        /// </summary>
        public void Pause()
        {
            if (PlayState == PlayState.Playing)
            {
                PlayState = PlayState.Paused;
            }
        }

        /// <summary>
        /// With nothing playing or paused, the last Url is played again from the start.
        /// </summary>
        public void Resume()
        {

            if (IsPlaying)
            {
                return;
            }

            if (IsPaused)
            {
                PlayState = PlayState.Playing;
                return;
            }

            if (!Url.IsNullOrEmpty())
            {
                Play(Url);
            }
        }

        /// <summary>
        /// Seeks the extractor to the given position, snapping to the closest sync sample.
        /// </summary>
        public void Seek(long pos)
        {
            _extractor.NotDisposed((e) =>
            {
                e.SeekTo(pos, global::Android.Media.MediaExtractorSeekTo.ClosestSync);
            });
        }

        /// <summary>
        /// The value is a percentage of Duration, widened to long before the multiplication; 50
        /// percent of 240,000,000 µs gives 120,000,000.
        /// </summary>
        public void Seek(int percent)
        {
            Seek((long)percent * Duration / 100);
        }

        /// <summary>
        /// Also forgets Url, so a later Resume has nothing to replay.
        /// </summary>
        public void Reset()
        {
            Stop();
            Url = null;
        }

        /// <summary>
        /// A HEAD request fetches the headers without the body; any failure yields null, and Run
        /// then opens the stream with no headers.
        /// </summary>
        static WebResponse GetWebResponse(string url)
        {
            var request = WebRequest.Create(new Uri(url));
            request.Method = "HEAD";

            try
            {
                return request.GetResponse();
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Setup runs in order: HEAD probe, data source, track format, decoder, then AudioTrack,
        /// with a cancellation check between steps that releases whatever has been created so far.
        /// Each failure before the loop releases the partial resources and raises OnError with a
        /// message.
        /// </summary>
        public void Run(string url, CancellationTokenSource token)
        {
            try
            {
                if (url.IsNullOrEmpty())
                {
                    Stop();
                    return;
                }
                var me = new MediaExtractor();
                MediaFormat format = null;
                // Stored so that Seek can reach the extractor this run is using.
                _extractor = me;

                try
                {

                    Dictionary<string, string> headers = null;
                    string contentType = null;
                    try
                    {
                        // The response's content type and all of its headers are copied, and the
                        // headers are later passed to SetDataSource along with the URL.
                        using (var resource = GetWebResponse(url))
                        {
                            if (resource != null)
                            {
                                var length = resource.ContentLength;
                                contentType = resource.ContentType;
                                ContentType = contentType;
                                headers = new Dictionary<string, string>();

                                foreach (var key in resource.Headers.AllKeys)
                                {
                                    headers[key] = resource.Headers[key];
                                }
                            }
                        }
                    }
                    catch (System.Exception ex)
                    {
                        Log.Debug(ex);
                    }



                    // Stop may have been called during the network round trip.
                    if (token.IsCancellationRequested)
                    {
                        Release(me, null, null);
                        return;
                    }

                    // Content types containing aacp are rejected; the catch below releases the
                    // extractor and reports the exception through OnError.
                    if (contentType.OrEmpty().IndexOf("aacp", StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        throw new System.Exception(string.Format("ContentType '{0}' is not supported", contentType));
                    }

                    if (me.IsDisposed())
                    {

                        return;
                    }

                    if (headers != null)
                    {
                        me.NotDisposed((e) =>
                        {
                            e.SetDataSource(url, headers);
                        });
                    }
                    else
                    {
                        me.NotDisposed((e) =>
                        {
                            e.SetDataSource(url);
                        });
                    }
                }
                catch (System.Exception ex)
                {
                    Log.Debug(ex);
                    Release(me, null, null);

                    OnError.Dispatch(this, () => new PlaybackErrorEventArgs(ex));
                    return;
                }

                if (token.IsCancellationRequested)
                {
                    Release(me, null, null);
                    return;
                }

                try
                {
                    // Only track 0 is read, and its mime type replaces the content type from the
                    // HEAD response. Reading stops at the first missing key, leaving the later
                    // values as they were, and the error is only logged.
                    format = me.GetTrackFormat(0);

                    ContentType = format.GetString(MediaFormat.KeyMime);
                    SampleRate = format.GetInteger(MediaFormat.KeySampleRate);
                    Channels = format.GetInteger(MediaFormat.KeyChannelCount);
                    Bitrate = format.GetInteger(MediaFormat.KeyBitRate);
                    // Without this key Duration stays 0, which IsLive reports as a live stream.
                    if (format.ContainsKey(MediaFormat.KeyDuration))
                    {
                        Duration = (int)format.GetLong(MediaFormat.KeyDuration); // microseconds
                    }
                }
                catch (System.Exception ex)
                {


                    Log.Error("Reading format parameters exception: {0}", ex.ToString());
                }

                Log.Debug("Track info: mime: {0} sampleRate: {1} channels: {2} bitrate: {3} duration: {4}", ContentType, SampleRate, Channels, Bitrate, Duration);

                // Playback needs a readable format with an audio mime type, and that mime type
                // also names the decoder created next.
                if (format == null || !ContentType.StartsWith("audio/", StringComparison.OrdinalIgnoreCase))
                {
                    Release(me, null, null);
                    var msg = format == null ? "Unknown media format" : string.Format("ContentType '{0}' is not supported", ContentType);
                    OnError.Dispatch(this, () => new PlaybackErrorEventArgs(new System.Exception(msg)));
                    return;
                }

                MediaCodec codec = MediaCodec.CreateDecoderByType(ContentType);

                if (codec == null)
                {
                    Release(me, null, null);
                    var msg = "Invalid Codec";
                    OnError.Dispatch(this, () => new PlaybackErrorEventArgs(new System.Exception(msg)));

                    return;
                }

                if (token.IsCancellationRequested)
                {
                    Release(me, codec, null);
                    return;
                }

                // OnPlay is raised before the decoder is configured, so listeners see playing
                // before any audio has been written.
                OnPlay.Dispatch(this);

                codec.Configure(format, null, null, 0);
                codec.Start();

                ByteBuffer[] codecInputBuffers = codec.GetInputBuffers();
                ByteBuffer[] codecOutputBuffers = codec.GetOutputBuffers();
                // Any channel count other than 1 is played as stereo, and the AudioTrack uses the
                // smallest buffer the platform allows for this rate and layout.
                ChannelOut channelConfiguration = Channels == 1 ? ChannelOut.Mono : ChannelOut.Stereo;
                int minSize = AudioTrack.GetMinBufferSize(SampleRate, channelConfiguration, global::Android.Media.Encoding.Pcm16bit);
                AudioTrack track = new AudioTrack(Stream.Music, SampleRate, channelConfiguration, global::Android.Media.Encoding.Pcm16bit, minSize, AudioTrackMode.Stream);
                Track = track;


                if (token.IsCancellationRequested)
                {
                    Release(me, codec, track);
                    return;
                }

                track.Play();

                me.SelectTrack(0);

                // Each dequeue call waits at most 1000 µs, that is 1 ms.
                long TimeoutUs = 1000;

                MediaCodec.BufferInfo info = new MediaCodec.BufferInfo();

                var inputDone = false;
                var outputDone = false;

                // waitCount counts unpaused passes since the last non-empty output buffer; ten
                // such passes in a row end the loop and raise a No data error.
                int waitCount = 0;
                int maxWaitCount = 10;
                PlayState = PlayState.Playing;
                try
                {
                    // The loop also ends when Url changes, so a run left behind by a newer Play
                    // stops on its own.
                    while (!outputDone && !token.IsCancellationRequested && waitCount < maxWaitCount && PlayState != PlayState.Stopped && url == Url)
                    {
                        if (!IsPaused)
                        {
                            waitCount++;

                            if (!inputDone)
                            {
                                int inputBufIndex = codec.DequeueInputBuffer(TimeoutUs);
                                if (inputBufIndex >= 0)
                                {
                                    ByteBuffer dstBuf = codecInputBuffers[inputBufIndex];

                                    // A negative size means the extractor has no more samples; an
                                    // empty buffer flagged end-of-stream is then queued so the
                                    // decoder can flush its remaining output.
                                    int sampleSize = me.ReadSampleData(dstBuf, 0);
                                    if (sampleSize < 0)
                                    {
                                        Log.Debug("saw input EOS. Stopping playback");
                                        inputDone = true;
                                        sampleSize = 0;
                                    }
                                    else
                                    {
                                        CurrentPosition = me.SampleTime;


                                        OnUpdate.Dispatch(this);
                                    }

                                    // The sample time serves as the presentation time; at
                                    // end-of-stream the last position is reused.
                                    codec.QueueInputBuffer(inputBufIndex, 0, sampleSize, CurrentPosition, inputDone ? MediaCodecBufferFlags.EndOfStream : 0);

                                    if (!inputDone)
                                    {
                                        me.Advance();
                                    }
                                }
                            }
                            int res = codec.DequeueOutputBuffer(info, TimeoutUs);

                            if (res >= 0)
                            {
                                // Only output that carries data resets the no-data counter; empty
                                // buffers, timeouts and format changes do not.
                                if (info.Size > 0)
                                {
                                    waitCount = 0;
                                }

                                // Content types containing aac go through DecodeADTS, which
                                // prefixes a 7-byte header; all other output is copied as it is.
                                byte[] outputData = ContentType.OrEmpty().IndexOf("aac", StringComparison.OrdinalIgnoreCase) >= 0 ? DecodeADTS(codecOutputBuffers, info, res) : Decode(codecOutputBuffers, info, res);
                                if (outputData.Length > 0)
                                {
                                    track.Write(outputData, 0, outputData.Length);
                                }

                                codec.ReleaseOutputBuffer(res, false);
                                if ((info.Flags & MediaCodecBufferFlags.EndOfStream) != 0)
                                {
                                    Log.Debug("saw output EOS.");
                                    outputDone = true;
                                }
                            }
                            else if (res == (int)MediaCodecInfoState.OutputBuffersChanged)
                            {
                                // After this change the old buffer array no longer matches, so
                                // indexes from the next dequeue must use the new one.
                                codecOutputBuffers = codec.GetOutputBuffers();
                                Log.Debug("output buffers have changed.");
                            }
                            else if (res == (int)MediaCodecInfoState.OutputFormatChanged)
                            {
                                Log.Debug("output format has changed to " + codec.OutputFormat);
                            }
                            else
                            {
                                Log.Debug("dequeueOutputBuffer returned " + res);
                            }
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    Log.Error("Streaming audio error: {0}", ex.ToString());
                }
                Log.Debug("Stop audio playback for url: {0}", url);
                // A newer Play has already set another Url and its own state, so only the run that
                // still owns Url marks the player stopped.
                if (url == Url)
                {
                    PlayState = PlayState.Stopped;
                }

                Release(me, codec, track);

                // OnComplete follows end-of-stream; after that, OnError is raised when the no-data
                // limit was reached and OnStop otherwise, so a cancelled or stopped run ends with
                // OnStop.
                if (outputDone)
                    OnComplete.Dispatch(this);

                if (waitCount >= maxWaitCount)
                {
                    OnError.Dispatch(this, () => new PlaybackErrorEventArgs(new System.Exception("No data")));
                }
                else
                {
                    OnStop.Dispatch(this);
                }


            }
            catch (System.Exception ex)
            {
                Log.Warning("Unhandled streaming playback Exception: {0}", ex);
            }
        }

        /// <summary>
        /// Copies info.Size bytes of decoded data into a new array and then resets the buffer's
        /// position and limit.
        /// </summary>
        private byte[] Decode(ByteBuffer[] codecOutputBuffers, MediaCodec.BufferInfo info, int index)
        {
            byte[] outputData;
            var outputBuffer = codecOutputBuffers[index];
            outputData = new byte[info.Size];
            outputBuffer.Get(outputData);
            outputBuffer.Clear();
            return outputData;
        }

        /// <summary>
        /// Narrows the buffer to the window from info.Offset to Offset plus Size, copies that
        /// window after a 7-byte header and resets the buffer; for 100 bytes of output the packet
        /// is 107 bytes.
        /// </summary>
        private byte[] DecodeADTS(ByteBuffer[] codecOutputBuffers, MediaCodec.BufferInfo info, int index)
        {
            int totalBytesRead = info.Size; //the actual data size
            int packetLen = totalBytesRead + 7; //the + 7 is for the ADTS
            ByteBuffer codecOutputBuffer = codecOutputBuffers[index];
            codecOutputBuffer.Position(info.Offset);
            codecOutputBuffer.Limit(info.Offset + totalBytesRead);
            byte[] packet = new byte[packetLen];
            AddADTStoPacket(packet, packetLen);
            codecOutputBuffer.Get(packet, 7, totalBytesRead);
            codecOutputBuffer.Position(info.Offset);
            codecOutputBuffer.Clear();

            Log.Debug("Dequeued " + totalBytesRead + " bytes of Stream.");
            Log.Debug("Wrote " + packetLen + " bytes into Track.");

            return packet;
        }



        /// <summary>
        /// Fills a 7-byte ADTS header: the sync word, then profile, frequency index and channel
        /// configuration from the constants below, and the 13-bit frame length spread over bytes 3
        /// to 5. For packetLen 107, byte 2 is 64+16+0 = 80, byte 3 is 128 + (107 &gt;&gt; 11) =
        /// 128, byte 4 is 107 &gt;&gt; 3 = 13 and byte 5 is (3 &lt;&lt; 5) + 31 = 127.
        /// </summary>
        private void AddADTStoPacket(byte[] packet, int packetLen)
        {
            int profile = 2; //AAC LC
            int freqIdx = 4; //44.1KHz
            int chanCfg = 2; //CPE

            packet[0] = 0xFF; // 0xFFF(12bit) 
            packet[1] = 0xF9; // 0xFFF(12bit) 
            packet[2] = (byte)(((profile - 1) << 6) + (freqIdx << 2) + (chanCfg >> 2));
            packet[3] = (byte)(((chanCfg & 3) << 6) + (packetLen >> 11));
            packet[4] = (byte)((packetLen & 0x7FF) >> 3);
            packet[5] = (byte)(((packetLen & 7) << 5) + 0x1F);
            packet[6] = 0xFC;
        }

        /// <summary>
        /// Releases each native object that is not yet disposed, then disposes its wrapper in a
        /// finally block even when release threw, so one failure does not stop the others; callers
        /// pass null for objects not yet created.
        /// </summary>
        private void Release(MediaExtractor extractor, MediaCodec codec, AudioTrack track)
        {

            if (!extractor.IsDisposed())
            { 
                try
                {
                    extractor.Release();
                }
                catch (System.Exception ex)
                {

                    ex.Debug("Error releasing MediaExtractor");
                }
                finally 
                {
                    extractor.NotDisposed((e) =>
                    {
                        e.Dispose();
                    });
                }
            }
            if (!codec.IsDisposed())
            {
                try
                {
                    codec.Stop();
                    codec.Release();
                }
                catch (System.Exception ex)
                {

                    ex.Debug("Error releasing streaming autio codec");
                }
                finally 
                {
                    codec.NotDisposed((c) =>
                    {
                        c.Dispose();
                    });
                }
            }
            if (!track.IsDisposed())
            {
                try
                {
                    // Flush drops audio still queued in the track, and the listener is cleared
                    // before the release.
                    track.Flush();
                    track.SetPlaybackPositionUpdateListener(null);
                    track.Release();
                }
                catch (System.Exception ex)
                {

                    ex.Debug("Error releasing streaming autio track");
                }
                finally 
                {
                    track.NotDisposed((t) =>
                    {
                        t.Dispose();
                    });
                }

            }
        }



        /// <summary>
        /// Resets the stream metadata and drops the references to the current extractor and track
        /// without releasing them; Release in Run does that.
        /// </summary>
        private void Clear()
        {
            _extractor = null;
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
