/*
 * Declares a container of named, dated entries identified by Guid, loaded asynchronously from
 * ContainerPath and optionally given an ApplicationInfo. Entries can nest under a parent Guid and
 * default to priority BFZ.C. Command libraries are registered by Type or by a generic type that
 * must implement ICommandMethodLibrary. Processing, cancelling and synchronizing each come in
 * blocking and Async forms returning success flags.
 */
using System;
using System.Threading.Tasks;

namespace A
{
    internal interface IServicepacksContainer
    {
        bool IsLoaded
        {
            get;
            set;
        }

        string ContainerPath
        {
            get;
            set;
        }

        Task LoadAsync(Pelvedor.ApplicationInfo applicationInfo = null);

        Guid Add(string name, DateTime date, string data, Pelvedor.ArgumentStore kind, BFZ priority = BFZ.C);

        Guid Add(Guid parentId, string name, DateTime date, string data, Pelvedor.ArgumentStore kind, BFZ priority = BFZ.C);

        void Remove(Guid id);

        void RemoveByName(string name);

        void RegisterLibrary(Type libraryType);

        void RegisterLibrary<TLibrary>() where TLibrary : Pelvedor.ICommandMethodLibrary;

        bool Process(Guid id);

        Task<bool> ProcessAsync(Guid id);

        bool Cancel(Guid id);

        Task<bool> CancelAsync(Guid id);

        bool ProcessAll();

        Task<bool> ProcessAllAsync();

        bool Synchronize();

        Task<bool> SynchronizeAsync();
    }
}
