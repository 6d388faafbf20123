/*
 * Declares a contract for a local store of entries. Each entry has a title, a date, a message, an
 * ArgumentStore passed as color and an EntryKind, and is addressed by a Guid. Entries can be
 * removed singly or by category, marked read, synchronized or cleared, mostly in blocking and
 * Task-returning pairs.
 */
using System;



using System.Threading.Tasks;
using Pelvedor;
using Pelvedor.DataModel;

#pragma warning disable 1591

namespace A
{
	#region interface
	/// <summary>
	/// Default is the first member, value 0, so default(EntryKind) is Default.
	/// </summary>
	internal enum EntryKind
	{
		Default,
		Info,
		Success,
		Warning,
		Error,
		Message,
		Reminder,
		Event
	}

	internal interface ILocalStore
	{
		bool IsEnabled { get; set; }
		string StoragePath { get; set; }
		Task InitializeAsync(ApplicationInfo application = null);

		Guid AddEntry(string title, DateTime date, string message, Pelvedor.ArgumentStore color, EntryKind kind = EntryKind.Default);

		/// <summary>
		/// This overload takes the Guid from the caller, while the one above takes none.
		/// </summary>
		Guid AddEntry(Guid id, string title, DateTime date, string message, Pelvedor.ArgumentStore color, EntryKind kind = EntryKind.Default);

		void RemoveEntry(Guid id);

		void RemoveEntries(string category);

		void RegisterLibrary(Type libraryType);

		void RegisterLibrary<T>() where T : ICommandMethodLibrary;

		bool IsRead(Guid id);

		Task<bool> IsReadAsync(Guid id);

		bool MarkAsRead(Guid id);

		Task<bool> MarkAsReadAsync(Guid id);

		bool Synchronize();

		Task<bool> SynchronizeAsync();

		bool ClearAll();

		Task<bool> ClearAllAsync();
	} 
	#endregion
}

#pragma warning restore 1591
