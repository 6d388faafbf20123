/*
 * Runs queued janitor tasks one at a time on a background thread and keeps the queue in an
 * encrypted file, rewritten on each enqueue, after a one-shot task finishes and on cancel. All
 * queue access goes through synchronizationToken, and the taskPending event wakes the worker,
 * which resets it when the queue runs dry. Each dequeued task is locked through its own mutex,
 * requeued while its interval has not passed, then run and either requeued or disposed. Initialize
 * builds the crypto provider before loading saved tasks, since loading and saving both use it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Android.OS;
using MitaDex;

namespace Pelvedor.Services
{
	[System.Diagnostics.DebuggerDisplay("Number of tasks in queue: {pending.Count}")]
	[Pelvedor.IoC.ServiceRegistration(typeof(IJanitorService), Pelvedor.IoC.RegistrationType.Singleton)]
	internal class JanitorService : IJanitorService
	{
		private const string JanitorStorageFile = "janitor.dat";

		/// <summary>
		/// Seconds the worker sleeps after each run, after a failed Obtain and when the queue is
		/// empty.
		/// </summary>
		private const int TimeToWait = 30;

		private readonly WebCallCommandHandler webCallCommandHandler;

		/// <summary>
		/// Set whenever a task is queued; the worker blocks on it with no timeout.
		/// </summary>
		private ManualResetEventSlim taskPending = new ManualResetEventSlim(false);
		private readonly Queue<JanitorTask> pending;
		private readonly object synchronizationToken;
		private CoffeeEncryption cryptoProvider;

		private Thread janitorThread;
		private bool isOnDuty;

		public JanitorService()
		{
			synchronizationToken = new object();
			pending = new Queue<JanitorTask>();
			webCallCommandHandler = new WebCallCommandHandler("JanitorWebCallCommandHandler", typeof(PelvedorMethodAttribute));


			webCallCommandHandler.RegisterCommandLibraryInstance(Pelvedor.IoC.ServiceLocator.Default.Resolve<IPelvedorUsageService>());
			Initialize();
		}

		public JanitorService(IPelvedorUsageService pelvedorUsageService)
		{
			Arg.NotNull("pelvedorUsageService", pelvedorUsageService);

			synchronizationToken = new object();
			pending = new Queue<JanitorTask>();
			webCallCommandHandler = new WebCallCommandHandler("JanitorWebCallCommandHandler", typeof(PelvedorMethodAttribute));

			webCallCommandHandler.RegisterCommandLibraryInstance(pelvedorUsageService);
			Initialize();
		}

		/// <summary>
		/// A task equal to one already queued, which means the same Tag, is ignored; otherwise it
		/// is queued, the worker is woken and the whole queue is written to disk.
		/// </summary>
		public void EnqueueTask(JanitorTask task)
		{
			Arg.NotNull("task", task);

			lock (synchronizationToken)
			{
				if (pending.Contains(task))
					return;

				pending.Enqueue(task);
				taskPending.Set();
				SavePendingTasks();
			}
		}

		private void Initialize()
		{
			cryptoProvider = new CoffeeEncryption("JANITOR_STORAGE_PASSPHRASE_PLACEHOLDER");
			LoadPendingTasks();

			lock (synchronizationToken)
			{
				if (janitorThread != null && isOnDuty)
					throw new InvalidOperationException("The janitor has already been initialized.");

				// Lets ensure that the thread is really dead
				if (janitorThread != null)
				{
					// Waits up to ten seconds for an earlier worker to end; if it does not, no new
					// worker is started.
					if (!janitorThread.Join((int)TimeSpan.FromSeconds(10).TotalMilliseconds))
					{
						Log.Debug("Could not kill the janitor...");
						return;
					}
					janitorThread = null;
				}

				// We are ready to start the janitor.
				isOnDuty = true;

				// If we are recovering from a bad situation, there might already be pending tasks.

				taskPending.Set();

				janitorThread = new Thread(PerformNextTaskInQueue) { IsBackground = true, Name = "Janitor" };
				janitorThread.Start();

			}
		}

		public bool IsInQueue(JanitorTask task)
		{
			Arg.NotNull("task", task);

			lock (synchronizationToken)
			{
				return pending.Contains(task);
			}
		}

		public bool IsInQueue(object tag)
		{
			Arg.NotNull("tag", tag);

			lock (synchronizationToken)
			{
				return pending.Any(task => object.Equals(task.Tag, tag));
			}
		}

		private void PerformNextTaskInQueue()
		{
			// The -1 ms wait has no timeout, so the worker blocks until taskPending is set.
			while (isOnDuty && taskPending.Wait(TimeSpan.FromMilliseconds(-1)))
			{
				JanitorTask taskToExecute = null;

				lock (synchronizationToken)
				{
					if (pending.Count > 0)
						taskToExecute = pending.Dequeue();
					else
						taskPending.Reset();
				}

				// An empty queue reset the event, so after this sleep the next Wait blocks until
				// EnqueueTask sets it again.
				if (taskToExecute == null)
					Thread.Sleep(TimeSpan.FromSeconds(TimeToWait));
				else if (!taskToExecute.Obtain())
				{
					Log.Debug("The janitor couldn't obtain the task, we will enque the task again.");
					EnqueueTask(taskToExecute);
					Thread.Sleep(TimeSpan.FromSeconds(TimeToWait));
				}
				else if (taskToExecute.Interval != TimeSpan.Zero && (DateTime.Now - taskToExecute.LastTry) < taskToExecute.Interval)
				{
					Log.Trace("Interval didn't expire for the task. Requeue the task and continue with the next task.");
					taskToExecute.Release();
					EnqueueTask(taskToExecute);
				}
				else
					try
					{
						// LastTry is stamped before the run, so a failed run also waits out the
						// interval before its retry.
						taskToExecute.LastTry = DateTime.Now;
						taskToExecute = ExecuteTask(taskToExecute);
					}
					catch (Exception ex)
					{
						Log.Warning(ex);
						EnqueueTask(taskToExecute);
					}
					finally
					{
						// ExecuteTask returns null only after disposing a finished one-shot task,
						// whose mutex must not be touched again.
						if (taskToExecute != null)
							taskToExecute.Release();

						Thread.Sleep(TimeSpan.FromSeconds(TimeToWait));
					}
			}
		}

		/// <summary>
		/// Success needs the handler or Execute to report true and, when IsExpectingResult is set,
		/// a non-null result; a task without a command leaves result null.
		/// </summary>
		private JanitorTask ExecuteTask(JanitorTask taskToExecute)
		{
			bool success = false;
			object result = null;

			if (taskToExecute.Command != null)
			{
				result = webCallCommandHandler.HandleCommandWithResult(taskToExecute.Command, out success);

			}
			else
				success = taskToExecute.Execute();

			if (success && ((taskToExecute.IsExpectingResult && result != null) || !taskToExecute.IsExpectingResult))
			{
				Log.Trace("Task {0} completed successfully.", taskToExecute.Name);

				// Repeating tasks go back into the queue and are returned so the caller releases
				// their mutex.
				if (taskToExecute.Interval != TimeSpan.Zero)
				{
					EnqueueTask(taskToExecute);
					return taskToExecute;
				}
				else
				{
					// The task was already dequeued, so saving writes the queue without it.
					SavePendingTasks();
					taskToExecute.Dispose();
					taskToExecute = null;
				}

				return taskToExecute;
			}

			Log.Debug("Failed to execute the task.");
			EnqueueTask(taskToExecute);
			return taskToExecute;

		}

		public void LoadPendingTasks()
		{
			lock (synchronizationToken)
			{
				if (FileManager.BlobExists(null, JanitorStorageFile))
				{
					using (DataTable dataTable = AppData.MitaDex.ReadEncryptedDataTable(JanitorStorageFile, cryptoProvider))
					{
						// Each row becomes a task; enqueueing them one by one skips Tag duplicates
						// and rewrites the file each time.
						List<JanitorTask> tasks = DBHelper.ConvertTo<JanitorTask>(dataTable);

						if (tasks != null)
						{
							tasks.ForEach(task => EnqueueTask(task));
							Log.Trace("Loaded {0} pending tasks from disk.", tasks.Count);
						}
					}
				}
			}
		}

		public void CancelTask(JanitorTask task)
		{
			Arg.NotNull("task", task);

			lock (synchronizationToken)
			{
				if (pending.Contains(task))
				{
					// Drains the queue and puts back every task not equal to the one given,
					// keeping their order.
					List<JanitorTask> tasks = new List<JanitorTask>();

					JanitorTask nextTask;
					while (pending.Count > 0)
					{
						nextTask = pending.Dequeue();
						if (!Equals(nextTask, task))
							tasks.Add(nextTask);
					}

					foreach (JanitorTask t in tasks)
						pending.Enqueue(t);

					tasks.Clear();
					SavePendingTasks();

					// Waits up to ten seconds for the worker to release the task before disposing
					// it; on timeout it stays undisposed.
					if (task.Obtain(10))
					{
						task.Dispose();
						task = null;
					}
					else
						Log.Debug("Failed to obtain and dispose the task that should be removed from the janitor's queue. The task has been removed but could not be disposed.");
				}
			}
		}

		public void SavePendingTasks()
		{
			lock (synchronizationToken)
			{
				List<JanitorTask> tasks = pending.ToList();
				if (tasks != null)
				{
					using (DataTable janitorTasksDataTable = DBHelper.ConvertToDataTable(tasks, "Tasks"))
						AppData.MitaDex.SaveEncryptedDataTable(janitorTasksDataTable, JanitorStorageFile, cryptoProvider);
				}
			}
		}
	}
}
