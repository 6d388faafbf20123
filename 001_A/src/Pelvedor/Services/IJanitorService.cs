using System;

namespace Pelvedor.Services
{
	/// <summary>
	/// IsInQueue has a JanitorTask overload and an Object tag overload. A task whose static type is
	/// object binds to the tag overload, so cast it to JanitorTask when you want an instance
	/// lookup.
	/// </summary>
	internal interface IJanitorService
	{
		/// <summary>
		/// Cancels the task specified.
		/// </summary>
		/// <param name="task">Task to cancel.</param>
		void CancelTask(JanitorTask task);

		/// <summary>
		/// Enqueues a task into the janitor service. An instance of a <see cref="JanitorTask"/> must be specified.
		/// </summary>
		/// <param name="task">JanitorTask instance.</param>
		void EnqueueTask(JanitorTask task);

		/// <summary>
		/// Determines whether the specified <see cref="JanitorTask"/> is in the queue.
		/// </summary>
		/// <param name="task">The task.</param>
		bool IsInQueue(JanitorTask task);

		/// <summary>
		/// Determines whether the specified Tag is in the queue.
		/// </summary>
		/// <param name="tag">The tag.</param>
		bool IsInQueue(Object tag);

		/// <summary>
		/// Loads pending tasks
		/// </summary>
		void LoadPendingTasks();

		/// <summary>
		/// Saves the pending tasks added by the application.
		/// </summary>
		void SavePendingTasks();
	}
}
