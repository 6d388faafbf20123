/*
 * Describes one janitor job: a command string for the service's command handler, or an overridden
 * Execute when no command is set, with a repeat interval and the time of its last try. A per-task
 * mutex, taken through Obtain and handed back through Release, guards running and disposing, and
 * identity rests on Tag alone.
 */
using System;
using System.Threading;

namespace Pelvedor.Services
{
	[System.Diagnostics.DebuggerDisplay(@"[{Tag}] {Name}")]
	internal class JanitorTask : IDisposable
	{
		private Mutex waitHandle;
		private bool disposed;

		internal string Command { get; private set; }

		internal TimeSpan Interval { get; set; }
		internal bool IsExpectingResult { get; set; }

		internal DateTime LastTry { get; set; }
		internal string Name { get; set; }
		internal object Tag { get; private set; }

		/// <summary>
		/// Used only when Command is null; the base returns true, so such a task counts as done at
		/// once.
		/// </summary>
		internal virtual bool Execute()
		{
			return true;
		}

		public JanitorTask()
		{
			waitHandle = new Mutex(false);
			Tag = Guid.NewGuid();
			Interval = TimeSpan.Zero;
		}

		public JanitorTask(string name, string command)
		    : this(name, command, Guid.NewGuid())
		{
		}

		public JanitorTask(string name, string command, object tag)
		    : this()
		{
			Arg.NotNullOrWhiteSpace("name", name);
			Arg.NotNullOrWhiteSpace("command", command);
			Arg.NotNull("tag", tag);

			Tag = tag;
			LastTry = DateTime.MinValue;
			Command = command;
			Name = name;
		}

		~JanitorTask()
		{
			Dispose(false);
		}

		/// <summary>
		/// timeout is in seconds; false means the mutex was not acquired in time.
		/// </summary>
		internal bool Obtain(int timeout = 30)
		{
			return waitHandle.WaitOne(TimeSpan.FromSeconds(timeout));
		}

		internal void Release()
		{
			waitHandle.ReleaseMutex();
		}

		public override int GetHashCode()
		{
			return HashHelper.CombineHash(Tag.GetHashCode());
		}

		/// <summary>
		/// Equal when the Tag hash codes match, so the queue's Contains treats tasks sharing a Tag
		/// as one.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj == null)
				return false;

			JanitorTask otherJanitorTask = obj as JanitorTask;

			if (otherJanitorTask == null)
				return false;

			return otherJanitorTask.GetHashCode() == GetHashCode();
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (!disposed)
			{
				if (disposing)
				{
					waitHandle.Dispose();
				}
			}

			disposed = true;
		}
	}
}
