using System;

using Pelvedor.IoC;

namespace Pelvedor.Services
{
	/// <summary>
	/// Arguments that accompany an application change event.
	/// This is fired by the ApplicationService.
	/// </summary>
	internal class ApplicationChangedEventArgs : EventArgs
	{
		/// <summary>
		/// The previous application instance.
		/// </summary>
		internal ApplicationInfo OldApplication { get; private set; }
		/// <summary>
		/// The current application instance.
		/// </summary>
		internal ApplicationInfo NewApplication { get; private set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="T:Pelvedor.Services.ApplicationChangedEventArgs"/> class.
		/// </summary>
		/// <param name="oldApplication">The previous application instance.</param>
		/// <param name="newApplication">The new application instance.</param>
		public ApplicationChangedEventArgs(ApplicationInfo oldApplication, ApplicationInfo newApplication)
		{
			// Neither argument is checked, so either application may be null; handlers must cope
			// with a missing old or new instance.
			OldApplication = oldApplication;
			// The setters are private, so the pair stays fixed once the event is raised.
			NewApplication = newApplication;
		}
	}
}
