/*
 * Describes a service that schedules named commands at a time, with an argument, stored data and
 * an optional repeat interval. Each scheduled command is identified by a Guid. The service can
 * check whether a command is scheduled, run it, and cancel it singly, by name, or all together.
 */
using Pelvedor;
using System;
using System.Threading.Tasks;

namespace A
{
    internal interface IScheduledCommandService
    {
        bool Enabled { get; set; }
        string Name { get; set; }
        /// <summary>
        /// The application defaults to null, so initialization may be called without one.
        /// </summary>
        Task InitializeAsync(ApplicationInfo application = null);

        Guid Schedule(string name, DateTime time, string argument, Pelvedor.ArgumentStore data, RepeatInterval repeat = RepeatInterval.None);
        /// <summary>
        /// This overload takes a caller-supplied id and otherwise the same arguments as the
        /// overload above.
        /// </summary>
        Guid Schedule(Guid id, string name, DateTime time, string argument, Pelvedor.ArgumentStore data, RepeatInterval repeat = RepeatInterval.None);

        void Cancel(Guid id);
        void CancelByName(string name);
        void RegisterLibrary(Type libraryType);
        /// <summary>
        /// The generic form only accepts types implementing ICommandMethodLibrary.
        /// </summary>
        void RegisterLibrary<TLibrary>() where TLibrary : ICommandMethodLibrary;
        bool IsScheduled(Guid id);
        /// <summary>
        /// From here on, each query or action has a synchronous form and a Task-based form, both
        /// returning a bool.
        /// </summary>
        Task<bool> IsScheduledAsync(Guid id);
        bool Execute(Guid id);
        Task<bool> ExecuteAsync(Guid id);
        bool ExecutePending();
        Task<bool> ExecutePendingAsync();
        bool CancelAll();
        Task<bool> CancelAllAsync();
    }
}
