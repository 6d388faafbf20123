using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Pelvedor
{
	/// <summary>
	/// Task scheduler that runs at most maxDegreeOfParallelism tasks at a time on the thread pool; the rest
	/// wait in order of arrival. The caches give each download queue one, through a TaskFactory.
	/// </summary>
	internal class LimitedConcurrencyLevelTaskScheduler : TaskScheduler
	{
		/// <summary>Whether the current thread is running tasks of this scheduler.</summary>
		[ThreadStatic]
		private static bool currentThreadIsProcessingItems;

		private readonly LinkedList<Task> tasks = new LinkedList<Task>(); // under lock (tasks)
		private readonly int maxDegreeOfParallelism;
		private int delegatesQueuedOrRunning = 0; // under lock (tasks)

		public LimitedConcurrencyLevelTaskScheduler(int maxDegreeOfParallelism)
		{
			if (maxDegreeOfParallelism < 1)
				throw new ArgumentOutOfRangeException("maxDegreeOfParallelism");
			this.maxDegreeOfParallelism = maxDegreeOfParallelism;
		}

		public sealed override int MaximumConcurrencyLevel
		{
			get { return maxDegreeOfParallelism; }
		}

		protected sealed override void QueueTask(Task task)
		{
			lock (tasks)
			{
				tasks.AddLast(task);
				if (delegatesQueuedOrRunning < maxDegreeOfParallelism)
				{
					++delegatesQueuedOrRunning;
					NotifyThreadPoolOfPendingWork();
				}
			}
		}

		/// <summary>One pool thread runs queued tasks until the queue is empty.</summary>
		private void NotifyThreadPoolOfPendingWork()
		{
			ThreadPool.UnsafeQueueUserWorkItem(_ =>
			{
				currentThreadIsProcessingItems = true;
				try
				{
					while (true)
					{
						Task item;
						lock (tasks)
						{
							if (tasks.Count == 0)
							{
								--delegatesQueuedOrRunning;
								break;
							}
							item = tasks.First.Value;
							tasks.RemoveFirst();
						}
						TryExecuteTask(item);
					}
				}
				finally
				{
					currentThreadIsProcessingItems = false;
				}
			}, null);
		}

		/// <summary>Runs a task inline only on a thread that is already working for this scheduler.</summary>
		protected sealed override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued)
		{
			if (!currentThreadIsProcessingItems)
				return false;
			if (taskWasPreviouslyQueued && !TryDequeue(task))
				return false;
			return TryExecuteTask(task);
		}

		protected sealed override bool TryDequeue(Task task)
		{
			lock (tasks)
				return tasks.Remove(task);
		}

		protected sealed override IEnumerable<Task> GetScheduledTasks()
		{
			bool lockTaken = false;
			try
			{
				Monitor.TryEnter(tasks, ref lockTaken);
				if (lockTaken)
					return tasks.ToArray();
				throw new NotSupportedException();
			}
			finally
			{
				if (lockTaken)
					Monitor.Exit(tasks);
			}
		}
	}
}
