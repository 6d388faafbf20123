namespace Pelvedor
{
  using System;
  using System.IO;

  /// <summary>
  /// This class represents a progress enabled derived Content Data Stream from which we can read and into which we can write.
  /// </summary>
  internal sealed class ProgressEnabledContentStream : Stream
  {
    #region Member Variables
    /// <summary>
    /// 0 means no read has happened yet. The first read stores Environment.TickCount here.
    /// </summary>
    private long _readTotalTicks;        // the tick count of the first read operation.
    private long _readSum;               // the actual number of bytes read.
    private long _writeTotalTicks;       // the tick count of the first write operation.
    private long _writeSum;              // the actual number of bytes we transmitted so far.
    /// <summary>
    /// The last total reported, used to skip callbacks whose total has not changed, such as
    /// zero-byte reads.
    /// </summary>
    private long _lastIntervalTransferred;
    private bool _isRead;
    private bool _ended;
    private Stream _mirrorStream;
    private TransferProgressDelegate _transferProgressCallback;
    private EventHandler _streamended;
    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="ProgressEnabledContentStream"/> class.
    /// </summary>
    /// <param name="baseStream">The content stream this instance is encapsulating.</param>
    /// <param name="mirrorstream">Another stream that will get all read and write operations written without notifying progress updates.</param>
    /// <exception cref="ArgumentNullException"></exception>
    internal ProgressEnabledContentStream(Stream baseStream, Stream mirrorstream = null)
    {
      if (baseStream == null)
      {
        throw new ArgumentNullException("baseStream");
      }

      BaseStream = baseStream;
      _mirrorStream = mirrorstream;
      // 0 means the expected size is unknown. That value is passed to the callback as its total
      // argument.
      ExpectedRead = ExpectedWrite = 0;
    }
    #endregion

    #region Properties

    /// <summary>
    /// Gets or sets the base content stream this progress enabled stream is encapsulating.
    /// </summary>
    /// <value>The base stream.</value>
    protected Stream BaseStream { get; set; }

    /// <summary>
    /// Gets or sets the expected value of total bytes that will be read.
    /// </summary>
    /// <value>The expected read amount.</value>
    internal int ExpectedRead { get; set; }

    /// <summary>
    /// Gets or sets the expected value of total bytes that will be written.
    /// </summary>
    /// <value>The expected write.</value>
    internal int ExpectedWrite { get; set; }
    #endregion

    #region Events
    /// <summary>
    /// Is fired with updates about the progress of this stream.
    /// </summary>
    public event TransferProgressDelegate Transfering
    {
      add { _transferProgressCallback += value; }

      remove { _transferProgressCallback -= value; }
    }
    /// <summary>
    /// Is fired when the progress ended, usually when <see cref="Close"/> or <c>Dispose</c> was called.
    /// </summary>
    public event EventHandler Ended
    {
      add { _streamended += value; }

      remove { _streamended -= value; }
    }
    #endregion

    #region Logic

    /// <summary>
    /// Performs the actual updating of the progress of read/write-operations and updates the transfer rate.
    /// </summary>
    /// <param name="moved">Moved number of Bytes</param>
    /// <param name="read">Was it a read operation</param>
    protected void ProgressContent(int moved, bool read)
    {
      _isRead = read;
      if (_transferProgressCallback == null)
      {
        return;
      }

      var bytesPerSec = 0;
      var ms = 0;
      var transferred = 0;
      if (read)
      {
        // The first call only records the start time, so it always reports a rate of 0.
        if (0L == _readTotalTicks)
        {
          _readTotalTicks = global::System.Environment.TickCount;
        }
        else
        {
          var ticks = global::System.Environment.TickCount - _readTotalTicks;
          if (ticks > 0L)
          {
            // Divides this call's bytes by the time since the first call, which gives bytes per
            // millisecond for this chunk rather than a running average. Example: 4096 bytes, 2000
            // ms after start, gives 2.
            bytesPerSec = (int)(moved / ticks);
          }
          else
          {
            bytesPerSec = 0;
          }
        }

        _readSum += moved;
        // The total is cut to int, so it wraps past about 2 GB.
        transferred = (int)_readSum;
        ms = ExpectedRead;
      }
      else
      {
        if (0L == _writeTotalTicks)
        {
          _writeTotalTicks = global::System.Environment.TickCount;
        }
        else
        {
          var ticks = global::System.Environment.TickCount - _writeTotalTicks;
          if (ticks > 0L)
          {
            bytesPerSec = (int)(moved / ticks);
          }
          else
          {
            bytesPerSec = 0;
          }
        }

        _writeSum += moved;
        transferred = (int)_writeSum;
        ms = ExpectedWrite;
      }

      // Read and write totals share this field, so mixing reads and writes can trigger extra
      // callbacks.
      if (transferred != _lastIntervalTransferred)
      {
        _transferProgressCallback(transferred, ms, bytesPerSec, read);
      }

      _lastIntervalTransferred = transferred;
    }

    /// <summary>
    /// When overridden in a derived class, gets a value indicating whether the current stream supports reading.
    /// </summary>
    /// <returns>true if the stream supports reading; otherwise, false.</returns>
    public override bool CanRead => BaseStream.CanRead;

    /// <summary>
    /// When overridden in a derived class, gets a value indicating whether the current stream supports seeking.
    /// </summary>
    /// <returns>true if the stream supports seeking; otherwise, false.</returns>
    public override bool CanSeek => BaseStream.CanSeek;

    /// <summary>
    /// When overridden in a derived class, gets a value indicating whether the current stream supports writing.
    /// </summary>
    /// <returns>true if the stream supports writing; otherwise, false.</returns>
    public override bool CanWrite => BaseStream.CanWrite;

    /// <summary>
    /// When overridden in a derived class, clears all buffers for this stream and causes any buffered data to be written to the underlying device.
    /// </summary>
    /// <exception cref="T:System.IO.IOException">An I/O error occurs. </exception>
    public override void Flush()
    {
      BaseStream.Flush();
      if (_mirrorStream != null)
      {
        _mirrorStream.Flush();
      }
    }

    /// <summary>
    /// When overridden in a derived class, gets the length in bytes of the stream.
    /// </summary>
    /// <returns>A long value representing the length of the stream in bytes.</returns>
    public override long Length => BaseStream.Length;

    /// <summary>
    /// When overridden in a derived class, gets or sets the position within the current stream.
    /// </summary>
    /// <returns>The current position within the stream.</returns>
    public override long Position
    {
      get
      {
        return BaseStream.Position;
      }

      set
      {
        BaseStream.Position = value;
      }
    }

    /// <summary>
    /// When overridden in a derived class, reads a sequence of bytes from the current stream and advances the position within the stream by the number of bytes read.
    /// </summary>
    /// <returns>
    /// The total number of bytes read into the buffer. This can be less than the number of bytes requested if that many bytes are not currently available, or zero (0) if the end of the stream has been reached.
    /// </returns>
    /// <param name="buffer">An array of bytes. When this method returns, the buffer contains the specified byte array with the values between <paramref name="offset"/> and (<paramref name="offset"/> + <paramref name="count"/> - 1) replaced by the bytes read from the current source. </param><param name="offset">The zero-based byte offset in <paramref name="buffer"/> at which to begin storing the data read from the current stream. </param><param name="count">The maximum number of bytes to be read from the current stream. </param><exception cref="T:System.ArgumentException">The sum of <paramref name="offset"/> and <paramref name="count"/> is larger than the buffer length. </exception><exception cref="T:System.ArgumentNullException"><paramref name="buffer"/> is null. </exception><exception cref="T:System.ArgumentOutOfRangeException"><paramref name="offset"/> or <paramref name="count"/> is negative. </exception><exception cref="T:System.IO.IOException">An I/O error occurs. </exception><exception cref="T:System.NotSupportedException">The stream does not support reading. </exception><exception cref="T:System.ObjectDisposedException">Methods were called after the stream was closed. </exception>
    public override int Read(byte[] buffer, int offset, int count)
    {
      var num = BaseStream.Read(buffer, offset, count);
      if (_mirrorStream != null)
      {
        // Only the bytes actually read are copied to the mirror, so at the end of the stream
        // nothing is written there.
        _mirrorStream.Write(buffer, offset, num);
      }

      // A zero-byte read at the end of the stream still passes through here, but it reports
      // nothing when the total is unchanged.
      this.ProgressContent(num, true);
      return num;
    }

    /// <summary>
    /// When overridden in a derived class, sets the position within the current stream.
    /// </summary>
    /// <returns>
    /// The new position within the current stream.
    /// </returns>
    /// <param name="offset">A byte offset relative to the <paramref name="origin"/> parameter. </param><param name="origin">A value of type <see cref="T:System.IO.SeekOrigin"/> indicating the reference point used to obtain the new position. </param><exception cref="T:System.IO.IOException">An I/O error occurs. </exception><exception cref="T:System.NotSupportedException">The stream does not support seeking, such as if the stream is constructed from a pipe or console output. </exception><exception cref="T:System.ObjectDisposedException">Methods were called after the stream was closed. </exception>
    public override long Seek(long offset, SeekOrigin origin)
    {
      return BaseStream.Seek(offset, origin);
    }

    /// <summary>
    /// When overridden in a derived class, sets the length of the current stream.
    /// </summary>
    /// <param name="value">The desired length of the current stream in bytes. </param><exception cref="T:System.IO.IOException">An I/O error occurs. </exception><exception cref="T:System.NotSupportedException">The stream does not support both writing and seeking, such as if the stream is constructed from a pipe or console output. </exception><exception cref="T:System.ObjectDisposedException">Methods were called after the stream was closed. </exception>
    public override void SetLength(long value)
    {
      BaseStream.SetLength(value);
    }

    /// <summary>
    /// When overridden in a derived class, writes a sequence of bytes to the current stream and advances the current position within this stream by the number of bytes written.
    /// </summary>
    /// <param name="buffer">An array of bytes. This method copies <paramref name="count"/> bytes from <paramref name="buffer"/> to the current stream. </param><param name="offset">The zero-based byte offset in <paramref name="buffer"/> at which to begin copying bytes to the current stream. </param><param name="count">The number of bytes to be written to the current stream. </param><exception cref="T:System.ArgumentException">The sum of <paramref name="offset"/> and <paramref name="count"/> is greater than the buffer length. </exception><exception cref="T:System.ArgumentNullException"><paramref name="buffer"/> is null. </exception><exception cref="T:System.ArgumentOutOfRangeException"><paramref name="offset"/> or <paramref name="count"/> is negative. </exception><exception cref="T:System.IO.IOException">An I/O error occurs. </exception><exception cref="T:System.NotSupportedException">The stream does not support writing. </exception><exception cref="T:System.ObjectDisposedException">Methods were called after the stream was closed. </exception>
    public override void Write(byte[] buffer, int offset, int count)
    {
      BaseStream.Write(buffer, offset, count);
      if (_mirrorStream != null)
      {
        _mirrorStream.Write(buffer, offset, count);
      }

      this.ProgressContent(count, false);
    }

    /// <summary>
    /// Closes the current stream and releases any resources (such as sockets and file handles) associated with the current stream.
    /// Instead of calling this method, ensure that the stream is properly disposed.
    /// </summary>
    public override void Close()
    {
      // The mirror is closed together with the base stream, so this stream takes ownership of
      // both.
      BaseStream.Close();
      if (_mirrorStream != null)
      {
        _mirrorStream.Close();
      }

      base.Close();
      if (_transferProgressCallback != null)
      {
        // The final callback sends the total as both the done and the expected value, so listeners
        // see 100%. It reports the direction of the last operation only.
        if (_isRead)
        {
          _transferProgressCallback((int)_readSum, (int)_readSum, 0, true);
        }
        else
        {
          _transferProgressCallback((int)_writeSum, (int)_writeSum, 0, false);
        }
      }
      
      // _ended keeps Ended from firing again on a repeated Close or Dispose. The final progress
      // callback above still repeats each time.
      if (_streamended != null && !_ended)
      {
        _streamended(this, EventArgs.Empty);
      }

      _ended = true;
    }
    #endregion
  }
}
