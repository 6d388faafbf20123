/*
 * Wraps a stream, forwarding every operation to it, copying read or written bytes to an optional
 * debug stream, and reporting running totals through Progress. Reads and writes keep separate byte
 * totals and start ticks, but share the last-reported total that suppresses repeats. Close closes
 * both streams, sends a final report where total equals expected, and raises Closed once.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Pelvedor.Web.Services.Description
{
	internal sealed class ProgressStream : Stream
	{
		protected Stream BaseStream { get; set; }
		private long prevBytesRec;
		private long wtotalBytesRec;
		private long eprevBytesRec;
		private long etotalBytesRec;
		private long totalBytesRec;
		/// <summary>
		/// Records the direction of the most recent operation, so Close knows which total to
		/// report.
		/// </summary>
		private bool isReading = false;
		private bool isClosed = false;
		private Stream debugStream;
		private TransferProgressDelegate handler;
		private System.EventHandler _handler;

		internal ProgressStream(Stream BaseStream, Stream debugStream = null)
		{
			if (BaseStream == null)
				throw new ArgumentNullException("BaseStream");

			this.BaseStream = BaseStream;
			this.debugStream = debugStream;
			ExpectedRead = ExpectedWrite = 0;
		}

		internal int ExpectedRead { get; set; }
		internal int ExpectedWrite { get; set; }

		public event TransferProgressDelegate Progress
		{
			add { handler = (TransferProgressDelegate)Delegate.Combine(handler, value); }
			remove { handler = (TransferProgressDelegate)Delegate.Remove(handler, value); }
		}
		public event EventHandler Closed
		{
			add { _handler = (System.EventHandler)Delegate.Combine(_handler, value); }
			remove { _handler = (System.EventHandler)Delegate.Remove(_handler, value); }
		}

		/// <summary>
		/// Speed is this call's byte count divided by the milliseconds since the first call in that
		/// direction, using integer results. The first call only records the start tick and reports
		/// speed 0. For example, a read of 2048 bytes 512 ms after the first read gives speed 4.
		/// </summary>
		protected void UpdateProgress(int count, bool read)
		{
			isReading = read;
			if (handler == null)
				return;
			int speed = 0;
			int expected = 0;
			int total = 0;
			if (read)
			{
				if (wtotalBytesRec == 0)
					wtotalBytesRec = global::System.Environment.TickCount;
				else
				{
					var diffTick = global::System.Environment.TickCount - wtotalBytesRec;
					if (diffTick > 0)
						speed = (int)(count / diffTick);
					else
						speed = 0;
				}
				totalBytesRec += count;
				total = (int)totalBytesRec;
				expected = ExpectedRead;
			}
			else
			{
				if (etotalBytesRec == 0)
					etotalBytesRec = global::System.Environment.TickCount;
				else
				{
					var diffTick = global::System.Environment.TickCount - etotalBytesRec;
					if (diffTick > 0)
						speed = (int)(count / diffTick);
					else
						speed = 0;
				}
				eprevBytesRec += count;
				total = (int)eprevBytesRec;
				expected = ExpectedWrite;
			}
			// A report is sent only when the total has changed, so a zero-byte read at end of
			// stream sends nothing.
			if (total != prevBytesRec)
				handler(total, expected, speed, read);
			prevBytesRec = total;
		}

		#region implementations
		public override bool CanRead
		{
			get { return BaseStream.CanRead; }
		}
		public override bool CanSeek
		{
			get { return BaseStream.CanSeek; }
		}
		public override bool CanWrite
		{
			get { return BaseStream.CanWrite; }
		}
		public override void Flush()
		{
			BaseStream.Flush();

			if (debugStream != null)
				debugStream.Flush();
		}
		public override long Length
		{
			get { return BaseStream.Length; }
		}
		public override long Position
		{
			get { return BaseStream.Position; }
			set { BaseStream.Position = value; }
		}
		public override int Read(byte[] buffer, int offset, int count)
		{
			var ret = BaseStream.Read(buffer, offset, count);
			// Only the bytes actually read are mirrored, so a short read copies ret bytes rather
			// than count.
			if (debugStream != null)
				debugStream.Write(buffer, offset, ret);

			UpdateProgress(ret, true);
			return ret;
		}
		public override long Seek(long offset, System.IO.SeekOrigin origin)
		{
			return BaseStream.Seek(offset, origin);
		}
		public override void SetLength(long value)
		{
			BaseStream.SetLength(value);
		}
		public override void Write(byte[] buffer, int offset, int count)
		{
			BaseStream.Write(buffer, offset, count);
			if (debugStream != null)
				debugStream.Write(buffer, offset, count);

			UpdateProgress(count, false);
		}
		public override void Close()
		{
			BaseStream.Close();
			if (debugStream != null)
				debugStream.Close();

			base.Close();

			if (handler != null)
			{
				if (isReading)
					handler((int)totalBytesRec, (int)totalBytesRec, 0, true);
				else
					handler((int)eprevBytesRec, (int)eprevBytesRec, 0, false);
			}
			// isClosed keeps Closed from firing twice, but the final progress report is sent on
			// every Close call.
			if (_handler != null && !isClosed)
				_handler(this, EventArgs.Empty);
			isClosed = true;
		}
		#endregion
	}
}
